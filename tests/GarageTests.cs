/*
 * Each test builds a Garage for one level, drives it with the commands Main reads, then checks
 * scene objects and static flags directly. The tests step Engine frames themselves to land just
 * before or after a deadline. A new Garage clears the previous test's objects with LoadScene, but
 * kept objects and Engine time carry over, so each check is relative to its own test's start. Play
 * fails on any command that answers with text; commands expected to be refused go through Do.
 */
using System;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GarageTests
{
    static Garage Play(int level, params string[] commands)
    {
        var garage = new Garage(level);
        Play(garage, commands);
        return garage;
    }

    static void Play(Garage garage, params string[] commands)
    {
        foreach (var command in commands)
        {
            // Refused and unknown commands answer with text, so this fails the test at the first
            // one.
            Assert.Equal("", garage.Do(command));
        }
    }

    /// <summary>Holds until the bar is full, then runs the frame in which the mechanic script sees it.</summary>
    static void Fill(Garage garage)
    {
        Play(garage, "hold");
        // Steps one frame at a time while the bar is below .98. The hold went through Play, so a
        // hidden hold button fails the test before this loop is reached.
        while (garage.mechanic.work_done.fillAmount < .98f)
        {
            Engine.Frame();
        }
        Engine.Frame();
    }

    static void AssertCompletesAfter(float seconds)
    {
        // Sets a window of 0.1 s either side. For 6 s, 354 frames must leave complete false, and
        // 12 more must set it.
        Engine.Run(seconds - .1f);
        Assert.False(GameManager.complete);
        Engine.Run(.2f);
        Assert.True(GameManager.complete);
    }

    [Fact]
    public void WheelRepairFillsWhileHeldAndCompletesSixSecondsAfterTheBar()
    {
        var garage = Play(1, "walk wheel");
        Assert.True(garage.mechanic.anim_button.activeSelf);
        // Two seconds held is 120 frames, which must put the bar between .2 and .25. Another 2 s
        // after release must leave it unchanged.
        Play(garage, "hold", "wait 2", "release");
        var bar = garage.mechanic.work_done.fillAmount;
        Assert.InRange(bar, .2f, .25f);
        Assert.False(Sound_Manager.instance.tyre.isPlaying);
        Assert.False(garage.camera.GetComponent<MainCamera>().enabled);
        Play(garage, "wait 2");
        Assert.Equal(bar, garage.mechanic.work_done.fillAmount);

        Fill(garage);
        Assert.False(garage.mechanic.anim_button.activeSelf);
        Assert.False(Sound_Manager.instance.tyre.isPlaying);
        AssertCompletesAfter(6);
    }

    [Theory]
    [InlineData(2, "engine")]
    [InlineData(6, "oil")]
    public void TestDriveLevelsOpenTheGateHandTheCarOverAndCompleteOnParking(int level, string station)
    {
        var garage = Play(level, "walk " + station);
        Assert.True(garage.bonnet.GetComponent<Animator>().GetBool("open"));
        Fill(garage);
        Assert.False(garage.mechanic.gate.activeSelf);
        Assert.True(garage.mechanic.Environment.activeSelf);
        // The test-drive button is not shown as soon as the bar fills; after 3 s of waiting, drive
        // is accepted.
        Assert.Equal("the test-drive button is hidden", garage.Do("drive"));

        Play(garage, "wait 3", "drive");
        var car = garage.car;
        // Child 0 is the car controller, the first child Garage makes under the car.
        Assert.True(car.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(car.GetComponent<Rigidbody>().isKinematic);
        Assert.False(garage.camera.activeSelf);
        Assert.True(garage.carCamera.activeSelf && garage.carCanvas.activeSelf);
        Assert.False(garage.mechanic.gameObject.activeSelf);

        var point = garage.parkingZone.GetComponent<Park>().parking_point;
        point.SetActive(true);
        // A crate's collider at the active point must not complete the level within 2.1 s, which
        // is longer than the 2 s a real park takes. The point is then switched off, so park has to
        // switch it on itself.
        point.SendMessage("OnTriggerEnter", new GameObject("Crate").AddComponent<Collider>());
        Engine.Run(2.1f);
        Assert.False(GameManager.complete);
        point.SetActive(false);

        Play(garage, "park");
        Assert.True(point.activeSelf);
        Assert.True(car.GetComponent<Rigidbody>().isKinematic);
        AssertCompletesAfter(2);
    }

    [Fact]
    public void DentPaintAndStickersChangeTheCar()
    {
        var dent = Play(3, "walk dent");
        Fill(dent);
        Assert.Same(dent.mechanic.Material_dent, dent.car.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.True(dent.car.GetComponent<Animator>().enabled);
        Assert.False(Sound_Manager.instance.hammer.isPlaying);
        AssertCompletesAfter(6);

        var paint = Play(4, "walk paint");
        var material = paint.car.GetComponent<MeshRenderer>().sharedMaterial;
        Assert.Same(paint.mechanic.paint_to_texture, material.mainTexture);
        Play(paint, "hold");
        Assert.True(paint.mechanic.paint.activeSelf && Sound_Manager.instance.paint.isPlaying);
        Fill(paint);
        Assert.Same(paint.mechanic.Paint_texture, material.mainTexture);
        Assert.False(paint.mechanic.paint.activeSelf || Sound_Manager.instance.paint.isPlaying);
        AssertCompletesAfter(6);

        var stickers = Play(5, "walk stickers");
        material = stickers.car.GetComponent<MeshRenderer>().sharedMaterial;
        Assert.Null(material.mainTexture);
        Fill(stickers);
        Assert.Same(GameManager.instance.Sticker_car, material.mainTexture);
        AssertCompletesAfter(6);
    }

    [Fact]
    public void Level7ClearsTheBarAfterTheLightAndCompletesAfterTheWheel()
    {
        var garage = Play(7, "walk light", "hold", "wait 1", "release");
        Assert.False(Sound_Manager.instance.tyre.isPlaying);
        Fill(garage);
        // The bar is back at 0 after the first of level 7's two repairs, with the objective count
        // at 2.
        Assert.Equal(0, garage.mechanic.work_done.fillAmount);
        Assert.True(garage.mechanic.light.activeSelf);
        Assert.Equal(2, GameManager.instance.OBJ_count);
        Assert.False(GameManager.instance.joy);
        var follow = garage.camera.GetComponent<MainCamera>();
        Assert.True(follow.enabled);
        Engine.Frame();
        var offset = garage.mechanic.transform.position - garage.camera.transform.position;
        // After one frame of LateUpdate, the camera stands 4.2 back along its own forward, a unit
        // vector, so the distance is 4.2 whatever the rotation.
        Assert.Equal(4.2, Math.Sqrt(offset.x * offset.x + offset.y * offset.y + offset.z * offset.z), 3);

        Play(garage, "walk wheel");
        Fill(garage);
        AssertCompletesAfter(6);
    }

    [Fact]
    public void Level8PutsTheStickersOnFirstAndCompletesTenSecondsAfterTheEngine()
    {
        var garage = Play(8, "walk stickers");
        Fill(garage);
        Assert.Equal(0, garage.mechanic.work_done.fillAmount);
        Assert.Same(GameManager.instance.Sticker_car, garage.car.GetComponent<MeshRenderer>().sharedMaterial.mainTexture);

        Play(garage, "walk engine");
        Assert.True(garage.bonnet.GetComponent<Animator>().GetBool("open"));
        Fill(garage);
        AssertCompletesAfter(10);
    }

    [Fact]
    public void RefusesAnotherLevelsStationHiddenButtonsAndUnknownCommands()
    {
        var garage = Play(1, "walk dent");
        // The dent station is off at level 1, so walk dent reaches no one. The hold button stays
        // hidden, and 10 s of waiting leave the bar at 0.
        Assert.False(garage.stations["dent"].activeSelf);
        Assert.Equal("the hold button is hidden", garage.Do("hold"));
        Assert.Equal("the test-drive button is hidden", garage.Do("drive"));
        Assert.Equal("unknown command: fly", garage.Do("fly"));
        Play(garage, "wait 10");
        Assert.Equal(0, garage.mechanic.work_done.fillAmount);
    }

    [Fact]
    public void TimerCountsDownBeepsAtTenFailsTwoSecondsAfterZeroAndGivesTheTimeTaken()
    {
        var garage = Play(1);
        var timer = garage.timer;
        Assert.Equal("02:00", timer.timerText.text);
        Assert.True(GameManager.instance.objectives_panal.activeSelf && timer.Objectives[1].activeSelf);
        Engine.Run(1.1f);
        Assert.Equal("01:59", timer.timerText.text);

        while (timer.timer > 45)
        {
            Engine.Frame();
        }
        timer.GetTimeLeft();
        // Stopped at 45 of 120 s left, 75 s have passed, which GetTimeLeft gives as 1 min 15 s.
        // The loop stops at the first frame at or under 45, still within that second.
        Assert.Equal((1f, 15f), (timer.min, timer.sec));

        while (timer.timer > 11)
        {
            Engine.Frame();
        }
        Assert.False(Sound_Manager.instance.beep.isPlaying);
        while (timer.timer > 10)
        {
            Engine.Frame();
        }
        Assert.True(Sound_Manager.instance.beep.isPlaying);

        while (timer.timer > 0)
        {
            Engine.Frame();
        }
        // One frame past zero makes the display read 00:00. Fail then needs more than 1.9 s and at
        // most 2.1 s.
        Engine.Frame();
        Assert.Equal("00:00", timer.timerText.text);
        Engine.Run(1.9f);
        Assert.False(GameManager.fail);
        Engine.Run(.2f);
        Assert.True(GameManager.fail);
    }

    [Theory]
    [InlineData("buttons", false, false)]
    [InlineData("tilt", false, true)]
    [InlineData("wheel", true, false)]
    public void ControlChoicesSetTheSteeringAndStartTheGame(string choice, bool steeringWheel, bool accelerometer)
    {
        var garage = Play(2);
        // Fakes a paused game, with the timer halted and time stopped, which each control choice
        // must undo.
        garage.timer.isTimeStarted = false;
        Time.timeScale = 0;
        Play(garage, "controls " + choice);
        Assert.Equal(steeringWheel, RCC_Settings.instance.useSteeringWheelForSteering);
        Assert.Equal(accelerometer, RCC_Settings.instance.useAccelerometerForSteering);
        Assert.True(garage.timer.isTimeStarted);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ToolsPanelOpensForTheMechanicOnlyAndClosesWhenItLeaves()
    {
        var garage = Play(1);
        var pick = garage.tools.GetComponent<Tools_Pick>();
        // Sent straight to the tools with the car's collider, bypassing Touch: a trigger from
        // anything but the mechanic must leave the panel shut.
        garage.tools.SendMessage("OnTriggerStay", garage.car.GetComponent<Collider>());
        Assert.False(pick.tools_panal.activeSelf);

        Play(garage, "walk tools");
        Assert.True(pick.tools_panal.activeSelf);
        Assert.False(pick.Aroow.activeSelf || garage.tools.GetComponent<MeshRenderer>().enabled);

        Play(garage, "leave tools");
        Assert.False(pick.tools_panal.activeSelf);
        Assert.True(pick.Aroow.activeSelf && garage.tools.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void SecondSoundManagerDestroysItselfWhileTheFirstKeepsPlaying()
    {
        Play(1);
        var first = Sound_Manager.instance;
        // The second level's own Sound_Manager is gone by the end of its constructor. The first,
        // kept across LoadScene, is still the instance and still plays its music. == here is the
        // engine's, under which a destroyed object equals null.
        var second = Play(2).sound;
        Assert.True(second == null);
        Assert.Same(first, Sound_Manager.instance);
        Assert.True(first != null && first.main_music.isPlaying);
    }
}
