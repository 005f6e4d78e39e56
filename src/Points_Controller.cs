using UnityEngine;

[System.Serializable]
public class Points_Controller : MonoBehaviour
{
    /// <summary>
    /// The race's score; Player.Surpass adds 100 for each overtake.
    /// </summary>
    public static int points;
}
