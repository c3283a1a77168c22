/*
 * A static overlay toggle that stays on while any child VisionWindow is active. The last instance
 * to run Awake becomes the static one, and the static calls do nothing when none exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisionWindowMask : MonoBehaviour
{
    static VisionWindowMask instance;
    public static void SetOn()
    {
        instance?.gameObject.SetActive(true);
    }
    public static void SetOff()
    {
        instance?.gameObject.SetActive(false);
    }
    internal static void CheckSetOff()
    {
        instance?.CheckWindowState();
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }
    void CheckWindowState()
    {
        // This overload skips inactive objects, so only windows still active are found; none found
        // turns the mask off.
        var all = GetComponentsInChildren<VisionWindow>();
        foreach (var item in all)
        {
            if (item.gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
                return;
            }
        }
        gameObject.SetActive(false);
    }
}
