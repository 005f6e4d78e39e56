/*
 * Spawns traffic ahead of the player. Update keeps this spawner 400 units ahead in z and at the x
 * of one of four lanes. The Create coroutine loops forever: it waits a delay that depends on
 * speed, clones a random prefab at the spawner's x and z when Controller.can_play is true and
 * Player.speed exceeds 80, then picks a new lane.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

[System.Serializable]
public class Vehicle_Creator : MonoBehaviour
{
    public GameObject[] @object;
    public int object_qty = 1;
    public GameObject player;
    /// <summary>
    /// Lane index from 1 to 4. Update maps it to one of the four x values below.
    /// </summary>
    int position = 1;
    float position_01 = -17.95f;
    float position_02 = -9.04f;
    float position_03 = 0.14f;
    float position_04 = 8.89f;
    // Use this for initialization
    public void Start()
    {
        player = GameObject.Find("Player");
        StartCoroutine("Create");
    }

    // Update is called once per frame
    public void Update()
    {
        Vector3 pos = transform.position;
        pos.z = player.transform.position.z + 400;
        transform.position = pos;
        if (position == 1) { pos = transform.position; pos.x = position_01; transform.position = pos; }
        if (position == 2) { pos = transform.position; pos.x = position_02; transform.position = pos; }
        if (position == 3) { pos = transform.position; pos.x = position_03; transform.position = pos; }
        if (position == 4) { pos = transform.position; pos.x = position_04; transform.position = pos; }
    }
    public IEnumerator Create()
    {
        while (true)
        {
            // Above 180 the wait is 0.5 to 1 s, otherwise 2 to 3 s. Exactly 180 falls in the
            // slower branch.
            if (Player.speed > 180) yield return new WaitForSeconds(Random.Range(0.5f, 1f));
            if (Player.speed <= 180) yield return new WaitForSeconds(Random.Range(2f, 3f));
            if (Controller.can_play == true)
            {
                if (Player.speed > 80)
                {
                    GameObject object_clone = Instantiate(@object[Random.Range(0, object_qty)]);
                    Vector3 pos = object_clone.transform.position;
                    pos.x = transform.position.x;
                    object_clone.transform.position = pos;
                    pos = object_clone.transform.position;
                    pos.z = transform.position.z;
                    object_clone.transform.position = pos;
                }
            }
            // The int range excludes 5, giving lanes 1 to 4. The lane changes even when nothing
            // was spawned.
            position = Random.Range(1, 5);
        }


    }
    public void Main()
    {
    }
}
