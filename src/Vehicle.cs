/*
 * Drives a traffic vehicle by moving its parent object, so the component needs a parent. Start may
 * shift the lane, picks a speed and direction, and may flag a two-second turn. Update scrolls the
 * parent along z relative to Player.speed, steers it sideways while turning, clamps x to [-20,
 * 12], and destroys it once it is 40 units behind or 600 ahead of the player. The triggers pass
 * crashes to the player and slow this vehicle when it touches another vehicle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

[System.Serializable]
public class Vehicle : MonoBehaviour
{
    /// <summary>
    /// Set by Start to a random value from 0.2 to 0.8, and replaced with 0.6 by Stop. It only takes
    /// effect when way is 1.
    /// </summary>
    public float speed = 1;
    public bool turn;
    public bool turn_right;
    /// <summary>
    /// 1 scrolls at the reduced rate. 2 scrolls faster and turns the parent to yaw 180. Start sets
    /// it to 2 only when Canvas_GameMode.way is 2 and x is below -4.6.
    /// </summary>
    int way = 1;
    public GameObject player;

    public GameObject turn_light_right;
    public GameObject turn_light_left;

    // Use this for initialization
    public IEnumerator Start()
    {
        // The int range gives 1 to 9, so <6 is a 5 in 9 chance. The first check decides whether to
        // shift at all, and the second picks +2 or -2 in x with the same split.
        if (Random.Range(1, 10) < 6)
        {
            if (Random.Range(1, 10) < 6)
            {
                Vector3 pos = transform.parent.transform.position;
                pos.x = pos.x + 2;
                transform.parent.transform.position = pos;
            }
            else
            {
                Vector3 pos = transform.parent.transform.position;
                pos.x = pos.x - 2;
                transform.parent.transform.position = pos;
            }
        }
        player = GameObject.Find("Player");
        speed = Random.Range(0.2f, 0.8f);
        if (Canvas_GameMode.way == 2)
        {
            if (transform.position.x < -4.6f)
            {
                way = 2;
            }
            else
            {
                way = 1;
            }
        }
        // Waits 0 to 2 seconds, then with a 4 in 9 chance sets turn, which Update acts on for two
        // seconds.
        yield return new WaitForSeconds(Random.Range(0f, 2f));
        if (Random.Range(1,10) < 5)
        {
            turn = true;
            yield return new WaitForSeconds(2);
            turn = false;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (!Controller.paused)
        {
            if (way == 1)
            {
                Vector3 pos = transform.parent.transform.position;
                // The per-frame scroll has speed subtracted from it. For example, Player.speed 100
                // over a 0.02 s frame gives 2, minus speed 0.5, so the parent moves 1.5 units back
                // this frame.
                pos.z = pos.z - (Player.speed * Time.deltaTime - speed);
                transform.parent.transform.position = pos;
            }
            if (way == 2)
            {
                if (!Player.crashed)
                {
                    Vector3 pos = transform.parent.transform.position;
                    // Scrolls 1.4 times as fast as the level, e.g. 2.8 units for the same frame.
                    pos.z = pos.z - Player.speed * Time.deltaTime * 1.4f;
                    transform.parent.transform.position = pos;
                }
                if (Player.crashed == true)
                {
                    Vector3 pos = transform.parent.transform.position;
                    // After a crash the rate is fixed at 40 times 1.4, which is 56 units per
                    // second, whatever Player.speed is.
                    pos.z = pos.z - 40 * Time.deltaTime * 1.4f;
                    transform.parent.transform.position = pos;
                }
                Vector3 angles = transform.parent.transform.eulerAngles;
                angles.y = 180;
                transform.parent.transform.eulerAngles = angles;
            }
        }
        // These checks run even while paused. Destroying the parent removes the whole vehicle,
        // this component included.
        if (transform.position.z < player.transform.position.z - 40) Destroy(transform.parent.gameObject);
        if (transform.position.z > player.transform.position.z + 600) Destroy(transform.parent.gameObject);
        if (turn == true)
        {
            // Each frame of a turn has a 4 in 9 chance to set this. Nothing here clears it, so
            // once it is set, the turn heads right.
            if (Random.Range(1, 10) < 5) turn_right = true;
            if (Canvas_GameMode.way == 2)
            {
                // In this mode the sideways move happens only while x is above -2.94. At or below
                // that the parent stops drifting, but the lights stay as last set.
                if (transform.parent.transform.position.x > -2.94f)
                {
                    if (turn_right == true)
                    {
                        turn_light_right.SetActive(true);
                        turn_light_left.SetActive(false);
                        Vector3 pos = transform.parent.transform.position;
                        // Moves sideways at 4 units per second, so a full two-second turn shifts
                        // about 8 units.
                        pos.x = pos.x + 4 * Time.deltaTime;
                        transform.parent.transform.position = pos;
                    }
                    else
                    {
                        turn_light_right.SetActive(false);
                        turn_light_left.SetActive(true);
                        Vector3 pos = transform.parent.transform.position;
                        pos.x = pos.x - 4 * Time.deltaTime;
                        transform.parent.transform.position = pos;
                    }
                }
            }
            else
            {
                if (turn_right == true)
                {
                    turn_light_right.SetActive(true);
                    turn_light_left.SetActive(false);
                    Vector3 pos = transform.parent.transform.position;
                    pos.x = pos.x + 4 * Time.deltaTime;
                    transform.parent.transform.position = pos;
                }
                else
                {
                    turn_light_right.SetActive(false);
                    turn_light_left.SetActive(true);
                    Vector3 pos = transform.parent.transform.position;
                    pos.x = pos.x - 4 * Time.deltaTime;
                    transform.parent.transform.position = pos;
                }
            }
        }
        // The clamps keep x within [-20, 12] whether or not the vehicle is turning.
        if (transform.parent.transform.position.x > 12)
        {
            Vector3 pos = transform.parent.transform.position;
            pos.x = 12;
            transform.parent.transform.position = pos;
        }
        if (transform.parent.transform.position.x < -20)
        {
            Vector3 pos = transform.parent.transform.position;
            pos.x = -20;
            transform.parent.transform.position = pos;
        }
    }
    /// <summary>
    /// Runs on every physics step while overlapping an object tagged "player". DontRequireReceiver
    /// means no error if nothing handles Crash.
    /// </summary>
    public void OnTriggerStay(Collider other)
    {
        if (other.transform.tag == "player")
        {
            other.SendMessage("Crash", SendMessageOptions.DontRequireReceiver);
        }
    }
    public void OnTriggerEnter(Collider other)
    {
        // detect vehicle
        if (other.transform.tag == "vehicle")
        {
            // Stop goes to this component's own object, whose Vehicle slows down.
            SendMessage("Stop", SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// Reached through SendMessage from OnTriggerEnter. It replaces the random speed with 0.6.
    /// </summary>
    public void Stop()
    {
        print("good");
        speed = 0.6f;
    }
    /// <summary>
    /// Ends a turn early. Start's own timer also clears turn after two seconds.
    /// </summary>
    public void Stop_Turn()
    {
        turn = false;
    }
    public void Main()
    {
    }
}
