// One test for each job in shared/jobs.md, through the example's scene, then the rules the jobs
// rest on. The scripts keep their state in statics, so the tests run one at a time.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from Race, which rebuilds the scene; the helpers are internal static so that
/// Rules can use them too.
/// </summary>
public class Jobs
{
    /// <summary>
    /// Resets the statics the player chooses or the device feeds, rebuilds the scene and runs 0.2
    /// s, which is 12 frames; Controller's 0.1 s wait ends on the seventh, so play has already
    /// begun.
    /// </summary>
    internal static Player Race(int bike = 1, int way = 1, float seconds = 0.2f)
    {
        Controller.player_object = bike;
        Controller.controls = 0;
        Canvas_GameMode.way = way;
        Input.acceleration = default;
        Input.axes.Clear();
        Example.Build_Scene();
        Scene.Run(seconds);
        return GameObject.Find("Player").GetComponent<Player>();
    }

    /// <summary>
    /// Speed and top speed are set to one value with the throttle on, so the speed is held at that
    /// value for the spawn and traffic checks.
    /// </summary>
    internal static void Hold(float speed)
    {
        Player.speed = Player.speed_max = speed;
        Player.accelerating = true;
    }

    /// <summary>
    /// Copies the spawner's car prefab; Instantiate wakes the copy at once, but its scripts' Start
    /// and Update wait for the next frame.
    /// </summary>
    internal static GameObject Car(float x, float z)
    {
        var car = Object.Instantiate(GameObject.Find("Vehicle_Creator").GetComponent<Vehicle_Creator>().@object[0]);
        car.transform.position = new Vector3(x, 0, z);
        return car;
    }

    /// <summary>
    /// The Vehicle script sits on the tagged Car_Body child, not on the root that Car returns.
    /// </summary>
    internal static Vehicle Vehicle_Of(GameObject car) =>
        Scene.objects.First(go => go.transform.parent == car.transform && go.tag == "vehicle").GetComponent<Vehicle>();

    internal static List<GameObject> Named(string name) => Scene.objects.Where(go => go.name == name).ToList();

    internal static List<GameObject> Cars() => Scene.objects.Where(go => go.tag == "vehicle").ToList();

    /// <summary>
    /// 0.08 s is 5 frames, before the seventh frame where can_play turns true, and 0.1 s more makes
    /// 11; speed 99 and paused true are set beforehand to show that the race start overwrites them.
    /// </summary>
    [Fact]
    public void Race_start_builds_the_chosen_bike_and_starts_play()
    {
        Player.speed = 99;
        Controller.paused = true;
        var player = Race(bike: 3, seconds: 0.08f);
        var audio = player.GetComponent<AudioSource>();
        Assert.Equal(210, Player.speed_max);
        Assert.Equal("moto_custom", audio.clip.name);
        Assert.True(audio.isPlaying);
        Assert.Equal(40, Player.speed);
        Assert.Same(GameObject.Find("player_object"), player.player_object);
        Assert.Equal("Player_Idle", player.player_object.GetComponent<Animation>().playing);
        Assert.False(Controller.can_play);
        Assert.False(Controller.paused);
        Scene.Run(0.1f);
        Assert.True(Controller.can_play);
    }

    /// <summary>
    /// Pitch is checked as speed over 110, so 70 gives about 0.64; the loose 0.6 tolerance on the
    /// coasting check allows for the approach to 40 not ending exactly.
    /// </summary>
    [Fact]
    public void Throttle_raises_speed_and_coasting_returns_it_to_idle()
    {
        var player = Race();
        Player.accelerating = true;
        Scene.Run(1);
        Assert.Equal(70, Player.speed, 0.01);
        Assert.Equal(Player.speed, Player.objects_speed, 0.6);
        Assert.Equal(Player.speed / 110, player.GetComponent<AudioSource>().pitch, 0.01);
        Player.accelerating = false;
        Scene.Run(0.6f);
        Assert.Equal(40, Player.speed, 0.6);
    }

    /// <summary>
    /// The first quarter second moves x to 10, which is 40 a second; the second quarter would reach
    /// 20 but stops at 13; going left, the 34 units to -21 take 0.85 s, well inside the 1.5 s run.
    /// </summary>
    [Fact]
    public void Turn_buttons_move_bike_and_shadow_and_stop_them_at_the_edges()
    {
        var player = Race();
        Controller.controls = 1;
        Player.turning_right = true;
        Scene.Run(0.25f);
        Assert.Equal(10, player.transform.position.x, 0.01);
        Assert.Equal(10, player.shadow.transform.position.x, 0.01);
        Assert.True(player.transform.eulerAngles.z < 0);
        Scene.Run(0.25f);
        Assert.Equal(13, player.transform.position.x);
        Assert.Equal(13, player.shadow.transform.position.x);
        Player.turning_right = false;
        Player.turning_left = true;
        Scene.Run(1.5f);
        Assert.Equal(-21, player.transform.position.x);
        Assert.Equal(-21, player.shadow.transform.position.x);
    }

    /// <summary>
    /// 0.15 s is 9 frames, in a hidden phase of the blink, and 0.25 s is in a shown one; by 2.05 s
    /// the blink is over and the bike stays shown.
    /// </summary>
    [Fact]
    public void Respawn_blinks_the_bike_for_two_seconds_and_leaves_it_visible()
    {
        var player = Race();
        var bike = player.player_object;
        player.SendMessage("Spawn", SendMessageOptions.DontRequireReceiver);
        Scene.Run(0.15f);
        Assert.False(bike.activeSelf);
        Assert.True(player.spawn);
        Scene.Run(0.1f);
        Assert.True(bike.activeSelf);
        Scene.Run(1.8f);
        Assert.True(bike.activeSelf);
        Assert.False(player.spawn);
    }

    /// <summary>
    /// SendMessage runs the handler at once, so points and the effect are checked with no frame
    /// run; the effect sits at x 6 with the bike at x 5.
    /// </summary>
    [Theory]
    [InlineData("Surpass", "Effect_Surpass(Clone)", 100)]
    [InlineData("TimeAdd", "Effect_TimeAdd(Clone)", 0)]
    public void Bonus_places_its_effect_at_the_bike_on_the_camera(string message, string effect_name, int bonus)
    {
        var player = Race();
        player.transform.position = new Vector3(5, 0, 0);
        int points = Points_Controller.points;
        player.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        Assert.Equal(points + bonus, Points_Controller.points);
        var effect = GameObject.Find(effect_name);
        Assert.Equal(6, effect.transform.position.x);
        Assert.Equal(3.6f, effect.transform.position.y);
        Assert.Same(GameObject.Find("MainCamera").transform, effect.transform.parent);
    }

    /// <summary>
    /// A car at the origin overlaps the bike at once, so 3 frames are enough; the continue screen
    /// appears between 0.95 and 1.05 s after the car is placed.
    /// </summary>
    [Fact]
    public void A_vehicle_reaching_the_bike_crashes_it_and_brings_the_continue_screen()
    {
        var player = Race();
        Car(0, 0);
        Scene.Run(0.05f);
        Assert.True(Player.crashed);
        Assert.False(Controller.can_play);
        Assert.Equal(0, Player.speed);
        Assert.False(player.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("Player_Crash", player.player_object.GetComponent<Animation>().playing);
        Assert.NotNull(GameObject.Find("Effect_Crash(Clone)"));
        Scene.Run(0.9f);
        Assert.Null(GameObject.Find("Continue_Crashed(Clone)"));
        Scene.Run(0.1f);
        Assert.NotNull(GameObject.Find("Continue_Crashed(Clone)"));
    }

    /// <summary>
    /// TimesUp clears can_play inside SendMessage, before any frame runs; the screen comes between
    /// 0.15 and 0.25 s later.
    /// </summary>
    [Fact]
    public void Times_up_stops_play_and_brings_its_continue_screen()
    {
        var player = Race();
        player.SendMessage("TimesUp", SendMessageOptions.DontRequireReceiver);
        Assert.False(Controller.can_play);
        Scene.Run(0.15f);
        Assert.Null(GameObject.Find("Continue_TimesUp(Clone)"));
        Scene.Run(0.1f);
        Assert.NotNull(GameObject.Find("Continue_TimesUp(Clone)"));
    }

    /// <summary>
    /// Destroy acts at the end of the frame, so after a single frame the old bike is gone and
    /// exactly one remains under the holder.
    /// </summary>
    [Fact]
    public void One_rebuild_request_replaces_the_bike_once()
    {
        Race();
        var old = GameObject.Find("player_object");
        Player_Object.update = true;
        Scene.Frame();
        Assert.False(Player_Object.update);
        var fresh = Assert.Single(Named("player_object"));
        Assert.NotSame(old, fresh);
        Assert.Same(GameObject.Find("Player_Object").transform, fresh.transform.parent);
    }

    /// <summary>
    /// Segments follow 100 apart, with the furthest 200 to 300 ahead; the first is then put 1 short
    /// of 600 behind, so the next frame keeps it and the one after removes it.
    /// </summary>
    [Fact]
    public void Road_segments_chain_one_ahead_and_go_600_behind()
    {
        Race();
        Scene.Run(1);
        var road = Scene.objects.Where(go => go.GetComponent<Level>() != null).OrderBy(go => go.transform.position.z).ToList();
        var z = road.Select(go => go.transform.position.z).ToList();
        Assert.All(z.Zip(z.Skip(1)), pair => Assert.Equal(100, pair.Second - pair.First, 0.01));
        Assert.InRange(z.Last(), 200, 300);
        road[0].transform.position = new Vector3(0, 0, -599);
        Scene.Frame();
        Assert.Contains(road[0], Scene.objects);
        Scene.Frame();
        Assert.DoesNotContain(road[0], Scene.objects);
    }

    /// <summary>
    /// In two-way mode the car at x -10 is oncoming: it turns to 180 and moves 2 × 1.4 = 2.8 a
    /// frame, while the car at x 5 keeps 0 and moves 2 less its own speed, 1.2 to 1.8.
    /// </summary>
    [Fact]
    public void Vehicles_shift_lane_and_in_two_way_mode_come_turned_round_on_the_left()
    {
        Race(way: 2);
        Hold(120);
        GameObject oncoming = Car(-10, 100), ahead = Car(5, 100);
        Scene.Frame();
        var vehicle = Vehicle_Of(ahead);
        Assert.Contains(ahead.transform.position.x, new[] { 3f, 5f, 7f });
        Assert.InRange(vehicle.speed, 0.2f, 0.8f);
        float oncoming_z = oncoming.transform.position.z, ahead_z = ahead.transform.position.z;
        Scene.Frame();
        Assert.Equal(180, oncoming.transform.eulerAngles.y);
        Assert.Equal(oncoming_z - 2 * 1.4f, oncoming.transform.position.z, 0.001);
        Assert.Equal(0, ahead.transform.eulerAngles.y);
        Assert.Equal(ahead_z - (2 - vehicle.speed), ahead.transform.position.z, 0.001);
    }

    /// <summary>
    /// Car_Body boxes are 8 long, so centres under 8 apart in z overlap; behind is still near 100
    /// after one frame, and ahead is put at 106.
    /// </summary>
    [Fact]
    public void Two_vehicles_of_one_lane_that_touch_both_slow_to_0_6()
    {
        Race();
        GameObject behind = Car(0, 100), ahead = Car(0, 300);
        Scene.Frame();
        ahead.transform.position = new Vector3(behind.transform.position.x, 0, 106);
        Scene.Frame();
        Assert.Equal(0.6f, Vehicle_Of(behind).speed);
        Assert.Equal(0.6f, Vehicle_Of(ahead).speed);
    }

    /// <summary>
    /// With the sets off, only the spawner makes cars; after every car is destroyed, another
    /// appears within 1.05 s at speed 200.
    /// </summary>
    [Fact]
    public void Spawner_rides_400_ahead_in_a_lane_and_spawns_faster_above_180()
    {
        Race();
        GameObject.Find("Vehicle_Set").SetActive(false);
        Hold(200);
        Scene.Run(3.05f);
        var creator = GameObject.Find("Vehicle_Creator").transform.position;
        Assert.Equal(400, creator.z);
        Assert.Contains(creator.x, new[] { -17.95f, -9.04f, 0.14f, 8.89f });
        Assert.NotEmpty(Cars());
        foreach (var car in Cars()) Object.Destroy(car.transform.parent.gameObject);
        Scene.Run(1.05f);
        Assert.NotEmpty(Cars());
    }

    /// <summary>
    /// With the spawner off, every car comes from a set; 0.1 s after the sets stop, there are three
    /// cars for each set copy, one per point.
    /// </summary>
    [Fact]
    public void Each_point_of_a_spawned_set_spawns_one_vehicle()
    {
        Race();
        GameObject.Find("Vehicle_Creator").SetActive(false);
        Hold(100);
        Scene.Run(3.05f);
        GameObject.Find("Vehicle_Set").SetActive(false);
        Scene.Run(0.1f);
        var sets = Named("Vehicle_Set_01(Clone)");
        Assert.NotEmpty(sets);
        Assert.All(sets, set => Assert.Equal(240, set.transform.position.z));
        Assert.Equal(3 * sets.Count, Cars().Count);
    }

    /// <summary>
    /// Switching off the car's body stops its Vehicle script, leaving only the lamp's Turn_Light
    /// running; samples at 0, 0.1 and 0.2 s read on, off, on.
    /// </summary>
    [Fact]
    public void An_indicator_blinks_every_tenth_of_a_second()
    {
        Race();
        var vehicle = Vehicle_Of(Car(0, 300));
        vehicle.gameObject.SetActive(false);
        vehicle.turn_light_right.SetActive(true);
        var renderer = vehicle.turn_light_right.GetComponent<Renderer>();
        Scene.Frame();
        var seen = new List<bool>();
        for (int i = 0; i < 3; i++, Scene.Run(0.1f)) seen.Add(renderer.enabled);
        Assert.Equal(new[] { true, false, true }, seen);
    }
}

public class Rules
{
    /// <summary>
    /// The Crash during the blink leaves can_play on; 2.05 s later the blink is over, and of two
    /// Crash messages in a row only the first makes an effect and a screen.
    /// </summary>
    [Fact]
    public void A_crash_during_the_blink_or_after_the_first_is_ignored()
    {
        var player = Jobs.Race();
        player.SendMessage("Spawn", SendMessageOptions.DontRequireReceiver);
        player.SendMessage("Crash", SendMessageOptions.DontRequireReceiver);
        Assert.True(Controller.can_play);
        Scene.Run(2.05f);
        player.SendMessage("Crash", SendMessageOptions.DontRequireReceiver);
        player.SendMessage("Crash", SendMessageOptions.DontRequireReceiver);
        Scene.Run(1.05f);
        Assert.Single(Jobs.Named("Effect_Crash(Clone)"));
        Assert.Single(Jobs.Named("Continue_Crashed(Clone)"));
    }

    /// <summary>
    /// After TimesUp, the three messages change neither the points nor crashed, and they add no
    /// effect to the scene.
    /// </summary>
    [Fact]
    public void Bonus_and_crash_do_nothing_once_play_has_stopped()
    {
        var player = Jobs.Race();
        int points = Points_Controller.points;
        player.SendMessage("TimesUp", SendMessageOptions.DontRequireReceiver);
        foreach (var message in new[] { "Surpass", "TimeAdd", "Crash" }) player.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        Scene.Run(1.05f);
        Assert.Equal(points, Points_Controller.points);
        Assert.False(Player.crashed);
        Assert.DoesNotContain(Scene.objects, go => go.name.StartsWith("Effect_"));
    }

    /// <summary>
    /// Bike 0 still builds because prefab index 0 exists, and it leaves speed_max at the 123 set
    /// beforehand.
    /// </summary>
    [Fact]
    public void A_bike_index_outside_1_to_6_keeps_the_top_speed_held()
    {
        Player.speed_max = 123;
        Jobs.Race(bike: 0);
        Assert.Equal(123, Player.speed_max);
    }

    /// <summary>
    /// A quarter second of braking from 100 expects 100 - 27.5 = 72.5, a rate of 110 a second; at
    /// speed 30, objects_speed is expected at -40.
    /// </summary>
    [Fact]
    public void Braking_slows_faster_below_40_objects_go_back_and_stopped_play_drops_throttle()
    {
        Jobs.Race();
        Player.speed = 100;
        Player.braking = true;
        Scene.Run(0.25f);
        Assert.Equal(100 - 0.25 * 110, Player.speed, 0.01);
        Player.braking = false;
        Player.speed = 30;
        Scene.Frame();
        Assert.Equal(-40, Player.objects_speed);
        Controller.can_play = false;
        Player.accelerating = true;
        Scene.Frame();
        Assert.False(Player.accelerating);
    }

    /// <summary>
    /// The expected x is 0.25 × (24 + 18) = 10.5, with tilt and mouse adding their shares over the
    /// same quarter second.
    /// </summary>
    [Fact]
    public void Tilt_and_mouse_steer_bike_and_shadow_together()
    {
        var player = Jobs.Race();
        player.mouse = true;
        Input.acceleration = new Vector3(0.1f, 0, 0);
        Input.axes["Mouse X"] = 0.1f;
        Scene.Run(0.25f);
        Assert.Equal(0.25 * (24 + 18), player.transform.position.x, 0.01);
        Assert.Equal(0.25 * (24 + 18), player.shadow.transform.position.x, 0.01);
    }

    /// <summary>
    /// One frame runs before the pause so that the car's Start has already run.
    /// </summary>
    [Fact]
    public void Pause_halts_road_and_traffic()
    {
        Jobs.Race();
        var car = Jobs.Car(0, 300);
        Scene.Frame();
        Controller.paused = true;
        var road = GameObject.Find("Level").transform;
        float road_z = road.position.z, car_z = car.transform.position.z;
        Scene.Run(0.5f);
        Assert.Equal(road_z, road.position.z);
        Assert.Equal(car_z, car.transform.position.z);
    }

    /// <summary>
    /// The second Race rebuilds the scene, so no car from the first part can remain.
    /// </summary>
    [Fact]
    public void Nothing_spawns_at_speed_80_or_below_or_once_play_stops()
    {
        Jobs.Race();
        Jobs.Hold(80);
        Scene.Run(3.1f);
        Assert.Empty(Jobs.Cars());
        Jobs.Race();
        Jobs.Hold(250);
        Controller.can_play = false;
        Scene.Run(3.1f);
        Assert.Empty(Jobs.Cars());
        Assert.Empty(Jobs.Named("Vehicle_Set_01(Clone)"));
    }

    /// <summary>
    /// Cars placed at x 30 and -30 end at 12 and -20 after one frame, and those at z -41 and 601
    /// are removed in that same frame.
    /// </summary>
    [Fact]
    public void Vehicles_stay_within_x_limits_and_go_40_behind_or_600_ahead()
    {
        Jobs.Race();
        GameObject right = Jobs.Car(30, 100), left = Jobs.Car(-30, 200), behind = Jobs.Car(0, -41), ahead = Jobs.Car(0, 601);
        Scene.Frame();
        Assert.Equal(12, right.transform.position.x);
        Assert.Equal(-20, left.transform.position.x);
        Assert.DoesNotContain(behind, Scene.objects);
        Assert.DoesNotContain(ahead, Scene.objects);
    }

    /// <summary>
    /// Only the car at x 5 moves, 1 unit in 0.25 s, which is 4 a second, and only its right
    /// indicator comes on.
    /// </summary>
    [Fact]
    public void In_two_way_mode_only_vehicles_right_of_minus_2_94_change_lanes()
    {
        Jobs.Race(way: 2);
        GameObject left = Jobs.Car(-10, 100), right = Jobs.Car(5, 200);
        Scene.Frame();
        float left_x = left.transform.position.x, right_x = right.transform.position.x;
        foreach (var car in new[] { left, right }) Jobs.Vehicle_Of(car).turn = Jobs.Vehicle_Of(car).turn_right = true;
        Scene.Run(0.25f);
        Assert.Equal(left_x, left.transform.position.x);
        Assert.Equal(right_x + 1, right.transform.position.x, 0.01);
        Assert.True(Jobs.Vehicle_Of(right).turn_light_right.activeSelf);
        Assert.False(Jobs.Vehicle_Of(right).turn_light_left.activeSelf);
    }
}
