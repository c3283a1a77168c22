/*
 * Wraps the import of one Assimp mesh in a ThreadStart that the caller runs on a thread of its
 * choice. The delegate builds mesh data through MeshDataProviderAssimpMesh.CreateFrom and polls a
 * temporary operation every 20 ms, calling SYNC2 into po until it is done. It then writes the
 * result into po.Mesh, names the mesh and signals completion on po.
 */
using System;
using System.Threading;
using Assimp;
using Talbevik.Graphic3D.IntermediateData;
using UnityEngine;

namespace Talbevik.Graphic3D.Tools
{
    public class AssimpMeshImportTool
    {
        public static ThreadStart ImportMeshFromAssimpMesh(ProcessingOperationMesh po, Assimp.Mesh ori)
        {
            return new ThreadStart(() =>
            {
                MeshDataProvider meshDataProvider = new MeshDataProvider();

                var tmpPo = new BinarySTLImportTool.ProcessingOperationMeshDataProvider
                {
                    onFinished = (o) => meshDataProvider = o
                };

                MeshDataProviderAssimpMesh.CreateFrom(ori, tmpPo);

                while (!tmpPo.isDone)
                {
                    tmpPo.SYNC2(po);
                    Thread.Sleep(20);
                }

                MeshCreator meshCreator = new MeshCreator(po.Mesh);
                meshCreator.UpdateMesh(meshDataProvider);
                var mesh = meshCreator.GetMesh();
                // The name is trimmed and its spaces become underscores; an empty result gets
                // mesh_ plus a random number from 0 to 65534, such as mesh_1234.
                var name = ori.Name.Trim();
                name = name.Replace(' ', '_');
                if (string.IsNullOrEmpty(name))
                {
                    name = $"mesh_{new System.Random().Next() % 65535}";
                }

                mesh.name = name;


                po.onFinished?.Invoke(mesh);
                po.isDone = true;
            });
        }
    }
}
