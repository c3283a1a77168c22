// Stand-in for Unity's engine (UnityEngine.GL): immediate-mode drawing keeps its matrix stack and the
// vertices of the primitive being built; nothing reaches a screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1;

        static readonly Stack<Matrix4x4> s_Stack = new Stack<Matrix4x4>();
        static readonly List<Vector3> s_Vertices = new List<Vector3>();
        static int s_Mode = -1;
        static UnityEngine.Color s_Color = UnityEngine.Color.white;

        // The model-view matrix vertices are multiplied by.
        static Matrix4x4 modelview = Matrix4x4.identity;

        public static void PushMatrix() => s_Stack.Push(modelview);

        public static void PopMatrix()
        {
            if (s_Stack.Count == 0)
                throw new InvalidOperationException("GL.PopMatrix without a matching GL.PushMatrix.");
            modelview = s_Stack.Pop();
        }

        public static void MultMatrix(Matrix4x4 m) => modelview = modelview * m;

        /// <summary>Starts a primitive; one left open (say by an exception before End) is dropped.</summary>
        public static void Begin(int mode)
        {
            s_Mode = mode;
            s_Vertices.Clear();
        }

        /// <summary>The colour of the vertices that follow.</summary>
        public static void Color(UnityEngine.Color c) => s_Color = c;

        public static void Vertex(Vector3 v)
        {
            if (s_Mode == -1)
                throw new InvalidOperationException("GL.Vertex outside GL.Begin/GL.End.");
            s_Vertices.Add(modelview.MultiplyPoint(v));
        }

        /// <summary>Ends the primitive; its vertices are dropped, as nothing is drawn.</summary>
        public static void End()
        {
            s_Mode = -1;
            s_Vertices.Clear();
        }
    }
}
