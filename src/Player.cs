/*
 * Controls the player's bike: Start picks the engine sound and top speed from
 * Controller.player_object and resets the shared state. Each frame, Update moves speed toward
 * speed_idle, speed_max or down under braking, and moves the player and its shadow sideways by
 * tilt, buttons or mouse. Other code sets the static flags that Update reads, and objects_speed is
 * published for other code. Surpass and TimeAdd spawn effects attached to the camera. Crash and
 * TimesUp clear Controller.can_play and then create a continue prefab, while Spawn's blinking sets
 * a flag that makes Crash do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class Player : MonoBehaviour
{
    /// <summary>
    /// These static input flags belong to the class, not to one instance, so they survive scene
    /// reloads until Start resets them.
    /// </summary>
    [NonSerialized]
    public static bool accelerating;
    [NonSerialized]
    public static bool braking;
    [NonSerialized]
    public static bool crashed;
    [NonSerialized]
    public static bool turning_right;
    [NonSerialized]
    public static bool turning_left;
    /// <summary>
    /// True for the whole of Spawn's blink, and Crash is ignored while it is set.
    /// </summary>
    public bool spawn;
    /// <summary>
    /// Static current speed: Start sets it to speed_idle, Update keeps it between idle and
    /// speed_max, and Crash sets it to 0.
    /// </summary>
    [NonSerialized]
    public static float speed = 40;
    /// <summary>
    /// Speed change per second, used both when speeding up and when drifting back toward idle.
    /// </summary>
    [NonSerialized]
    public static float acceleration = 30;
    [NonSerialized]
    public static float speed_idle = 40;
    /// <summary>
    /// Start overwrites this for choices 1 to 6. Because it is static, any other choice keeps the
    /// value left by an earlier run.
    /// </summary>
    [NonSerialized]
    public static float speed_max = 240;
    [NonSerialized]
    public static float braking_force = 80;
    /// <summary>
    /// Not read in this class. Update sets it to speed when above 40, or to -40 when below.
    /// </summary>
    [NonSerialized]
    public static float objects_speed;
    /// <summary>
    /// Smoothed tilt for accelerometer steering (controls 0), and zRot3 holds the same for mouse
    /// steering.
    /// </summary>
    public float zRot;
    public float zRot2;
    public float zRot3;
    /// <summary>
    /// Lean for button steering (controls 1), kept near -4 to 4 and multiplied by 8 to give
    /// degrees.
    /// </summary>
    public float player_object_rotation;
    /// <summary>
    /// When true, mouse steering runs in addition to whichever controls mode is set.
    /// </summary>
    public bool mouse;
    public GameObject continue_timesup;
    public GameObject continue_crashed;
    public GameObject player_object;
    public GameObject effect_surpass;
    public GameObject effect_crash;
    public GameObject effect_timeadd;
    public GameObject main_camera;
    public GameObject shadow;
    public AnimationClip animation_crash;
    public AudioClip audio_moto_cross;
    public AudioClip audio_moto_custom;
    public AudioClip audio_moto_super;
    public float pitch;

    public virtual IEnumerator Start()
    {
        // Choice 3, for example, gives the custom clip and speed_max 210. Values outside 1 to 6
        // keep whatever clip the AudioSource already had.
        if (Controller.player_object == 1)
        {
            GetComponent<AudioSource>().clip = audio_moto_cross;
        }
        if (Controller.player_object == 1) speed_max = 180;
        if (Controller.player_object == 2)
        {
            GetComponent<AudioSource>().clip = audio_moto_super;
        }
        if (Controller.player_object == 2) speed_max = 200;
        if (Controller.player_object == 3)
        {
            GetComponent<AudioSource>().clip = audio_moto_custom;
        }
        if (Controller.player_object == 3) speed_max = 210;
        if (Controller.player_object == 4)
        {
            GetComponent<AudioSource>().clip = audio_moto_super;
        }
        if (Controller.player_object == 4) speed_max = 220;
        if (Controller.player_object == 5)
        {
            GetComponent<AudioSource>().clip = audio_moto_custom;
        }
        if (Controller.player_object == 5) speed_max = 230;
        if (Controller.player_object == 6)
        {
            GetComponent<AudioSource>().clip = audio_moto_super;
        }
        if (Controller.player_object == 6) speed_max = 240;
        GetComponent<AudioSource>().Play();
        // The flags are static, so they are cleared here so that a new run does not inherit a
        // crash or held input.
        accelerating = false;
        braking = false;
        crashed = false;
        turning_right = false;
        turning_left = false;
        speed = speed_idle;
        // The model and camera are looked up by name only after this delay. The model is the clone
        // that Player_Object names "player_object".
        yield return new WaitForSeconds(0.04f);
        player_object = GameObject.Find("player_object");
        main_camera = GameObject.Find("MainCamera");
        player_object.GetComponent<Animation>().Play();
    }

    public virtual void Update()
    {
        // With play stopped, acceleration is forced off, so the next line can only lower speed.
        // After a crash, speed 0 is below idle and stays there.
        if (!Controller.can_play) accelerating = false;
        // When coasting above idle during play, this runs together with the drop in the else
        // branch below. With the defaults that makes 2 × 30 = 60 per second.
        if (!accelerating && !(speed <= speed_idle)) speed -= acceleration * Time.deltaTime;
        // Engine pitch tracks speed: 40 gives about 0.36, 240 gives about 2.18, and 0 after a
        // crash.
        GetComponent<AudioSource>().pitch = speed / 110;
        if (Controller.can_play)
        {
            // At exactly 40 neither line runs, so objects_speed keeps its previous value.
            if (!(speed <= 40)) objects_speed = speed;
            if (!(speed >= 40)) objects_speed = -40;
            if (accelerating)
            {
                player_object.GetComponent<Animation>().CrossFade("Player_Accelerate");
                // There is no clamp, so speed can pass speed_max by one frame's step before
                // stopping.
                if (!(speed >= speed_max)) speed += acceleration * Time.deltaTime;
            }
            else
            {
                player_object.GetComponent<Animation>().CrossFade("Player_Run");
                if (!braking)
                {
                    // These two lines push speed back toward idle from either side, so it can
                    // hover within one step of speed_idle.
                    if (!(speed >= speed_idle)) speed += acceleration * Time.deltaTime;
                    if (!(speed <= speed_idle)) speed -= acceleration * Time.deltaTime;
                }
                // Braking adds braking_force on top of the coasting drop at the top of Update.
                // With the defaults, speed above idle falls by 30 + 80 = 110 per second.
                if (braking && !(speed <= speed_idle)) speed -= braking_force * Time.deltaTime;
            }
            if (Controller.controls == 0)
            {
                // Tilt steering moves sideways by acceleration.x × 240 per second, so x = 0.5
                // gives 120. The shadow gets the same shift so it stays under the player.
                var pos = transform.position;
                pos.x = pos.x + Input.acceleration.x * 240 * Time.deltaTime;
                transform.position = pos;
                var posz = shadow.transform.position;
                posz.x = posz.x + Input.acceleration.x * 240 * Time.deltaTime;
                shadow.transform.position = posz;
                // zRot eases toward -x × 90 and the angle applied is three times that. With x =
                // 0.5, zRot settles at -45 and the rotation at -135 degrees.
                var zTarget = -Input.acceleration.x * 90f;
                zRot = Mathf.Lerp(zRot, zTarget, Time.deltaTime * 5f);
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, zRot * 3));
            }
            if (Controller.controls == 1)
            {
                // The rotation uses the lean from the previous frame, before this frame's turn
                // updates it. A full lean of about 4 gives about 32 degrees.
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, player_object_rotation * 8));
                if (turning_right)
                {
                    var posx = transform.position;
                    // Button turns move a fixed 40 per second sideways and change the lean by 16
                    // per second.
                    posx.x = posx.x + 40 * Time.deltaTime;
                    transform.position = posx;
                    var pos2 = shadow.transform.position;
                    pos2.x = pos2.x + 40 * Time.deltaTime;
                    shadow.transform.position = pos2;
                    if (!(player_object_rotation <= -4)) player_object_rotation -= 16 * Time.deltaTime;
                }
                if (turning_left)
                {
                    var posx2 = transform.position;
                    posx2.x = posx2.x - 40 * Time.deltaTime;
                    transform.position = posx2;
                    var pos3 = shadow.transform.position;
                    pos3.x = pos3.x - 40 * Time.deltaTime;
                    shadow.transform.position = pos3;
                    if (!(player_object_rotation >= 4)) player_object_rotation += 16 * Time.deltaTime;
                }
                // With no turn held, the lean returns toward 0 at 20 per second and may settle
                // within one step of zero.
                if (!turning_right && !turning_left)
                {
                    if (!(player_object_rotation >= 0)) player_object_rotation += 20 * Time.deltaTime;
                    if (!(player_object_rotation <= 0)) player_object_rotation -= 20 * Time.deltaTime;
                }
            }
            // This runs after the controls branches, so its rotation replaces theirs in the same
            // frame. It moves Mouse X × 180 per second.
            if (mouse)
            {
                var pos3 = transform.position;
                pos3.x = pos3.x + Input.GetAxis("Mouse X") * Time.deltaTime * 180;
                transform.position = pos3;
                var pos4 = shadow.transform.position;
                pos4.x = pos4.x + Input.GetAxis("Mouse X") * Time.deltaTime * 180;
                shadow.transform.position = pos4;
                var zTarget2 = Input.GetAxis("Mouse X") * 160f;
                zRot3 = Mathf.Lerp(zRot3, zTarget2, Time.deltaTime * 5f);
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -zRot3));
            }
            // Both the player and the shadow are clamped to x between -21 and 13. Each is clamped
            // on its own so that neither can drift past the edge.
            if (!(transform.position.x <= 13))
            {
                var pos5 = transform.position;
                pos5.x = 13;
                transform.position = pos5;
            }
            if (!(transform.position.x >= -21))
            {
                var pos6 = transform.position;
                pos6.x = -21;
                transform.position = pos6;
            }
            if (!(shadow.transform.position.x <= 13))
            {
                var pos7 = shadow.transform.position;
                pos7.x = 13;
                shadow.transform.position = pos7;
            }
            if (!(shadow.transform.position.x >= -21))
            {
                var pos8 = shadow.transform.position;
                pos8.x = -21;
                shadow.transform.position = pos8;
            }
        }
    }

    /// <summary>
    /// Blinks the model 10 times, off then on, each step 0.1 s, for about 2 s in all. It ends with
    /// the model active and spawn cleared.
    /// </summary>
    public virtual IEnumerator Spawn()
    {
        spawn = true;
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        player_object.SetActive(true);
        spawn = false;
    }

    /// <summary>
    /// Only during play it adds 100 points and places the effect 1 to the right of the player, 3.6
    /// above it and at the same z. It then parents the effect to the camera so it moves with the
    /// view.
    /// </summary>
    public virtual void Surpass()
    {
        if (Controller.can_play)
        {
            Points_Controller.points += 100;
            var effect_surpass2 = UnityEngine.Object.Instantiate(effect_surpass);
            var vect = effect_surpass2.transform.position;
            vect.x = transform.position.x + 1;
            effect_surpass2.transform.position = vect;
            var vect2 = effect_surpass2.transform.position;
            vect2.y = transform.position.y + 3.6f;
            effect_surpass2.transform.position = vect2;
            var vect3 = effect_surpass2.transform.position;
            vect3.z = transform.position.z;
            effect_surpass2.transform.position = vect3;
            effect_surpass2.transform.parent = main_camera.transform;
        }
    }

    /// <summary>
    /// Places the effect the same way as Surpass but adds no points.
    /// </summary>
    public virtual void TimeAdd()
    {
        if (Controller.can_play)
        {
            var effect_timeadd2 = UnityEngine.Object.Instantiate(effect_timeadd);
            var vect = effect_timeadd2.transform.position;
            vect.x = transform.position.x + 1;
            effect_timeadd2.transform.position = vect;
            var vect2 = effect_timeadd2.transform.position;
            vect2.y = transform.position.y + 3.6f;
            effect_timeadd2.transform.position = vect2;
            var vect3 = effect_timeadd2.transform.position;
            vect3.z = transform.position.z;
            effect_timeadd2.transform.position = vect3;
            effect_timeadd2.transform.parent = main_camera.transform;
        }
    }

    public virtual IEnumerator Crash()
    {
        // Setting can_play to false below makes any further Crash call do nothing until play
        // resumes.
        if (Controller.can_play && !spawn)
        {
            speed = 0;
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            Controller.can_play = false;
            crashed = true;
            GetComponent<AudioSource>().Stop();
            player_object.GetComponent<Animation>().Play("Player_Crash");
            var effect_crash_obj = UnityEngine.Object.Instantiate(effect_crash);
            effect_crash_obj.transform.position = transform.position;
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            // After 1 s the crash continue prefab appears, while the player stays stopped.
            yield return new WaitForSeconds(1f);
            UnityEngine.Object.Instantiate(continue_crashed);
        }
    }

    /// <summary>
    /// Runs whether or not play is active. It stops play at once, then shows the time-up continue
    /// prefab after 0.2 s.
    /// </summary>
    public virtual IEnumerator TimesUp()
    {
        Controller.can_play = false;
        yield return new WaitForSeconds(0.2f);
        UnityEngine.Object.Instantiate(continue_timesup);
    }
}
