/*
 * Makes an imported model hit-testable and tracks the file it came from. On Start each child
 * MeshRenderer's object gets a MyColliders component whose MeshCollider uses that renderer's
 * shared mesh, and ray tests then run against real mesh geometry. The source file name is kept
 * with an md5 name obtained from ProjectSaver.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExposedTransform : Battlehub.RTCommon.ExposeToEditor
{
    public string File;
    private string md5;

    public MyColliders[] myColliders { get; set; }

    private void Start()
    {
        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        if (renderers.Length != 0)
        {
            List<MyColliders> colliders = new List<MyColliders>();
            foreach (MeshRenderer renderer in renderers)
            {
                MyColliders collider = renderer.gameObject.AddComponent<MyColliders>();
                collider.SetRender(renderer);
                colliders.Add(collider);
            }
            myColliders = colliders.ToArray();
            return;
        }
        // With no renderers, myColliders stays null and only an error is logged.
        TalbevikDebug.LogError("fallback bounds");
    }

    internal string GetSourceMD5()
    {
        // Returns empty only when both md5 and File are empty; otherwise the md5 name is looked up
        // again from File on each call.
        if (string.IsNullOrEmpty(md5) && string.IsNullOrEmpty(File))
        {
            Debug.LogError(name + " missing reference");
            return string.Empty;
        }
        md5 = ProjectSaver.CheckMD5NameForFile(File);
        return md5;
    }

    internal void SetFile(string file)
    {
        File = file;
        md5 = ProjectSaver.AppendSourceByFileName(file);
    }

    [AddComponentMenu("__hide/静态物理检测组件")]
    public class MyColliders : VisionRaycastComponent<ExposedTransform>
    {
        private MeshCollider meshCollider;

        public override bool IntersectRay(Ray ray, out RaycastHit hitinfo)
        {
            // Ray length is capped at 65535 units.
            return meshCollider.Raycast(ray, out hitinfo, 65535f);
        }

        internal void SetRender(MeshRenderer rdn)
        {
            meshCollider = gameObject.AddComponent<MeshCollider>();
            // Expects a MeshFilter on the renderer's object; the collider shares that mesh rather
            // than copying it.
            meshCollider.sharedMesh = rdn.GetComponent<MeshFilter>().sharedMesh;
        }
    }
}
