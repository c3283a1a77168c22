/*
 * Makes sure the scene has an EventSystem for UI input. While checking is enabled, each
 * FixedUpdate looks for one; if none exists it pauses checking and rechecks through a delayed
 * callback. If one is still missing, it creates a GameObject with an EventSystem and a
 * StandaloneInputModule, then re-enables checking.
 */
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

[DisallowMultipleComponent, RequireComponent(typeof(Canvas))]
public class EventSystemChecker : MonoBehaviour
{
    private bool HasRunCheck;
    private void FixedUpdate()
    {
        if (HasRunCheck) return;
        if (!FindObjectOfType<EventSystem>())
        {
            // Set before scheduling so later FixedUpdate calls don't queue more delayed checks
            // while one is pending.
            HasRunCheck = true;
            CoroutineHelper.DoInLater(() =>
            {
                if (!FindObjectOfType<EventSystem>())
                {
                    GameObject eventsystem = new GameObject("[Event System . Create By EventSystem Checker]");
                    Debug.Log("Require And Create EventSystem:" + name);
                    eventsystem.AddComponent<EventSystem>();
                    eventsystem.AddComponent<StandaloneInputModule>();
                    HasRunCheck = false;
                }
            },1);
        }
    }
}
