/*
 * Reports the UV counts of the first mesh under this object. It prefers a MeshFilter mesh and
 * falls back to a SkinnedMeshRenderer shared mesh.
 */
using UnityEngine;

public class PintDetailsIfClick : MonoBehaviour
{
    internal string GetMessage()
    {
        Mesh mesh = GetComponentInChildren<MeshFilter>()?.mesh;
        if (!mesh)
            {
                mesh = GetComponentInChildren<SkinnedMeshRenderer>()?.sharedMesh;
                if (!mesh)
                {
                    return "not mesh was found.";
                }
            }
        
        return $"UV0:{mesh.uv.Length}\n"+$"UV1:{mesh.uv2.Length}";
    }
}
