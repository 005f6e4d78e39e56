/*
 * Moves this level segment toward the player on every unpaused frame. Once it comes within 200
 * units of the player it spawns one random next segment, and it destroys itself once it is 600
 * units behind.
 */
using UnityEngine.Networking;
using UnityEngine;

[System.Serializable]
public class Level : MonoBehaviour
{
    public bool can_create = true;
    public GameObject[] level;
    public int level_qty = 1;
    public float distance;
    /// <summary>
    /// Set to true after the single spawn, so each segment creates exactly one successor. Start
    /// resets it to false.
    /// </summary>
    public bool level_created;
    public GameObject player;

    // Use this for initialization
    public void Start()
    {
        level_created = false;
        player = GameObject.Find("Player");
        transform.name = "Level";
    }

    // Update is called once per frame
    public void Update()
    {
        if (!Controller.paused)
        {
            Vector3 pos = transform.position;
            // Moves along -z at Player.speed units per second. For example, speed 50 over a 0.02 s
            // frame shifts the segment 1 unit.
            pos.z = pos.z - Player.speed * Time.deltaTime;
            transform.position = pos;
        }
        if (transform.position.z < player.transform.position.z + 200 && can_create == true && !level_created)
        {
            GameObject level_01;
            level_created = true;
            // The int Random.Range excludes its max, so level_qty 3 picks index 0 to 2. level_qty
            // must not exceed the array length.
            level_01 = Instantiate(level[Random.Range(0, level_qty)]);
            Vector3 levelPos = level_01.transform.position;
            // The successor goes distance units beyond this segment's current z.
            levelPos.z = transform.position.z + distance;
            level_01.transform.position = levelPos;
        }
        if (transform.position.z < player.transform.position.z - 600) Destroy(gameObject);
    }
    public void Main()
    {
    }
}
