/*
 * Keeps this spawner 240 units ahead of the player in z. Every 1 to 3 seconds while
 * Controller.can_play is true, it clones a random prefab at that z, keeping the prefab's own x and
 * y.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

[System.Serializable]
public class Vehicle_Set : MonoBehaviour
{
    public GameObject[] @object;
    public int object_qty = 1;
    public GameObject player;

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
        pos.z = player.transform.position.z + 240;
        transform.position = pos;
    }
    public IEnumerator Create()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1f, 3f));
            if (Controller.can_play == true)
            {
                // object_qty must not exceed the array length. The int range excludes it, so qty 2
                // picks index 0 or 1.
                GameObject object_clone = Instantiate(@object[Random.Range(0, object_qty)]);
                Vector3 pos = object_clone.transform.position;
                pos.z = transform.position.z;
                object_clone.transform.position = pos;
            }
        }


    }
    public void Main()
    {
    }
}
