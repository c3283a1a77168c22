/*
 * Loads a model file with Assimp and builds a Unity object tree from it. LoadMeshFrom imports the
 * file and creates a root GameObject. When the scene has meshes, LoadMeshes converts the first one
 * through AssimpConverterFactory and AssimpConverterMesh0, then attaches it to a child that has a
 * MeshFilter and a MeshRenderer. A DecompressDetails object carries per-stage status, and
 * LoadMeshes fills in the mesh stage. CreateMeshFrom and CreateMesh build a mesh directly, copying
 * vertices, triangles and normals on worker threads while the caller polls every 100 ms.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Assimp;
using Debug = UnityEngine.Debug;
using Mesh = UnityEngine.Mesh;
using Object = UnityEngine.Object;
using UnityEngine;
using System;

namespace Obsolute
{
    public static class AssimpUtil
    {

        public static GameObject LoadMeshFrom(string fileName, UnityEngine.Material defaultMaterial)
        {
            // 创建一个空的GameObject当作根节点
            GameObject gameObject = new GameObject("root_" + Path.GetFileNameWithoutExtension(fileName));
            var importer = new AssimpContext();
            // ImportFile runs on the calling thread, so this method blocks until the file is read
            // and, through LoadMeshes, converted.
            var scene = importer.ImportFile(fileName);
            // Created before the branch so its message can be logged on both paths; when there are
            // no meshes, meshTask.message stays unset.
            DecompressDetails details = new DecompressDetails();
            if (scene.HasMeshes)
            {
                LoadMeshes(defaultMaterial, gameObject, scene, details);
            }
            else
            {
                Debug.Log("Meshes not found");
            }
            Debug.Log(details.meshTask.message);
            return gameObject;
        }

        private static void LoadMeshes(UnityEngine.Material defaultMaterial, GameObject root, Scene scene, DecompressDetails details)
        {
            AssimpConverterFactory factory = new AssimpConverterFactory();
            // Resolves to AssimpConverterMesh0 because typeof(UnityEngine.Mesh).Name lowercases to
            // "mesh".
            var meshConvert = factory.GetConverter<UnityEngine.Mesh>();

            var oriMesh = scene.Meshes[0];
            // Process blocks until the mesh is built, so Object is read only afterwards.
            meshConvert.Process(scene);
            var unityMesh = meshConvert.Object;

            // 创建一个GameObject当作默认的根节点下的第一个节点
            GameObject firstNode = new GameObject(unityMesh.name);
            // Falls back to the name Node_1 when the converted mesh has an empty name.
            if (string.IsNullOrEmpty(firstNode.name))
            {
                firstNode.name = string.Format("Node_{0}", 1);
            }

            // 把节点关联到子节点上
            firstNode.transform.SetParent(root.transform);

            // 设置默认节点的属性.
            var idx = firstNode.AddComponent<MeshFilter>();
            idx.mesh = unityMesh;

            var rend = firstNode.AddComponent<MeshRenderer>();
            rend.material = defaultMaterial;

            // The message reports scene.MeshCount, the number of meshes in the file, although only
            // Meshes[0] was converted above.
            details.meshTask.message = string.Format("load meshes {0}", scene.MeshCount);
            details.meshTask.isDone = true;
        }
        /// <summary>
        /// Status record for one loading stage; the implicit bool conversion returns isDone.
        /// </summary>
        class TaskDetail
        {
            public static implicit operator bool(TaskDetail detail)
            {
                return detail.isDone;
            }
            public float progress;
            public bool isDone;
            public bool hasError;
            public string message;
        }

        /// <summary>
        /// Groups one TaskDetail per stage. The constructor creates all six so none is null, and
        /// isDone is true only when every stage is done.
        /// </summary>
        private class DecompressDetails
        {
            public TaskDetail meshTask;
            public TaskDetail matTask;
            public TaskDetail texTask;
            public TaskDetail animTask;
            public TaskDetail lightTask;
            public TaskDetail cameraTask;

            public DecompressDetails()
            {
                meshTask = new TaskDetail();
                matTask = new TaskDetail();
                texTask = new TaskDetail();
                animTask = new TaskDetail();
                lightTask = new TaskDetail();
                cameraTask = new TaskDetail();
            }

            public bool isDone =>
            meshTask.isDone && matTask.isDone && texTask.isDone && animTask.isDone
            && lightTask.isDone && cameraTask.isDone;
        }
        /// <summary>
        /// Builds a Unity mesh from positions, triangles and normals using three worker tasks that
        /// report through a shared bool array: index 0 for vertices, 1 for triangles and 2 for
        /// normals. The loop copies those slots into locals and sleeps 100 ms until all three are
        /// set. The finished mesh is always optimized and takes the Assimp name, and the log lines
        /// compare the source counts with the result.
        /// </summary>
        [Obsolete]
        private static Mesh CreateMeshFrom(Assimp.Mesh asmp_mesh, Action onfinish)
        {
            int vertexCount = asmp_mesh.VertexCount;
            int norCount = asmp_mesh.Normals.Count;
            var data = new AssimpConverterMesh0.MeshDataProvider();
            bool isCollectVertexDone = false;
            bool isTriDone = false;
            bool isNorDone = false;
            bool[] isDonesFieldHit = new bool[] { false, false, false };
            CollectVertexs(asmp_mesh, data, isDonesFieldHit);
            CollectTriangles(asmp_mesh, data, isDonesFieldHit);
            CollectNormals(asmp_mesh, data, isDonesFieldHit);
            while (!(isCollectVertexDone && isTriDone && isNorDone))
            {
                isCollectVertexDone = isDonesFieldHit[0];
                isTriDone = isDonesFieldHit[1];
                isNorDone = isDonesFieldHit[2];
                Thread.Sleep(100);
            }
            var mesh = new Mesh();
            mesh.Clear();
            mesh.vertices = data.vertices;
            mesh.SetTriangles(data.triangles, 0, true);
            mesh.SetNormals(data.normals);
            mesh.Optimize();
            mesh.name = asmp_mesh.Name;
            Debug.Log($"Ori:VertexCount={vertexCount},NorCount={norCount},triCount={data.triangles.Length} ");
            Debug.Log($"Mesh:VertexCount={mesh.vertexCount},NorCount={mesh.normals.Length},triCount={data.triangles.Length} ");
            return mesh;
        }

        /// <summary>
        /// Copies normals on a worker thread and sets arr[2] only after the array is full, which
        /// ends the wait in CreateMeshFrom.
        /// </summary>
        private static void CollectNormals(Assimp.Mesh asmp_mesh, AssimpConverterMesh0.MeshDataProvider data, bool[] arr)
        {
            Task.Run(() =>
            {
                var cnt = asmp_mesh.Normals.Count;
                data.normals = new Vector3[cnt];
                for (int i = 0; i < cnt; i++)
                {
                    var nor = asmp_mesh.Normals[i];
                    data.normals[i] = new Vector3(nor.X, nor.Y, nor.Z);
                }
                Debug.Log($"Nor Copy Finished: {asmp_mesh.Normals.Count}");
                arr[2] = true;
            });
        }

        /// <summary>
        /// Uses the same quad split as collectTriangles in AssimpConverterMesh0: a quad a,b,c,d
        /// yields a,b,c and c,d,a, and faces of other sizes are dropped. resultArr[1] is set only
        /// after data.triangles is assigned.
        /// </summary>
        private static void CollectTriangles(Assimp.Mesh asmp_mesh, AssimpConverterMesh0.MeshDataProvider data, bool[] resultArr)
        {
            Task.Run(() =>
            {
                List<int> tris = new List<int>();
                int faceCount = asmp_mesh.FaceCount;
                for (int i = 0; i < faceCount; i++)
                {
                    var face = asmp_mesh.Faces[i];
                    var idxes = face.Indices;
                    int faceIdxCount = face.IndexCount;
                    if (faceIdxCount == 4)
                    {
                        tris.AddRange(new int[] { idxes[0], idxes[1], idxes[2], idxes[2], idxes[3], idxes[0] });
                    }
                    else if (faceIdxCount == 3)
                    {
                        tris.AddRange(new int[] { idxes[0], idxes[1], idxes[2] });
                    }
                }
                data.triangles = tris.ToArray();
                Debug.Log($"Triangles Copy Finished {asmp_mesh.Faces.Count}");
                resultArr[1] = true;
            });
        }
        /// <summary>
        /// Copies positions on a worker thread and sets arr[0] when done.
        /// </summary>
        private static void CollectVertexs(Assimp.Mesh asmp_mesh, AssimpConverterMesh0.MeshDataProvider data, bool[] arr)
        {
            Task.Run(() =>
            {
                int vertexCount = asmp_mesh.VertexCount;
                data.vertices = new Vector3[vertexCount];
                for (int i = 0; i < vertexCount; i++)
                {
                    var vertex = asmp_mesh.Vertices[i];
                    data.vertices[i] = new UnityEngine.Vector3(vertex.X, vertex.Y, vertex.Z);
                }
                Debug.Log($"Triangles Copy Finished{asmp_mesh.Vertices.Count}");
                arr[0] = true;
            });
        }
        /// <summary>
        /// Keeps its data in locals captured by three task lambdas instead of a MeshDataProvider.
        /// The vertex and normal arrays are allocated on the calling thread, sized from VertexCount
        /// and the normal count. Each task fills one array and raises its own flag, v1, v2 or v3.
        /// </summary>
        private static Mesh CreateMesh(Assimp.Mesh asmp_mesh)
        {
            int vertexCount = asmp_mesh.VertexCount;
            int norCount = asmp_mesh.Normals.Count;
            UnityEngine.Vector3[] normals = new UnityEngine.Vector3[norCount];
            UnityEngine.Vector3[] points = new UnityEngine.Vector3[vertexCount];
            int[] triangles = null;
            bool v1 = false, v2 = false, v3 = false;
            Task.Run(() =>
            {
                // 顶点
                for (int i = 0; i < vertexCount; i++)
                {
                    var vertex = asmp_mesh.Vertices[i];
                    points[i] = new UnityEngine.Vector3(vertex.X, vertex.Y, vertex.Z);
                }
                Debug.Log($"Triangles Copy Finished{asmp_mesh.Vertices.Count}");
                v1 = true;
            });
            //✨创建索引
            List<int> tris = new List<int>();
            // tris is created outside the task, but only the triangle task adds to it, and
            // triangles is assigned from it before v2 is set.
            int faceCount = asmp_mesh.FaceCount;
            Task.Run(() =>
            {
                for (int i = 0; i < faceCount; i++)
                {
                    var face = asmp_mesh.Faces[i];
                    var idxes = face.Indices;
                    int faceIdxCount = face.IndexCount;
                    if (faceIdxCount == 4)
                    {
                        tris.AddRange(new int[] { idxes[0], idxes[1], idxes[2], idxes[2], idxes[3], idxes[0] });
                    }
                    else if (faceIdxCount == 3)
                    {
                        tris.AddRange(new int[] { idxes[0], idxes[1], idxes[2] });
                    }
                }
                triangles = tris.ToArray();
                Debug.Log($"Triangles Copy Finished {asmp_mesh.Faces.Count}");
                v2 = true;
            });


            // 法线
            Task.Run(() =>
            {
                for (int i = 0; i < norCount; i++)
                {
                    var nde = asmp_mesh.Normals[i];
                    normals[i] = new UnityEngine.Vector3(nde.X, nde.Y, nde.Z);
                }
                Debug.Log($"Nor Copy Finished: {asmp_mesh.Normals.Count}");
                v3 = true;
            });

            //compose to mesh
            while (!(v1 && v2 && v3))
            {
                Thread.Sleep(100);
            }
            // Reached only after all three flags are set, so points, triangles and normals are
            // complete when they are assigned here.
            Mesh mesh = new Mesh();
            mesh.Clear();
            mesh.vertices = points;
            mesh.SetTriangles(triangles, 0, true);
            mesh.SetNormals(normals);
            mesh.Optimize();
            return mesh;
        }
    }
}
