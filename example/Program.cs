/*
 * Builds a fixed scene of named objects, adds the game's scripts and sets their fields by hand.
 * After that, the scene moves on only through Engine frames and the trigger messages that Touch
 * sends. Every field is set before the constructor's closing Engine.Frame, the frame in which the
 * scripts' first Start calls run. Do turns one command line into a trigger, a button press, a
 * control choice or a run of frames, and State reads the scene back as text. Main feeds standard
 * input through Do and prints State after each line; the tests call the same two methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for one level: builds the garage scene as the level's scene is wired,
/// runs its frames and turns typed commands into the player's input and the trigger messages.
/// </summary>
public class Garage
{
    /// <summary>
    /// Collected once by reflection: every public Sound_Manager field of type AudioSource. The
    /// constructor fills each with a child object named after the field, and State walks the same
    /// list to report what is playing.
    /// </summary>
    static readonly FieldInfo[] Sounds = typeof(Sound_Manager).GetFields().Where(f => f.FieldType == typeof(AudioSource)).ToArray();

    public readonly Mechanic_funtionalitis mechanic;
    public readonly GameObject car, bonnet, camera, carCamera, carCanvas, tools, parkingZone;
    public readonly TimerScript timer;
    public readonly Sound_Manager sound;
    public readonly Dictionary<string, GameObject> stations = new Dictionary<string, GameObject>();

    public Garage(int level)
    {
        // Removes every object left by an earlier Garage, apart from those whose root was marked
        // DontDestroyOnLoad, so a new level starts from an empty scene within one process.
        Engine.LoadScene();
        // Stored before any script is added, so the level is already set when their Awake and
        // Start run.
        PlayerPrefs.SetInt("Level", level);

        var mechanicObject = Make("Mechanic", "mechanic");
        // The Animator and Collider go on before the script, so they are already there when its
        // Awake runs inside AddComponent.
        mechanicObject.AddComponent<Animator>();
        mechanicObject.AddComponent<Collider>();
        mechanic = mechanicObject.AddComponent<Mechanic_funtionalitis>();
        // Garage keeps no reference to this object; Do and State reach it only as
        // mechanic.anim_button, which this constructor never assigns.
        Make("Hold button", "button_a");
        mechanic.test_drive_button = Make("Test drive button");
        mechanic.work_done = Make("Progress bar").AddComponent<Image>();
        mechanic.light = Make("Light");
        mechanic.paint = Make("Paint spray", active: false);
        mechanic.gate = Make("Gate");
        mechanic.Environment = Make("Environment");
        mechanic.Paint_texture = new Texture { name = "painted" };
        mechanic.paint_to_texture = new Texture { name = "primer" };
        mechanic.Material_dent = new Material { name = "repaired body" };

        car = Make("Car", "car");
        car.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "dented body", mainTexture = new Texture { name = "worn" } };
        // The car starts with its Animator disabled and its physics off. In the tests, the dent
        // repair enables the Animator, a test drive turns physics on and parking turns it off
        // again.
        car.AddComponent<Animator>().enabled = false;
        car.AddComponent<Rigidbody>().isKinematic = true;
        car.AddComponent<Collider>();
        // Made first among the car's children, so it is car.transform.GetChild(0), which the
        // test-drive test reads to see the controller switched on.
        Make("Car controller", parent: car, active: false);
        bonnet = Make("Bonnet", "Bonet", car);
        bonnet.AddComponent<Animator>();

        camera = Make("Third person camera", "MainCamera");
        camera.AddComponent<MainCamera>().target = mechanicObject.transform;
        carCamera = Make("Car camera", active: false);
        carCanvas = Make("Car canvas", active: false);

        var manager = Make("GameManager").AddComponent<GameManager>();
        manager.Third_Person_Camera = camera;
        manager.Rcc_Camera = carCamera;
        manager.Rcc_Canvas = carCanvas;
        manager.objectives_panal = Make("Objectives panel", active: false);
        manager.Sticker_car = new Texture { name = "stickers" };

        var soundObject = Make("Sound_Manager");
        // When a Sound_Manager survives from an earlier level, this second one is gone by the end
        // of the constructor, as a test checks. Destroy takes effect only at the end of a frame,
        // so the fields below are still filled.
        sound = soundObject.AddComponent<Sound_Manager>();
        foreach (var field in Sounds)
        {
            field.SetValue(sound, Make(field.Name, parent: soundObject).AddComponent<AudioSource>());
        }

        timer = Make("Timer").AddComponent<TimerScript>();
        timer.timerText = Make("Timer text").AddComponent<Text>();
        // Nine objectives and nine limits let a level from 1 to 8 serve as the index, with entry 0
        // as filler. At level 1 the tests see Objectives[1] shown and 120 s displayed as 02:00.
        timer.Objectives = Enumerable.Range(0, 9).Select(i => Make("Objective " + i, active: false)).ToArray();
        timer.LevelTimers = new float[] { 0, 120, 120, 120, 120, 120, 120, 120, 120 };

        var names = new[] { "wheel", "engine", "dent", "paint", "stickers", "oil", "light" };
        var stationNames = new[] { "Wheel", "Repair Engine", "Repair Dent", "Repair Paint", "Repair Stickers", "Repair oil", "Repair  Light" };
        for (var i = 0; i < names.Length; i++)
        {
            var station = stations[names[i]] = Make(stationNames[i], i == 0 ? "wheel" : "Untagged");
            station.AddComponent<Collider>();
            // Spread along x = 2i − 6 and turned 45i degrees about y: for i = 3, paint, that is x
            // 0 and a yaw of 135 degrees.
            station.transform.position = new Vector3(2 * i - 6, 0, 3);
            station.transform.rotation = Quaternion.Euler(0, 45 * i, 0);
        }

        // Stored among the stations so that walk tools finds it, though Do sends it OnTriggerStay
        // rather than OnTriggerEnter.
        tools = stations["tools"] = Make("Tools");
        tools.AddComponent<MeshRenderer>();
        tools.AddComponent<Collider>();
        var pick = tools.AddComponent<Tools_Pick>();
        pick.Aroow = Make("Tools arrow");
        pick.tools_panal = Make("Tools panel", active: false);

        parkingZone = Make("Parking zone");
        parkingZone.AddComponent<Collider>();
        var park = parkingZone.AddComponent<Park>();
        park.parking_point = Make("Parking point", active: false);
        park.parking_point.AddComponent<Collider>();
        park.parking_point.AddComponent<Park1>();

        Engine.Frame();
    }

    /// <summary>
    /// Every scene object goes through here. Components are added by the caller after the active
    /// flag is set, so a script added to an object made with active false gets no Awake until the
    /// first frame in which it is active and enabled.
    /// </summary>
    static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, bool active = true)
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent?.transform;
        made.SetActive(active);
        return made;
    }

    /// <summary>The trigger message that the physics sends to both colliders while both are active.</summary>
    static void Touch(GameObject a, GameObject b, string message)
    {
        // Mirrors a trigger between two colliders: if either object is inactive in the hierarchy,
        // neither side hears anything. For example, walk dent at level 1 is dropped here because
        // that station is off.
        if (!a.activeInHierarchy || !b.activeInHierarchy)
        {
            return;
        }
        a.SendMessage(message, b.GetComponent<Collider>());
        b.SendMessage(message, a.GetComponent<Collider>());
    }

    /// <summary>A button can be pressed only while it shows.</summary>
    static string Press(GameObject button, string name, Action press)
    {
        if (!button.activeInHierarchy)
        {
            return $"the {name} button is hidden";
        }
        press();
        return "";
    }

    /// <summary>Carries out one typed command; returns what it has to say, or an empty string.</summary>
    public string Do(string line)
    {
        // Runs of spaces count as one and extra words are ignored. An empty line leaves no words,
        // so the switch gets null and answers unknown command.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var what = words.Length > 1 ? words[1] : "";
        switch (words.FirstOrDefault())
        {
            case "walk" when stations.ContainsKey(what):
                Touch(mechanic.gameObject, stations[what], what == "tools" ? "OnTriggerStay" : "OnTriggerEnter");
                return "";
            case "leave" when what == "tools":
                Touch(mechanic.gameObject, tools, "OnTriggerExit");
                return "";
            case "hold":
                return Press(mechanic.anim_button, "hold", mechanic.repair);
            case "release":
                mechanic.stop();
                return "";
            case "drive":
                return Press(mechanic.test_drive_button, "test-drive", mechanic.Drive);
            case "park":
                Touch(car, parkingZone, "OnTriggerEnter");
                // The zone is touched first. Touch checks the point's active flag afresh, so the
                // point hears the car only if the zone's message has switched it on; the tests see
                // it active after park.
                Touch(car, parkingZone.GetComponent<Park>().parking_point, "OnTriggerEnter");
                return "";
            case "controls" when what == "buttons":
                timer.Buttons();
                return "";
            case "controls" when what == "tilt":
                timer.Tild();
                return "";
            case "controls" when what == "wheel":
                timer.Steering();
                return "";
            case "wait" when float.TryParse(what, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                // Run turns seconds into Math.Round(seconds × 60) frames: wait 2 runs 120, wait
                // 0.01 runs 1, and a negative wait runs none.
                Engine.Run(seconds);
                return "";
            case "show":
                return "";
            default:
                return "unknown command: " + line;
        }
    }

    static string OnOff(GameObject o) => o.activeSelf ? "on" : "off";

    static string Flags(Animator animator, params string[] names) => string.Join(" ", names.Where(animator.GetBool));

    public string State()
    {
        var carRenderer = car.GetComponent<MeshRenderer>();
        // Reads Sound_Manager.instance rather than the sound field, because sound may be a
        // duplicate destroyed at load.
        var playing = Sounds.Select(f => (AudioSource)f.GetValue(Sound_Manager.instance)).Where(s => s.isPlaying).Select(s => s.name);
        var taken = "";
        if (GameManager.complete)
        {
            // Fills min and sec from the timer; with 45 of 120 s left, the tests get 1 and 15, the
            // time taken.
            timer.GetTimeLeft();
            taken = $", time taken {timer.min:00}:{timer.sec:00}";
        }
        var animator = mechanic.GetComponent<Animator>();
        return string.Join(Environment.NewLine,
            $"game time {Time.time:0.00} s, progress {mechanic.work_done.fillAmount:0.000}, timer {timer.timerText.text}",
            $"hold button {OnOff(mechanic.anim_button)}, test-drive button {OnOff(mechanic.test_drive_button)}",
            $"complete {GameManager.complete}{taken}, fail {GameManager.fail}",
            $"sounds playing: {string.Join(" ", playing)}",
            $"car texture {carRenderer.sharedMaterial.mainTexture?.name ?? "none"}, material {carRenderer.sharedMaterial.name}, physics {(car.GetComponent<Rigidbody>().isKinematic ? "off" : "on")}, camera {(camera.activeSelf ? camera.name : carCamera.activeSelf ? carCamera.name : "none")}, car canvas {OnOff(carCanvas)}",
            $"gate {OnOff(mechanic.gate)}, Environment {OnOff(mechanic.Environment)}, light {OnOff(mechanic.light)}, paint {OnOff(mechanic.paint)}",
            $"tools panel {OnOff(tools.GetComponent<Tools_Pick>().tools_panal)}, arrow {OnOff(tools.GetComponent<Tools_Pick>().Aroow)}, parking point {OnOff(parkingZone.GetComponent<Park>().parking_point)}",
            $"steering wheel {RCC_Settings.instance.useSteeringWheelForSteering}, accelerometer {RCC_Settings.instance.useAccelerometerForSteering}",
            $"mechanic: {Flags(animator, "Wheel", "Bonet", "Dent", "Paint", "Sticker", "Light", "Engine", "ruk")} anim.stop {animator.GetFloat("anim.stop")}; bonnet: {Flags(bonnet.GetComponent<Animator>(), "open", "close")}",
            $"objective showing: {timer.Objectives.FirstOrDefault(o => o.activeSelf)?.name ?? "none"}");
    }

    static int Main(string[] args)
    {
        // Levels outside 1 to 8 are refused, matching the nine-entry timer tables the constructor
        // builds; a bad argument gives exit code 2.
        if (args.Length != 1 || !int.TryParse(args[0], out var level) || level < 1 || level > 8)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- LEVEL (1 to 8), then commands on standard input");
            return 2;
        }
        var garage = new Garage(level);
        Console.WriteLine(garage.State());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var said = garage.Do(line);
            Console.WriteLine(said == "" ? "> " + line : "> " + line + ": " + said);
            Console.WriteLine(garage.State());
        }
        return 0;
    }
}
