/*
 * Sets the watermark active to the login window's isFreeUser value. The live instance registers
 * itself in Start and clears itself on destroy.
 */
using TalbevikCor.Unity;
using UnityEngine;
using Vision;

public class WaterMark : MonoBehaviour
{
    public static WaterMark singleton;
    private void Start()
    {
        singleton = this;
    }

    private void OnDestroy()
    {
        singleton = null;
    }

    internal static void UpdateStatus()
    {
        try
        {
            // Does nothing when no instance exists, and any exceptions are ignored.
            singleton?.gameObject.SetActive(EvravelLoginWindow.isFreeUser);
        }
        catch { }
    }
}
