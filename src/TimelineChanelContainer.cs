/*
 * Holds GameObjects shown by this container; ClearAlreadyDisplayed destroys each one and empties
 * the list for reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TimelineChanelContainer : MonoBehaviour
{
    internal void ClearAlreadyDisplayed()
    {
        foreach (var item in alreadyDisplayed)
        {
            Destroy(item);
        }
        alreadyDisplayed.Clear();
    }

    List<GameObject> alreadyDisplayed = new List<GameObject>();
}
