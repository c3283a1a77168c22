/*
 * Keeps a handle graphic at a fixed distance from the camera host, on the line toward the selected
 * object. Init gives each child collider an EditorSceneCustomHandleCollider. It also disables each
 * child renderer and records it on an added EditorSceneCustomHandleGraphic. TestRaycast logs every
 * handle part a ray hits.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class EditorSceneCustomHandle : MonoBehaviour
{
    internal Transform destinate;

    internal float distance;

    EditorSceneCustomHandleCollider[] Colliders;

    internal Transform camHost;

    internal CustomHandleMeshCache meshCache;

    internal void Init()
    {
        distance = 1.5f;

        var colliders = GetComponentsInChildren<Collider>(true);

        var count = colliders.Length;
        Colliders = new EditorSceneCustomHandleCollider[count];

        for (int i = 0; i < count; i++)
        {
            var collider = colliders[i];
            Colliders[i] = VisionHelper.RawComponent<EditorSceneCustomHandleCollider>(collider);
            Colliders[i].myCollider = collider;
        }


        var meshRenderers = GetComponentsInChildren<Renderer>();
        foreach (var rendr in meshRenderers)
        {
            var graphic = rendr.gameObject.AddComponent<EditorSceneCustomHandleGraphic>();
            rendr.enabled = false;
            graphic.Render = rendr;
        }
    }

    public void SyncPositions()
    {
        // Hides the handle and returns when nothing is selected. Example: with the selection 10
        // units straight ahead, the handle sits 1.5 units ahead with the selection's rotation and
        // unit scale.
        destinate = VAEditor.RuntimeEditor_BT.Selection.activeGameObject?.transform;

        if (!destinate)
        {
            gameObject.SetActive(false);

            TalbevikDebug.LogWarning("NO target");

            return;
        }


        gameObject.SetActive(true);

        var offset = destinate.transform.position - camHost.position;

        transform.position = offset.normalized * distance + camHost.position;
        transform.rotation = destinate.transform.rotation;

        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Tests every collider, so overlapping parts are all reported. The debug ray stays visible for
    /// 20 seconds.
    /// </summary>
    internal void TestRaycast(Ray ray)
    {
        foreach (var item in Colliders)
        {
            if (item.Raycast(ray, out RaycastHit hit))
            {
                print($"HANDLE:{item.name} Clicked");
            }
        }


        Debug.DrawRay(ray.origin, ray.direction, Color.red, 20f);
    }
}

public class EditorSceneCustomHandleCollider : MonoBehaviour
{
    public Collider myCollider;
    public CustomHandleAxis Axis;

    /// <summary>
    /// Casts against this part's collider only, up to 65535 units by default.
    /// </summary>
    public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = 65535f)
    {
        return myCollider.Raycast(ray, out hitInfo, maxDistance);
    }
}

public class EditorSceneCustomHandleGraphic : MonoBehaviour
{
    internal Renderer Render;
}
