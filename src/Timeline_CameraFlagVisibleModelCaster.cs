/*
 * Picking component for a camera model that tests rays against the first BoxCollider in its
 * children, found at Start, including inactive ones.
 */
using UnityEngine;

public class Timeline_CameraFlagVisibleModelCaster : VisionRaycastComponent<Timeline_CameraFlagVisibleModel>
{
    [SerializeField]
    BoxCollider collider;
    Timeline_CameraFlagVisibleModel mainComponent;
    private void Start()
    {
        collider = GetComponentInChildren<BoxCollider>(true);
    }

    public override bool IntersectRay(Ray ray, out RaycastHit hitinfo)
    {
        // float.MaxValue as the distance means a hit anywhere along the ray counts.
        return collider.Raycast(ray, out hitinfo, float.MaxValue);
    }

    internal void SetPartner(Timeline_CameraFlagVisibleModel model)
    {
        this.mainComponent = model;
    }
}
