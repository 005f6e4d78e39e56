/*
 * Spawns one random prefab at this object's x and z, 0.04 seconds after start, only when
 * Controller.can_play is true and Player.speed exceeds 80. It never spawns again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

[System.Serializable]
public class Vehicle_Set_Child : MonoBehaviour
{
    public GameObject[] @object;
    public int object_qty = 1;

    // Use this for initialization
    public IEnumerator Start()
    {
        yield return new WaitForSeconds(0.04f);
        Create();
    }

    public void Create()
    {
        if (Controller.can_play == true)
        {
            if (Player.speed > 80)
            {
                // The clone keeps the prefab's y and takes x and z from this object.
                GameObject object_clone = Instantiate(@object[Random.Range(0, object_qty)]);
                Vector3 pos = object_clone.transform.position;
                pos.x = transform.position.x;
                object_clone.transform.position = pos;
                pos = object_clone.transform.position;
                pos.z = transform.position.z;
                object_clone.transform.position = pos;
            }
        }
    }
    public void Main()
    {
    }
}
