using System.Collections;
using UnityEngine;

/// <summary>
/// The race's shared state, read by the other scripts. On the scene's controller object it starts
/// each race.
/// </summary>
[System.Serializable]
public class Controller : MonoBehaviour
{
    public static bool paused;
    public static bool can_play;
    /// <summary>
    /// The chosen bike, 1 to 6: Player_Object's prefab index and Player's clip and top speed.
    /// </summary>
    public static int player_object = 1;
    /// <summary>
    /// 0 steers by tilt, 1 by the turn buttons.
    /// </summary>
    public static int controls;

    public IEnumerator Start()
    {
        paused = false;
        can_play = false;
        // Player finds the bike 0.04 s in and uses it as soon as can_play is set.
        yield return new WaitForSeconds(0.1f);
        can_play = true;
    }
}
