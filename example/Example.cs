// The host's part, as Unity would do it: builds in code the scene that Unity would load (art is a
// blank placeholder), holds the accelerate button and runs the scene through the engine stand-in.
// Arguments: bike 1-6, traffic way 1 or 2, seconds to run.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Example
{
    /// <summary>
    /// Runs the scene frame by frame with the throttle held; the three arguments are optional, and
    /// int.Parse or float.Parse throws on text that is not a number.
    /// </summary>
    public static void Main(string[] args)
    {
        // Both statics are set before Build_Scene, so they are in place before any script runs,
        // because scripts only run inside Scene.Frame.
        Controller.player_object = args.Length > 0 ? int.Parse(args[0]) : 1;
        Canvas_GameMode.way = args.Length > 1 ? int.Parse(args[1]) : 1;
        // The invariant culture makes "2.5" read as two and a half seconds whatever the machine's
        // locale.
        float seconds = args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : 30;
        Build_Scene();
        var player = GameObject.Find("Player");
        bool crash_seen = false, screen_seen = false;
        // The frame count is the seconds over the fixed step, rounded: 30 s at 1/60 s gives 1800
        // frames.
        for (int frame = 1; frame <= Math.Round(seconds / Time.deltaTime); frame++)
        {
            // Set again before every frame because the scripts clear the throttle while can_play
            // is false, as the Rules tests check.
            Player.accelerating = true;
            Scene.Frame();
            if (Player.crashed && !crash_seen) Console.WriteLine($"{Scene.time:0.00}s crash: speed {Player.speed}, can_play {Controller.can_play}");
            // crash_seen holds the previous frame's state, so the crash line prints once per
            // change to crashed rather than on every crashed frame.
            crash_seen = Player.crashed;
            // The assignment inside the condition latches on the first frame a Continue_Crashed
            // copy is active; after that the short-circuit skips the Find.
            if (!screen_seen && (screen_seen = GameObject.Find("Continue_Crashed(Clone)") != null)) Console.WriteLine($"{Scene.time:0.00}s continue screen");
            if (frame % 60 != 0) continue;
            // Vehicles are counted by tag, which sits on each car's Car_Body child, so every car
            // counts once.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:0}s speed {1:0.0} x {2:0.00} points {3} vehicles {4} road segments {5} can_play {6}",
                Scene.time, Player.speed, player.transform.position.x, Points_Controller.points,
                Scene.objects.Count(go => go.tag == "vehicle"), Scene.objects.Count(go => go.name == "Level"), Controller.can_play));
        }
    }

    /// <summary>
    /// Builds the race's scene: the player with its bike holder, camera, controller, first road
    /// segment, traffic spawners and their prefabs.
    /// </summary>
    public static void Build_Scene()
    {
        // Clearing first lets every test call this for its own race, each starting from an empty
        // scene at time 0.
        Scene.Clear();
        var player_go = new GameObject("Player") { tag = "player" };
        player_go.AddComponent<AudioSource>();
        player_go.AddComponent<Collider>().size = new Vector3(2, 2, 4);
        var player = player_go.AddComponent<Player>();
        player.audio_moto_cross = new AudioClip { name = "moto_cross" };
        player.audio_moto_super = new AudioClip { name = "moto_super" };
        player.audio_moto_custom = new AudioClip { name = "moto_custom" };
        // Effects and continue screens leave the scene through Scene.Prefab, so they neither run
        // nor collide until a script copies them.
        player.effect_surpass = Scene.Prefab(new GameObject("Effect_Surpass"));
        player.effect_crash = Scene.Prefab(new GameObject("Effect_Crash"));
        player.effect_timeadd = Scene.Prefab(new GameObject("Effect_TimeAdd"));
        player.continue_crashed = Scene.Prefab(new GameObject("Continue_Crashed"));
        player.continue_timesup = Scene.Prefab(new GameObject("Continue_TimesUp"));
        player.shadow = new GameObject("Shadow");
        var holder = Child(player_go, "Player_Object", 0, 0).AddComponent<Player_Object>();
        // Seven prefabs, indices 0 to 6, so every bike number 1 to 6 has one, and 0 as well; each
        // Animation holds the Player_Idle clip.
        holder.player_object_prefab = Enumerable.Range(0, 7).Select(index =>
        {
            var bike = new GameObject("Bike_" + index);
            bike.AddComponent<Animation>().clip = new AnimationClip { name = "Player_Idle" };
            return Scene.Prefab(bike);
        }).ToArray();
        new GameObject("MainCamera").transform.position = new Vector3(0, 6, -12);
        new GameObject("Controller").AddComponent<Controller>();

        // Road segment prefabs name each other, so that a copy's list still names prefabs.
        GameObject road_a = new GameObject("Road_A"), road_b = new GameObject("Road_B");
        Road(road_a, road_b);
        Road(road_b, road_a);
        // Only the Level segment stays in the scene; it names both prefabs, so its level_qty is 2,
        // while each prefab names just the other.
        Road(new GameObject("Level"), Scene.Prefab(road_a), Scene.Prefab(road_b));

        var car = new GameObject("Car");
        var body = Child(car, "Car_Body", 0, 0);
        body.tag = "vehicle";
        // Against the player's 2 by 2 by 4 box, this 3 by 3 by 8 box overlaps when the centres are
        // under 2.5 apart in x and y and under 6 apart in z.
        body.AddComponent<Collider>().size = new Vector3(3, 3, 8);
        var vehicle = body.AddComponent<Vehicle>();
        vehicle.turn_light_right = Light(car, "Turn_Light_Right", 1.5f);
        vehicle.turn_light_left = Light(car, "Turn_Light_Left", -1.5f);
        Scene.Prefab(car);
        // The spawner holds the car root rather than the tagged body, so each copy brings its
        // indicator lamps along.
        new GameObject("Vehicle_Creator").AddComponent<Vehicle_Creator>().@object = new[] { car };

        var set = new GameObject("Vehicle_Set_01");
        foreach (var (x, z) in new[] { (-17.95f, 0f), (-9.04f, 30f), (8.89f, 15f) })
            Child(set, "Point", x, z).AddComponent<Vehicle_Set_Child>().@object = new[] { car };
        // The set leaves the scene as a prefab, so only the points of its copies spawn cars.
        new GameObject("Vehicle_Set").AddComponent<Vehicle_Set>().@object = new[] { Scene.Prefab(set) };
    }

    static void Road(GameObject segment, params GameObject[] next)
    {
        var level = segment.AddComponent<Level>();
        level.level = next;
        level.level_qty = next.Length;
        level.distance = 100;
    }

    /// <summary>
    /// Lamp 4 behind the car's centre at x offset 1.5 or -1.5; it starts inactive, so its
    /// Turn_Light is not awoken until the lamp is switched on.
    /// </summary>
    static GameObject Light(GameObject car, string name, float x)
    {
        var light = Child(car, name, x, -4);
        light.AddComponent<Renderer>();
        light.AddComponent<Turn_Light>();
        light.SetActive(false);
        return light;
    }

    /// <summary>
    /// The child is placed at its parent's world position plus (x, 0, z), which the Transform
    /// stores as its offset from the parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name, float x, float z)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.position = parent.transform.position + new Vector3(x, 0, z);
        return child;
    }
}
