/*
 * Blinks this object's renderer on and off every 0.1 seconds, forever, through a coroutine started
 * in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

[System.Serializable]
public class Turn_Light : MonoBehaviour
{
    public void Start()
    {
        StartCoroutine("Blink");
    }
    public IEnumerator Blink()
    {
        var renderer = GetComponent<Renderer>();
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            // Toggles visibility, so one full on-off cycle takes 0.2 seconds.
            if (renderer.enabled == true) renderer.enabled = false;
            else renderer.enabled = true;
        }

    }
    public void Main()
    {
    }
}
