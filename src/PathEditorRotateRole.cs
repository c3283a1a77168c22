/*
 * A single in-scene gizmo that turns to face the cursor on a horizontal plane, driven through
 * static methods. Start registers the instance and hides it. Enable copies a transform, stores a
 * callback and activates the gizmo. Each frame it faces the point where the cursor ray hits the
 * plane. A left click confirms, because OnDisable runs the callback. A right click clears the
 * callback before disabling, which cancels. Forward reads the chosen direction.
 */
using System;
using UnityEngine;
using UnityEngine.Video;
using Vision.MovieDirector;

public class PathEditorRotateRole : MonoBehaviour
{
    Plane plane;

    static PathEditorRotateRole singleton;
    private Action onDisableCallback;

    private void Start()
    {
        singleton = this;
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // The plane is rebuilt on every enable through the current position. Enable sets that
        // position before activating, so the plane passes through ori.position.
        plane = new Plane(Vector3.up, transform.position);
    }

    private void OnDisable()
    {
        onDisableCallback?.Invoke();
        onDisableCallback = null;
    }
    private void Update()
    {
        Ray ray = UserInputUtility.mainCameraToScreenPointRay;
        float distance;

        if (plane.Raycast(ray, out distance))
        {
            Vector3 delta = (ray.GetPoint(distance) - transform.position);
            // If the hit point equals the gizmo's position, delta is zero and normalized returns
            // the zero vector.
            transform.forward = delta.normalized;
        }
        if (UserInputUtility.GetDown(0))
        {
            gameObject.SetActive(false);
        }
        if (UserInputUtility.GetDown(1))
        {
            // Clearing the callback first leaves OnDisable nothing to invoke, so a right click
            // cancels without notifying the caller.
            onDisableCallback = null;
            gameObject.SetActive(false);
        }
    }

    public static Vector3 Forward()
    {
        // The transform keeps its rotation while inactive, so this still returns the chosen
        // direction after the gizmo closes.
        return singleton.transform.forward;
    }

    public static void Enable(Transform ori,Action callback)
    {
        singleton.transform.position = ori.position;
        singleton.transform.rotation = ori.rotation;
        singleton.onDisableCallback = callback;
        singleton.gameObject.SetActive(true);
    }
}
