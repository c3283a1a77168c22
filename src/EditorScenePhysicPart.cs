/*
 * Wraps a collider for custom raycasts: IntersectRay tests only that collider at unlimited
 * distance. Renderer is the renderer on the same object.
 */
using UnityEngine;

public class EditorScenePhysicPart : IVisionRaycastObject
{
    public Renderer Renderer;
    private Collider collider;

    public MeshRenderer MeshRenderer => Renderer as MeshRenderer;

    public EditorScenePhysicPart(Collider collider)
    {
        this.collider = collider;

        Renderer = collider.GetComponent<Renderer>();
    }

    public bool IntersectRay(Ray ray, out RaycastHit hitinfo)
    {
        return collider.Raycast(ray, out hitinfo, float.MaxValue);
    }
}
