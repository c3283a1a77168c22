/*
 * Turns an Assimp mesh into intermediate MeshData. MeshDataProviderAssimpMesh.CreateFrom does the
 * work on a background thread and reports through a ProcessingOperationMeshDataProvider. While
 * running it updates message and progress; on success it calls onFinished with the provider, and
 * on failure it sets hasError. In both cases isDone is set last. MeshDataProvider.CreateFrom wraps
 * this in a blocking call that polls every 100 ms.
 */
using Assimp;
using Talbevik.Graphic3D.IntermediateData;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Talbevik.Graphic3D
{
    public class MeshDataProvider
    {
        public MeshData data;

        /// <summary>
        /// The base check always passes. MeshCreator.UpdateMesh throws MeshDataNotLegalException
        /// when a subclass returns false.
        /// </summary>
        public virtual bool checkMeshDataCanbeuse()
        {
            return true;
        }

        public override string ToString()
        {
            if (data == null) return "Null";
            else return data.ToString();
        }

        internal static MeshDataProvider CreateFrom(Assimp.Mesh mesh)
        {
            var relay = new BinarySTLImportTool.ProcessingOperationMeshDataProvider();
            MeshDataProvider provider = null;
            relay.onFinished = e => provider = e;

            MeshDataProviderAssimpMesh.CreateFrom(mesh, relay);
            while (!relay.isDone)
            {
                Thread.Sleep(100);
            }

            // This is null when the worker failed, because onFinished fires only on success.
            return provider;
        }
    }

    public class MeshDataNotLegalException : Exception
    {
        public MeshDataNotLegalException() : base("Mesh Data 检测失败无法正常更新数据")
        { return; }
    }

    public class MeshDataProviderAssimpMesh : MeshDataProvider
    {
        private MeshDataProviderAssimpMesh()
        {
        }

        public static void CreateFrom(Assimp.Mesh mesh, BinarySTLImportTool.ProcessingOperationMeshDataProvider ao)
        {
            // This is checked before the thread starts, so a mesh without vertices throws straight
            // to the caller instead of being reported through the operation.
            if (!mesh.HasVertices) throw new Exception("Vertex not found cannot create a mesh.");

            new Thread(new ThreadStart(() =>
            {

                try
                {
                    MeshDataProviderAssimpMesh provider = new MeshDataProviderAssimpMesh();
                    MeshData md = provider.data = new MeshData();
                    ao.message = "begin";

                    if (mesh.HasNormals)
                    {
                        md.Normals = Collect(mesh.Normals);
                    }

                    // Normals are kept only when the list is non-empty; otherwise Unity is asked
                    // to recalculate them.
                    md.hasNormal = (md.Normals?.Length ?? 0) != 0;
                    md.RecalculateNormal = !md.hasNormal;
                    md.Optimize = true;

                    ao.message = "step1 finished";

                    if (mesh.TextureCoordinateChannels != null)
                    {
                        var c = mesh.TextureCoordinateChannels;
                        var l = c.Length;
                        var vectors = new List<Vector2[]>();
                        for (int i = 0; i < l; i++)
                        {
                            var uvs = c[i];
                            // Null channels are dropped, so the UV set indices in the result are
                            // packed together and need not match the Assimp channel numbers.
                            if (uvs != null)
                            {
                                vectors.Add(uvs.ConvertAll(Vector2.ConvertAssimp).ToArray());
                            }
                        }
                        md.UVss = vectors.ToArray();
                    }
                    else
                    {
                        md.UVss = new Vector2[0][];
                    }

                    ao.message = "uv clone finished";

                    md.Vertices = mesh.Vertices.ConvertAll(Vector3.ConvertAssimp).ToArray();

                    var faces = mesh.Faces;
                    var faceCount = faces.Count;
                    var tris = new List<int>();

                    ao.message = "vertex converting...";
                    for (int i = 0; i < faceCount; i++)
                    {
                        var indexs = faces[i].Indices;
                        var indexCount = indexs.Count;

                        // Each face is fan-triangulated from its first index. A face with indices
                        // a, b, c, d yields (a, b, c) and (a, c, d), and a face with fewer than
                        // three indices adds no triangles.
                        var PipeIndex = indexs[0];
                        for (int j = 1; j < indexCount - 1; j++)
                        {
                            try
                            {
                                tris.AddRange(new int[] { PipeIndex, indexs[j], indexs[j + 1] });
                            }
                            catch (IndexOutOfRangeException)
                            {
                                throw new Exception(string.Format("INDEX:{0} out of vertex range", j));
                            }
                        }
                        // Progress runs from 0.1 toward 0.95 across the faces. For example, face
                        // 50 of 100 gives 0.1 + 0.85 * 50 / 100 = 0.525. It is then set to 1 once
                        // all faces are done.
                        ao.progress = 0.1f + 0.85f * i / faceCount;
                    }

                    md.hasUV = md.UVss != null;
                    // All faces go into a single submesh.
                    md.Triangless = new int[][] { tris.ToArray() };
                    md.hasNormal = md.Normals != null;
                    ao.progress = 1f;

                    ao.message = "success 0";
                    ao?.onFinished?.Invoke(provider);
                    ao.isDone = true;
                }
                catch (Exception e)
                {
                    ao.message = "fail " + e.Message;
                    ao.hasError = true;
                    ao.isDone = true;
                }

            }))
            { IsBackground = true }.Start();
        }




        /// <summary>
        /// only value
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        private static Vector3[] Collect(List<Vector3D> arr)
        {
            return arr.ConvertAll(Vector3.ConvertAssimp).ToArray();
        }
    }
}
