using UnityEngine;

[System.Serializable]
public class Canvas_GameMode : MonoBehaviour
{
    /// <summary>
    /// Traffic mode read by Vehicle: 1 one-way traffic, 2 two-way.
    /// </summary>
    public static int way = 1;
}
