/*
 * Draws the most recently supplied coloured segments with Unity's immediate-mode GL API, in the
 * transform's local space. DrawLines only stores the array; drawing happens in OnRenderObject and
 * only for the camera assigned to GLCamera. A single static material, shared by all instances, is
 * created on first use from the hidden coloured shader. It has alpha blending, no culling and no
 * depth writes. GLLine holds one segment's two endpoints and its colour.
 */
using UnityEngine;

public class TimeLineStepLinesDrawer:MonoBehaviour
{
    private static Material lineMaterial;
    [SerializeField]
    private Camera GLCamera;
    GLLine[] Lines;
    internal void DrawLines(params GLLine[] lines)
    {
        Lines = lines;
    }

    private void OnRenderObject()
    {
        // OnRenderObject fires for every camera, so other cameras are skipped.
        if (Camera.current != GLCamera)
            return;
        GLMatsCheck();
        GLDraw();
    }

    private void GLDraw()
    {
        DrawLines();
    }


    private void DrawLines()
    {
        if (Lines == null || Lines.Length == 0)
            return;
        lineMaterial.SetPass(0);

        GL.PushMatrix();
        // Vertices are given in local coordinates and placed through the transform's matrix.
        GL.MultMatrix(transform.localToWorldMatrix);
        GL.Begin(GL.LINES);
        for (int j = 0; j < Lines.Length; j++)
        {
            var l = Lines[j];
            // Nearly transparent segments are skipped.
            if (l.Color.a <= 0.01f)
                continue;
            GL.Color(l.Color);
            GL.Vertex(l.Start);
            GL.Vertex(l.End);
        }
        GL.End();
        GL.PopMatrix();
    }

    private void GLMatsCheck()
    {
        if (!lineMaterial)
        {
            // Unity has a built-in shader that is useful for drawing
            // simple colored things.
            Shader shader = Shader.Find("Hidden/Internal-Colored");
            lineMaterial = new Material(shader);
            // Keeps the material out of the hierarchy and prevents it from being saved or unloaded
            // with scenes.
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            // Turn on alpha blending
            lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            // Turn backface culling off
            lineMaterial.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
            // Turn off depth writes
            lineMaterial.SetInt("_ZWrite", 0);
        }
    }
}


internal struct GLLine
{
    public Vector3 Start;
    public Vector3 End;
    public Color Color;

    public GLLine(Vector3 start, Vector3 end, Color color)
    {
        Start = start;
        End = end;
        Color = color;
    }
}
