/*
 * Counts the level's time limit down by one every real second and shows it as minutes and seconds;
 * when the count reaches zero it sets GameManager.fail two seconds later. The saved level index
 * picks both the limit in LevelTimers and the entry of Objectives to show, so both arrays need an
 * entry at that index. The three steering buttons pick an RCC input mode and start the clock
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TimerScript : MonoBehaviour
{

    public bool isTimeStarted = false;
    /// <summary>
    /// Blocks Update from starting a second countdown coroutine while one is still waiting out its
    /// second.
    /// </summary>
    private bool countdownRunning = false;
    public static TimerScript instance;
    public float[] LevelTimers;
    public GameObject[] Objectives;
    /// <summary>
    /// Makes sure the warning beep is started only once.
    /// </summary>
    private bool beepStarted = false;
    public Text timerText;
    public float currentLevelTimeLimit;
    public float min, sec, timer;
    public int i;
    
    void Start()
    {
        isTimeStarted = true;
        Time.timeScale = 1;
        if (instance == null)
        {
            instance = this;

        }
        i = PlayerPrefs.GetInt("Level");
        timer = LevelTimers[PlayerPrefs.GetInt("Level")];
        Objectives[i].SetActive(true);
        GameManager.instance.objectives_panal.SetActive(true);
    }

    void Update()
    {


        if (isTimeStarted == true)
        {
            if (countdownRunning == false)
            {
                StartCoroutine(GetTimerCountDown());
            }

            
            // For example, a timer of 75 gives min 1 and sec 15, shown as 01:15.
            min = Mathf.Floor(timer / 60);
            sec = timer % 60;
            if (sec > 59) sec = 59;
            timerText.text = string.Format("{00:00}:{1:00}", min, sec);  

                }
       

        // isTimeStarted is cleared here, so only one Level_fail coroutine starts.
        if (timer == 0 && isTimeStarted == true)
        {
            StartCoroutine(Level_fail());
            isTimeStarted = false;
        }
    }

    /// <summary>
    /// WaitForSecondsRealtime ignores Time.timeScale, so the countdown keeps running even when game
    /// time is paused. Each run removes one second, starts the beep once the timer reaches 10 or
    /// less, and then clears the guard so Update can start the next tick.
    /// </summary>
    IEnumerator GetTimerCountDown()
    {
        if (isTimeStarted == true)
        {
            countdownRunning = true;
            yield return new WaitForSecondsRealtime(1);
            timer--;
            if (timer <= 10 && beepStarted == false)
            {
                beepStarted = true;
                StartBeep();
            }

            countdownRunning = false;
        }
    }

    public void GetTimeLeft()
    {
        // Works out elapsed time as the limit minus the time left; for example, a limit of 120
        // with 45 left gives min 1 and sec 15.
        min = Mathf.Floor((LevelTimers[PlayerPrefs.GetInt("Level")] - timer) / 60);
        sec = (LevelTimers[PlayerPrefs.GetInt("Level")] - timer) % 60;
        if (sec > 59) sec = 59;
    }

    public void StartTimer()
    {
        isTimeStarted = true;
    }

    public void StartBeep()
    {
        Sound_Manager.instance.beep.Play();
    }

    public void StopBeep()
    {
        Sound_Manager.instance.beep.Stop();
    }
    IEnumerator Level_fail()
    {
        yield return new WaitForSeconds(2f);
        GameManager.fail = true;
    }
    IEnumerator Start_Obj()
    {
        yield return new WaitForSeconds(7);
    }
    /// <summary>
    /// Buttons, Tild and Steering each set the two RCC steering flags to one of three modes, set
    /// time scale back to 1 and start the clock.
    /// </summary>
    public void Buttons()
    {
        RCC_Settings.instance.useSteeringWheelForSteering = false;
        RCC_Settings.instance.useAccelerometerForSteering = false;
        Time.timeScale = 1;
        isTimeStarted = true;
    }
    public void Tild()
    {
        RCC_Settings.instance.useSteeringWheelForSteering = false;
        RCC_Settings.instance.useAccelerometerForSteering = true;
        Time.timeScale = 1;
        isTimeStarted = true;
    }
    public void Steering()
    {
        RCC_Settings.instance.useSteeringWheelForSteering = true;
        RCC_Settings.instance.useAccelerometerForSteering = false;
        Time.timeScale = 1;
        isTimeStarted = true;
    }

}
