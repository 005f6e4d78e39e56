/*
 * Creates the bike model chosen by Controller.player_object as a child with the parent's rotation,
 * and names it "player_object" so that Player can find it by name. Setting the static update flag
 * makes the next Update destroy the old model and create the current choice again. The choice is
 * used directly as an array index.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class Player_Object : MonoBehaviour
{
    public GameObject[] player_object_prefab;
    [NonSerialized]
    public static bool update;
    public GameObject player_object_clone;
    public bool started;
    public virtual void Awake()
    {
        player_object_clone = UnityEngine.Object.Instantiate(player_object_prefab[Controller.player_object]);
        player_object_clone.transform.parent = transform;
        player_object_clone.transform.rotation = transform.rotation;
        player_object_clone.transform.name = "player_object";
    }

    public virtual void Update()
    {
        if (update)
        {
            update = false;
            UnityEngine.Object.Destroy(GameObject.Find("player_object"));
            player_object_clone = UnityEngine.Object.Instantiate(player_object_prefab[Controller.player_object]);
            player_object_clone.transform.parent = transform;
            player_object_clone.transform.rotation = transform.rotation;
            player_object_clone.transform.name = "player_object";
        }
    }
}
