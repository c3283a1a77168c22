/*
 * Turns parsed STL triangles into a MeshData with shared, deduplicated vertices, working on a
 * background thread. The three corners of every triangle are gathered, duplicates are removed and
 * the rest are sorted with Vector3's comparison. Each corner is then found by binary search to get
 * its index. Progress, messages and completion go through the ProcessingOperationMeshDataProvider
 * the caller passes in and polls.
 */
using Talbevik.Graphic3D.IntermediateData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talbevik.Graphic3D
{
    public static class STLDataConverter
    {
        /// <summary>
        /// 二进制STL文件转网格数据
        /// </summary>
        /// <param name="stl">STL数据</param>
        /// <param name="aO">处理器</param>
        public static void ConvertToMeshDataAsync(this STL stl,BinarySTLImportTool.ProcessingOperationMeshDataProvider aO)
        {
            // A background thread keeps the caller from blocking, and IsBackground lets the
            // process exit without waiting for it.
            var t = new System.Threading.Thread(() =>
            {
                List<Vector3> ver_collection = new List<Vector3>();

                var stl_triangles = stl.triangles;
                int stl_tri_count = stl_triangles.Length;
                var tri_tmp = new STL_Triangle_Tmp[stl_tri_count];

                for (int i = 0; i < stl_tri_count; i++)
                {
                    tri_tmp[i] = new STL_Triangle_Tmp(stl_triangles[i]);
                    // Progress runs in three phases of 0.3 each: 0 to 0.3 here, 0.3 to 0.6 while
                    // collecting corners and 0.6 to 0.9 while indexing, then it is set to 1.
                    aO.progress = 0.3f*i/stl_tri_count;
                }

                int[] triangles = new int[stl_tri_count*3];

                for (int i = 0; i < stl_tri_count; i++)
                {
                    var tri = tri_tmp[i];
                    ver_collection.Add(tri.Vertex1);
                    ver_collection.Add(tri.Vertex2);
                    ver_collection.Add(tri.Vertex3);
                    aO.progress = 0.3f * i/ stl_tri_count+0.3f;
                }

                aO.message = string.Format("COL done, {0}", ver_collection.Count);
                try
                {
                    // Sorting after Distinct is what makes BinarySearch valid below. For two
                    // triangles sharing an edge, 6 corners reduce to 4 vertices with indices 0 to
                    // 3.
                    ver_collection = ver_collection.Distinct().ToList();
                    ver_collection.Sort();
                }
                catch (Exception e)
                {
                    aO.hasError = true;
                    aO.message = e.Message;
                    throw e;
                }

                aO.message = string.Format("Distinct done, {0}", ver_collection.Count);

                Func<Vector3, int> getIndex = (v) =>
                {
                    // Every corner was put into the list before deduplication, so the search finds
                    // a match rather than a negative index.
                    return ver_collection.BinarySearch(v);
                };

                for (int i = 0; i < tri_tmp.Length; i++)
                {
                    var tri = tri_tmp[i];
                    triangles[3*i] = getIndex(tri.Vertex1);
                    triangles[3*i+1] = getIndex(tri.Vertex2);
                    triangles[3*i+2] = getIndex(tri.Vertex3);
                    aO.progress = 0.3f*i/stl_tri_count+0.6f;
                    aO.message = string.Format("vertex collecting ");
                }
                aO.progress = 1f;

                aO.message = "success 0 ";


                var meshDataProvider = new MeshDataProvider();

                var meshData = meshDataProvider.data = new MeshData();
                meshData.hasNormal = false;
                meshData.hasUV = false;
                meshData.Optimize = true;
                meshData.RecalculateNormal = true;
                // A single submesh holds all indices; no normals are supplied, so
                // RecalculateNormal is set.
                meshData.Triangless = new int[][] {triangles};
                meshData.Vertices = ver_collection.ToArray();

                aO?.onFinished?.Invoke(meshDataProvider);
                // isDone is set after onFinished, so a caller polling isDone sees the provider
                // already delivered.
                aO.isDone = true;
            })
            {
                IsBackground = true
            };
            t.Start();
        }

        /// <summary>
        /// 二进制STL文件转网格数据
        /// </summary>
        /// <param name="stl"></param>
        /// <returns></returns>
        public static MeshDataProvider ConvertToMeshData(this STL stl)
        {
            return null;
        }


    }
}
