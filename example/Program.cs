// Does the engine's part for the scripts in src/: builds the "env" scene from the real classes,
// wakes them, runs them frame by frame and plays a level from commands typed one a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The "env" scene: GGameManager with its texts and dialogues, the cars with Pparking, the truck
/// with TruckParking and the camera, wired as the scene is.
/// </summary>
public class Env
{

    /// <summary>One frame is 1/64 s, a step that the float clocks add up exactly.</summary>
    const float Frame = 1f / 64;

    public readonly GGameManager gm;
    readonly List<GameObject> objects = new List<GameObject>();
    readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

    Env()
    {
        var camera = Obj("Camera", true);
        camera.AddComponent<RCC_Camera>();
        var manager = Obj("GGameManager", true);
        manager.AddComponent<AudioSource>();
        gm = manager.AddComponent<GGameManager>();
        gm.RCam = camera;
        gm.Click = new AudioClip { name = "Click" };
        gm.CarTime = Obj("CarTime", true).AddComponent<Text>();
        gm.Coins = Obj("Coins", true).AddComponent<Text>();
        gm.DialogueCoins = Obj("DialogueCoins", true).AddComponent<Text>();
        gm.DialogueTime = Obj("DialogueTime", true).AddComponent<Text>();
        gm.RateDialogueCoins = Obj("RateDialogueCoins", true).AddComponent<Text>();
        gm.RateDialogueTime = Obj("RateDialogueTime", true).AddComponent<Text>();
        gm.levelCompleteDialogue = Obj("levelCompleteDialogue");
        gm.RatelevelComplete = Obj("RatelevelComplete");
        gm.LevelFailedDialogue = Obj("LevelFailedDialogue");
        gm.PausedDialogue = Obj("PausedDialogue");
        gm.TruckParkingPoint = Obj("TruckParkingPoint");
        gm.TruckArrow = Obj("TruckArrow");
        gm.ParkinGCarsParent = Obj("ParkinGCarsParent", true);
        gm.CarsToPark = Row("CarsToPark", 4);
        gm.CarsToAppear = Row("CarsToAppear", 4);
        gm.CarsToUnload = Row("CarsToUnload", 4);
        gm.CarsParkingPoints = Row("CarsParkingPoints", 4);
        gm.SpawnPointsToUnload = Row("SpawnPointsToUnload", 4);
        gm.ArrowsToUnload = Row("ArrowsToUnload", 4);
        gm.TruckSpawners = Row("TruckSpawners", 15);
        gm.ParkingCarsSpawners = Row("ParkingCarsSpawners", 2);

        gm.Truck = Obj("Truck", true);
        gm.Truck.AddComponent<Rigidbody>();
        gm.Truck.AddComponent<RCC_CarControllerV3>();
        var truck = gm.Truck.AddComponent<TruckParking>();
        truck.TruckParkingPoint = gm.TruckParkingPoint;
        truck.TruckArrow = gm.TruckArrow;
        truck.DialogueCoins = gm.DialogueCoins;
        truck.RateDialogueCoins = gm.RateDialogueCoins;

        var delay = Obj("DelayImage");
        for (int i = 0; i < 4; i++)
        {
            Car(gm.CarsToPark[i], gm.CarsParkingPoints[i], Obj($"CarsToPark[{i}].Arrow"), delay);
            Car(gm.CarsToUnload[i], gm.SpawnPointsToUnload[i], gm.ArrowsToUnload[i], delay);
            gm.CarsToUnload[i].GetComponent<Rigidbody>().isKinematic = true;
            gm.CarsToUnload[i].GetComponent<RCC_CarControllerV3>().enabled = false;
        }
    }

    /// <summary>A scene object with a trigger collider, each at a place of its own.</summary>
    GameObject Obj(string name, bool active = false)
    {
        var o = new GameObject(name);
        o.AddComponent<Collider>();
        o.transform.position = new Vector3(objects.Count % 8 * 10, 0, objects.Count / 8 * 10);
        o.SetActive(active);
        objects.Add(o);
        return o;
    }

    GameObject[] Row(string name, int count) => Enumerable.Range(0, count).Select(i => Obj($"{name}[{i}]")).ToArray();

    void Car(GameObject car, GameObject cube, GameObject arrow, GameObject delay)
    {
        car.AddComponent<Rigidbody>();
        car.AddComponent<RCC_CarControllerV3>();
        var p = car.AddComponent<Pparking>();
        p.Cube = cube;
        p.Arrow = arrow;
        p.DelayImage = delay;
        p.Rcam = gm.RCam;
        p.CarstoPark = gm.CarsToPark;
        p.CarsToAppear = gm.CarsToAppear;
        p.CarsToUnload = gm.CarsToUnload;
        p.CarsParkingPoints = gm.CarsParkingPoints;
        p.SpawnPointsToUnload = gm.SpawnPointsToUnload;
        p.ArrowsToUnload = gm.ArrowsToUnload;
        p.DialogueCoins = gm.DialogueCoins;
        p.RateDialogueCoins = gm.RateDialogueCoins;
    }

    /// <summary>Builds the scene afresh for AppController.selectedlevel, wakes it and runs its first frame.</summary>
    public static Env Load()
    {
        var env = new Env();
        foreach (var b in env.Scripts()) Call(b, "Awake");
        env.Step();
        return env;
    }

    /// <summary>The enabled scripts on active objects, the ones that Unity runs.</summary>
    List<MonoBehaviour> Scripts() => objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();

    static void Call(MonoBehaviour b, string method, params object[] args) =>
        b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

    /// <summary>One frame: what happens in it (a trigger, a button), then Start where it is due, Update and the coroutines.</summary>
    void Step(Action happen = null)
    {
        Time.deltaTime = Frame * Time.timeScale;
        Time.time += Time.deltaTime;
        happen?.Invoke();
        foreach (var b in Scripts()) if (started.Add(b)) Call(b, "Start");
        foreach (var b in Scripts()) Call(b, "Update");
        foreach (var b in Scripts()) b.ResumeCoroutines();
    }

    /// <summary>The vehicle the camera follows enters target's trigger; an inactive target has none.</summary>
    void Touch(GameObject target)
    {
        if (target == null || !target.activeSelf) return;
        foreach (var b in RCC_Camera.CamGG.playerCar.gameObject.GetComponents<MonoBehaviour>())
            Call(b, "OnTriggerEnter", target.GetComponent<Collider>());
    }

    /// <summary>Plays one command; returns the scene that runs on, a new one when "env" was loaded,
    /// or null when another scene was.</summary>
    public Env Do(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var car = RCC_Camera.CamGG.playerCar.gameObject;
        Action button = words[0] switch
        {
            "pause" => gm.OnPause, "resume" => gm.OnResume, "restart" => gm.OnRestart,
            "next" => gm.OnNext, "home" => gm.OnHome, "rate" => gm.OnRateUs,
            "arrive" => () => Touch(car.GetComponent<Pparking>()?.Cube ?? gm.TruckParkingPoint),
            "touch" => () => Touch(objects.Find(o => o.name == words[1])),
            _ => null
        };
        if (words[0] == "wait")
            for (int i = (int)(float.Parse(words[1]) / Frame); i > 0; i--) Step();
        else if (button != null)
            Step(button);
        else
            Console.WriteLine("commands: wait S, arrive, touch NAME, pause, resume, restart, next, home, rate");

        var scene = SceneManager.loading;
        SceneManager.loading = null;
        if (scene == null) return this;
        if (scene == "env") return Load();
        Console.WriteLine($"loaded \"{scene}\", which is not part of this code: the example ends");
        return null;
    }

    /// <summary>Level, clock, coins, CarNum, the vehicle followed and each open dialogue.</summary>
    public string Status()
    {
        var s = $"level {AppController.selectedlevel} | {gm.CarTime.text} | Coins {gm.Coins.text} | saved coins {PlayerPrefs.GetInt("coins")} ulevels {PlayerPrefs.GetInt("ulevels")}"
            + $" | CarNum {GGameManager.CarNum} | camera on {RCC_Camera.CamGG.playerCar.gameObject.name}";
        if (gm.levelCompleteDialogue.activeSelf) s += $" | complete: {gm.DialogueCoins.text} in {gm.DialogueTime.text}";
        if (gm.RatelevelComplete.activeSelf) s += $" | rate: {gm.RateDialogueCoins.text} in {gm.RateDialogueTime.text}";
        if (gm.LevelFailedDialogue.activeSelf) s += " | failed";
        if (gm.PausedDialogue.activeSelf) s += " | paused";
        return s;
    }

    static void Main(string[] args)
    {
        AppController.selectedlevel = args.Length > 0 ? int.Parse(args[0]) : 1;
        var env = Load();
        Console.WriteLine(env.Status());
        for (string line; env != null && (line = Console.ReadLine()) != null;)
            if (line.Trim() != "" && (env = env.Do(line)) != null) Console.WriteLine(env.Status());
    }

}
