/*
 * Builds Unity meshes from a parsed STL in several ways. Every variant first wraps each STL
 * triangle in a UNITY_Triangle; they then differ in how they handle vertices. GetMeshQuick and
 * GetMesh merge equal positions into shared vertices, GetMeshAsyncQuick keeps three separate
 * vertices per triangle, GetMeshAsync merges inside a coroutine with progress reports, and
 * GetMeshQuickOPT spreads the work over pool tasks through DoEnumerate. The static lastTime is
 * shared state used by DebugTimeSpan's timing log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Talbevik.Graphic3D
{
    public static class UnitySTL2Mesh 
    {
        /// <summary>
        /// Holds the time of the last DebugTimeSpan call; GetMeshQuickOPT resets it when it starts.
        /// </summary>
        private static DateTime lastTime = new DateTime();

        public static Mesh GetMeshQuick( this STL stl)
        {
            // vex first holds three positions per triangle in file order, and triangles gets one
            // index per corner.
            Vector3[] vex = new Vector3[stl.triangles.Length * 3];
            int[] triangles = new int[vex.Length];

            UNITY_Triangle[] tris = new UNITY_Triangle[stl.TriangleCount];
            for (int i = 0; i < tris.Length; i++)
            {
                tris[i] = new UNITY_Triangle(stl.triangles[i]);
            }

            for (int i = tris.Length, index = 0; index < i; index++)
            {
                UNITY_Triangle utri = tris[index];
                vex[0 + (3 * index)] = utri.Vertex1;
                vex[1 + (3 * index)] = utri.Vertex2;
                vex[2 + (3 * index)] = utri.Vertex3;
            }

            Vector3[] allVex = vex;
            // Distinct keeps the first occurrence of each exactly equal position, and lookup maps
            // each position to its slot. Corners with identical coordinates therefore share one
            // vertex: two triangles sharing an edge give 6 corners but 4 vertices.
            vex = new List<Vector3>(vex).Distinct().ToArray();
            Dictionary<Vector3, int> lookup = new Dictionary<Vector3, int>();
            for (int k = 0; k < vex.Length; k++) lookup[vex[k]] = k;
            // allVex still holds the unmerged corners in triangle order, so entry k becomes the
            // merged index of corner k.
            for (int k = 0; k < triangles.Length; k++) triangles[k] = lookup[allVex[k]];

            Mesh mesh = new Mesh();
            mesh.Clear();
            mesh.vertices = vex;
            mesh.SetTriangles(triangles,0);

            mesh.RecalculateNormals();

            return mesh;
        }

        /// <summary>
        /// The callback runs on the calling thread, before the method returns.
        /// </summary>
        public static void GetMeshAsyncQuick(this STL stl , Action<string , float> logrev ,Action<Mesh> callBack)
        {
            Vector3[] vex = new Vector3[stl.triangles.Length * 3];
            int[] triangles = new int[vex.Length];

            UNITY_Triangle[] tris = new UNITY_Triangle[stl.TriangleCount];
            for (int i = 0; i < tris.Length; i++)
            {
                tris[i] = new UNITY_Triangle(stl.triangles[i]);
            }

            for (int i = tris.Length, index = 0; index < i; index++)
            {
                UNITY_Triangle utri = tris[index];
                vex[0 + (3 * index)] = utri.Vertex1;
                vex[1 + (3 * index)] = utri.Vertex2;
                vex[2 + (3 * index)] = utri.Vertex3;

                // No vertex sharing: triangle k uses vertices 3k, 3k+1 and 3k+2. Above 65535
                // vertices (21845 triangles) the mesh switches to 32-bit indices below.
                triangles[0 + (3 * index)] = 3 * index;
                triangles[1 + (3 * index)] = 3 * index + 1;
                triangles[2 + (3 * index)] = 3 * index + 2;
            }

            Mesh mesh = new Mesh();
            mesh.Clear();
            // For example, 30000 triangles give 90000 vertices, which is above 65535, so 32-bit
            // indices are used.
            if (vex.Length > 65535) mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
            mesh.vertices = vex;
            mesh.SetTriangles(triangles, 0);

            mesh.RecalculateNormals();
            mesh.Optimize();

            callBack?.Invoke(mesh);
        }

        public static IEnumerator GetMeshAsync(this STL stl, Action<string,float> logrev,Action<Mesh> callBack)
        {
            // Because the method begins with this yield, the conversion starts on the next frame
            // at the earliest.
            yield return null;

            UNITY_Triangle[] utris = new UNITY_Triangle[stl.TriangleCount];
            for (int i = 0; i < utris.Length; i++)
            {
                utris[i] = new UNITY_Triangle(stl.triangles[i]);
            }

            Debug.Log("Create unity tris finished.");

            List<Vector3> points = new List<Vector3>();
            List<int> triangles = new List<int>();

            // vectorVertex and findIndex scan points linearly using equality. points ends up
            // holding each position once, in first-seen order, and findIndex returns that slot;
            // the cost of each lookup grows with the number of distinct points.
            Func<Vector3, int> findIndex = vector => points.IndexOf(vector);

            Action<Vector3> vectorVertex = vector =>
            {
                if (!points.Contains(vector))
                {
                    points.Add(vector);
                }
                return;
            };

            for (int i = 0; i < utris.Length; i++)
            {
                vectorVertex(utris[i].Vertex1);
                vectorVertex(utris[i].Vertex2);
                vectorVertex(utris[i].Vertex3);
                // Reports progress after each triangle through logRev; a null logrev makes the
                // call do nothing.
                logRev(logrev,utris,i,"collect");
            }

            for (int i = 0; i < utris.Length; i++)
            {
                triangles.Add(findIndex(utris[i].Vertex1));
                triangles.Add(findIndex(utris[i].Vertex2));
                triangles.Add(findIndex(utris[i].Vertex3));
                logRev(logrev, utris, i,"reindex");
            }

            Debug.Log("Convert Points finish");
            // No yield occurs between the first yield and here, so the whole conversion runs
            // within one frame. These three end-of-frame waits push mesh creation three frames
            // later.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            Mesh mesh = new Mesh();
            mesh.Clear();

            mesh.vertices = points.ToArray();
            mesh.SetTriangles(triangles, 0);

            mesh.Optimize();
            mesh.RecalculateNormals();

            if (callBack != null) callBack.Invoke(mesh);
            yield break;
        }

        /// <summary>
        /// Progress is computed as i / length before triangle i counts as done. For example, i = 50
        /// of 200 gives 0.25 and the text "collect 25.0% 50/200". The last call reports (n-1)/n, so
        /// 100% is never shown.
        /// </summary>
        private static void logRev( Action<string, float> logrev, UNITY_Triangle[] utris, int i,string prefix  = "")
        {
            float progress = i * 1.0f / utris.Length;
            if (logrev != null) logrev(string.Format("{0}", prefix) + " " + (progress * 100).ToString("0.0") + "% " + string.Format("{0}/{1}", i, utris.Length), progress);
        }
        
        /// <summary>
        /// Logs the milliseconds since the previous call and restarts the clock, so each message
        /// times the stretch since the one before it.
        /// </summary>
        private static void DebugTimeSpan(string message)
        {
            var span = DateTime.Now - lastTime;
            lastTime = DateTime.Now;
            Debug.LogFormat("{0}: {1} ms",message , span.TotalMilliseconds.ToString("F"));
        }


        [Obsolete("cost too much.")]
        public static Mesh GetMeshQuickOPT(this STL stl)
        {
            lastTime = DateTime.Now;
            UNITY_Triangle[] utris = new UNITY_Triangle[stl.TriangleCount];

            for (int i = 0; i < utris.Length; i++)
            {
                utris[i] = new UNITY_Triangle(stl.triangles[i]);
            }

            List<Vector3> points = new List<Vector3>();
            int[] triangles = new int[utris.Length * 3];


            Func<Vector3, int> index = vector => points.BinarySearch(vector);

            Action<Vector3> tryAddPoint = vector =>
            {
                // Points are appended under a lock because eight tasks add to the list at once;
                // duplicates are removed only after every task has ended.
                lock (points) points.Add(vector);
                return;
            };

            int handleCount = utris.Length, threads = 8;
            // capcity is the rounded-up number of triangles per task. For 20 triangles over 8
            // tasks, 20 / 8 + 1 = 3, giving ranges 0-3, 3-6 and so on up to 18-20; the eighth
            // range starts at 21 and is empty.
            int doneThreads = 0, capcity = handleCount / threads + (handleCount % threads > 0 ? 1 : 0);

            DebugTimeSpan("Prepare");

            int handled = 0;
            Action handleIncrease = () => Interlocked.Increment(ref handled);

            Action threadComplete = () => Interlocked.Increment(ref doneThreads);

            Action<UNITY_Triangle, int> doVert = (utri, p) =>
                {
                    tryAddPoint(utri.Vertex1);
                    tryAddPoint(utri.Vertex2);
                    tryAddPoint(utri.Vertex3);
                };

            DoEnumerate(utris, handleCount, threads, capcity, handleIncrease, threadComplete, doVert);

            // Each task increments doneThreads even when its range is empty, so the count reaches
            // 8 once all tasks have finished.
            while (doneThreads != threads)
            {
                System.Threading.Thread.Sleep(10);
            }
            points = new List<Vector3>(points).Distinct().ToList();
            points.Sort();

            DebugTimeSpan("wait cloc");

            // The counters are reset before the second pass, which reuses the same increment
            // delegates.
            handled = 0;
            doneThreads = 0;

            // Each task writes only the three slots belonging to its own triangles, so the
            // triangles array is written without a lock.
            doVert = (utri, p) =>
            {
                triangles[p * 3] = index(utri.Vertex1);
                triangles[(p * 3) + 1] = index(utri.Vertex2);
                triangles[(p * 3) + 2] = index(utri.Vertex3);
            };

            DoEnumerate(utris, handleCount, threads, capcity, handleIncrease, threadComplete, doVert);

            while (doneThreads != threads)
            {
                System.Threading.Thread.Sleep(10);
            }

            DebugTimeSpan("wait tris");

            Mesh mesh = new Mesh();
            mesh.Clear();

            DebugTimeSpan("return 1");
            mesh.vertices = points.ToArray();
            
            DebugTimeSpan("return 2");
            mesh.SetTriangles(triangles, 0);
            mesh.Optimize();
            mesh.RecalculateNormals();

            DebugTimeSpan("return 3");

            return mesh;
        }
        /// <summary>
        /// Starts one Task.Run per range and returns without waiting for them to finish; callers
        /// wait on the counter raised by threadCountIncrease.
        /// </summary>
        private static void DoEnumerate(UNITY_Triangle[] utris, int length , int threads ,int capcity,Action handleIncrease , Action threadCountIncrease, Action<UNITY_Triangle,int> trick)
        {
            for (int i = 0; i < threads; i++)
            {
                int start = i * capcity;
                int end = start + capcity;

                if (end > length) end = length;
                // The task sets move as it starts, and the loop waits for it before launching the
                // next task, so the tasks start one after another.
                bool move = false;
                Task.Run(() =>
                {
                    int _start = start, _end = end;
                    move = true;
                    for (int j = _start; j < _end; j++)
                    {
                        trick(utris[j] , j);
                        handleIncrease();
                    }

                    threadCountIncrease();
                });

                while (!move) Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Uses the same merging as GetMeshAsync but without a coroutine or progress reports,
        /// running entirely on the calling thread.
        /// </summary>
        public static Mesh GetMesh(this STL stl)
        {

            UNITY_Triangle[] utris = new UNITY_Triangle[stl.TriangleCount];
            for(int i = 0; i < utris.Length;i++)
            {
                utris[i] = new UNITY_Triangle(stl.triangles[i]);
            }

            List<Vector3> points = new List<Vector3>();
            List<int> triangles = new List<int>();

            Func<Vector3,int> findIndex = vector => points.IndexOf(vector);

            Action<Vector3> vectorVertex = vector => {
                            if (!points.Contains(vector))
                            {
                                points.Add(vector);
                            }
                return;
            };
            for (int i = 0; i < utris.Length; i++)
            {
                vectorVertex(utris[i].Vertex1);
                vectorVertex(utris[i].Vertex2);
                vectorVertex(utris[i].Vertex3);
            }

            for (int i = 0; i < utris.Length; i++)
            {
                triangles.Add(findIndex(utris[i].Vertex1));
                triangles.Add(findIndex(utris[i].Vertex2));
                triangles.Add(findIndex(utris[i].Vertex3));
            }

            Mesh mesh = new Mesh();
            mesh.Clear();

            mesh.vertices = points.ToArray();
            mesh.SetTriangles(triangles,0);

            mesh.RecalculateNormals();
            mesh.Optimize();

            return mesh;
        }
    }

    public class UNITY_Triangle
    {
        public Vector3 Normal;
        public Vector3 Vertex1;
        public Vector3 Vertex2;
        public Vector3 Vertex3;

        /// <summary>
        /// Copies the normal and the three vertices from the float arrays into Unity vectors;
        /// GetVector reads only the first three entries of each array.
        /// </summary>
        public UNITY_Triangle(STL_Triangle triangle)
        {
            this.Normal = GetVector(triangle.Normal);
            this.Vertex1 = GetVector(triangle.Vertex1);
            this.Vertex2 = GetVector(triangle.Vertex2);
            this.Vertex3 = GetVector(triangle.Vertex3);
        }

        public static Vector3 GetVector(float[] arr)
        {
            return new Vector3(arr[0], arr[1], arr[2]);
        }
    }
}
