/*
 * Converts the first mesh of an Assimp scene into a UnityEngine.Mesh. Process hands that mesh to
 * process, which starts four background tasks. Each task copies one stream (normals, triangle
 * indices, positions or the first UV channel) into its own field of a shared MeshDataProvider. The
 * calling thread blocks and polls the CollectResult flags every 100 ms, then builds the Unity mesh
 * from the collected arrays and stores it in Object, so Object holds the result only after Process
 * returns.
 */
using System.Collections.Generic;
using Assimp;
using Vertex = Assimp.Vector3D;
using Texel = Assimp.Vector3D;
using UnityEngine;

namespace Obsolute
{
    public class AssimpConverterMesh0 : AssimpConverter<UnityEngine.Mesh>
    {
        /// <summary>
        /// Shared by every instance; when true, process calls Mesh.Optimize on the finished mesh.
        /// </summary>
        public static bool Optimize = false;
        /// <summary>
        /// Vertex count at which process switches to 32-bit indices; it is also the exclusive upper
        /// bound for the random fallback name.
        /// </summary>
        public const int MeshVertCountEdge = 65535;
        public override void Process(Scene scene)
        {
            // Only Meshes[0] is converted; other meshes in the scene are not read here.
            var asmp_mesh = scene.Meshes[0];
            process(asmp_mesh);
        }

        #region decompress part

        // async process,
        //separate mesh decompress to four step
        private void process(Assimp.Mesh asmp_mesh)
        {
            List<Vertex> asmp_normal = asmp_mesh.Normals;//Normal per-vertex      unity:normals     three:attributes.normal
            List<Assimp.Face> asmp_faces = asmp_mesh.Faces;//indices index            unity:triangles   three:faces
            List<Vertex> asmp_vertices = asmp_mesh.Vertices;// used for indexing     unity:vertices    three:attributes.position
            List<Texel> asmp_textureUV = asmp_mesh.TextureCoordinateChannels[0];//   unity:UV0         three:attributes.uv
            var meshData = new MeshDataProvider();//多维数据
            // collect
            var nortask = collectNormals(asmp_normal, meshData);
            var tritask = collectTriangles(asmp_faces, meshData);
            var pointtask = collectVertices(asmp_vertices, meshData);
            var uvtask = collectUV(asmp_textureUV, meshData);


            // Each CollectResult converts to bool through its isDone flag, and each collector sets
            // isDone only after its field is fully written, so the loop exits once all four arrays
            // are ready; the calling thread sleeps here until then.
            while (!(nortask && tritask && pointtask && uvtask))
            {
                //try wait for finish;
                System.Threading.Thread.Sleep(100);
            }

            //compose mesh
            UnityEngine.Mesh targetMesh = new UnityEngine.Mesh();
            // Any count below 65535 keeps Unity's default 16-bit index format; a mesh of 70000
            // vertices goes to the else branch instead.
            if (MeshVertCountEdge > meshData.vertices.Length)
            {

                targetMesh.Clear();
                targetMesh.vertices = meshData.vertices;
                // With calculateBounds set to true, SetTriangles also recomputes the bounds for
                // submesh 0.
                targetMesh.SetTriangles(meshData.triangles, 0, true);

            }
            else
            {
                // 65535 or more vertices need 32-bit indices.
                targetMesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
                targetMesh.vertices = meshData.vertices;
                targetMesh.SetTriangles(meshData.triangles, 0, true);
            }
            targetMesh.SetNormals(meshData.normals);
            targetMesh.SetUVs(0, meshData.uv0.uv);

            if (Optimize)
            {
                targetMesh.Optimize();
            }
            if (string.IsNullOrEmpty(asmp_mesh.Name))
            {
                // An unnamed mesh gets a random name such as mesh_1234, drawn from 0 to 65534
                // because the integer Random.Range excludes its maximum.
                targetMesh.name = string.Format("mesh_{0}", Random.Range(0, MeshVertCountEdge));
            }
            else
            {
                targetMesh.name = asmp_mesh.Name;
            }

            Object=targetMesh;
        }

        /// <summary>
        /// Copies the UV channel on a worker thread, keeping only X and Y of each 3D texture
        /// coordinate, and returns at once with a CollectResult that the task marks done.
        /// </summary>
        CollectResult collectUV(List<Texel> oriUVs, MeshDataProvider collected)
        {
            CollectResult tsk = new();
            System.Threading.Tasks.Task.Run(() =>
                    {
                        int uvcount = oriUVs.Count;
                        collected.uv0 = new IMUV();
                        collected.uv0.uv = new UnityEngine.Vector2[uvcount];
                        for (int i = 0; i < uvcount; i++)
                        {
                            collected.uv0.uv[i] = AssimpUtilHelper.toVector2(oriUVs[i]);
                        }
                        tsk.isDone = true;
                    });
            return tsk;
        }

        /// <summary>
        /// Same pattern as collectUV, applied to vertex positions and written into
        /// collected.vertices.
        /// </summary>
        CollectResult collectVertices(List<Vertex> oriVertices, MeshDataProvider collected)
        {
            CollectResult tsk = new();
            System.Threading.Tasks.Task.Run(() =>
                    {
                        int vertCount = oriVertices.Count;
                        collected.vertices = new UnityEngine.Vector3[vertCount];
                        for (int i = 0; i < vertCount; i++)
                        {
                            collected.vertices[i] = AssimpUtilHelper.toVector3(oriVertices[i]);
                        }
                        tsk.isDone = true;
                    });
            return tsk;
        }
        /// <summary>
        /// Builds a flat index list on a worker thread. A triangle passes through unchanged, and a
        /// quad a,b,c,d becomes the two triangles a,b,c and c,d,a. Faces with any other index count
        /// are skipped, so the result length is always a multiple of three.
        /// </summary>
        CollectResult collectTriangles(List<Assimp.Face> oriFace, MeshDataProvider collected)
        {
            CollectResult tsk = new();
            System.Threading.Tasks.Task.Run(() =>
                    {
                        List<int> tris = new List<int>();
                        int faceCount = oriFace.Count;
                        for (int faceIdx = 0; faceIdx < faceCount; faceIdx++)
                        {
                            var face = oriFace[faceIdx];
                            var idxes = face.Indices;
                            int faceIdxCount = face.IndexCount;
                            switch (faceIdxCount)
                            {
                                case 3:
                                    tris.AddRange(new int[] { idxes[0], idxes[1], idxes[2] });
                                    break;
                                case 4:
                                    tris.AddRange(new int[] { idxes[0], idxes[1], idxes[2], idxes[2], idxes[3], idxes[0] });
                                    break;
                                default:
                                    break;
                            }
                        }
                        collected.triangles = tris.ToArray();
                        tsk.isDone = true;
                    });
            return tsk;
        }
        /// <summary>
        /// Same pattern for normals; the array length follows the Assimp normal count, and process
        /// passes the array to SetNormals unchanged.
        /// </summary>
        CollectResult collectNormals(List<Vertex> oriNormals, MeshDataProvider collected)
        {
            CollectResult tsk = new();
            System.Threading.Tasks.Task.Run(() =>
                    {
                        int norCount = oriNormals.Count;
                        collected.normals= new UnityEngine.Vector3[norCount];
                        for (int i = 0; i < norCount; i++)
                        {
                            collected.normals[i] = AssimpUtilHelper.toVector3(oriNormals[i]);
                        }
                        tsk.isDone = true;
                    });
            return tsk;
        }
            #endregion

        /// <summary>
        /// Completion handle shared between a collector task and the waiting thread; the implicit
        /// bool conversion returns isDone so the handles can be combined with &amp;&amp;.
        /// </summary>
        public class CollectResult
        {
            public static implicit operator bool(CollectResult detail)
            {
                return detail.isDone;
            }
            public float progress;
            public bool isDone;
            public bool hasError;
            public string message;
        }

        /// <summary>
        /// vertex decompress and index create
        /// </summary>
        public class MeshDataProvider
        {
            /// <summary>
            /// Each array is written by exactly one collector task, so the four tasks never write
            /// the same field.
            /// </summary>
            public UnityEngine.Vector3[] normals;
            public UnityEngine.Vector3[] vertices;
            public int[] triangles;
            public IMUV uv0;
        }

        /// <summary>
        /// Holds one UV set; process reads only uv when it calls SetUVs(0, ...).
        /// </summary>
        public struct IMUV
        {
            public int channel;
            public UnityEngine.Vector2[] uv;
        }
    }
}
