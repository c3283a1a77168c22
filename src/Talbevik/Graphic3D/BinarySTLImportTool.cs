/*
 * Reads a binary STL file on a worker thread and fills a given Unity Mesh. The returned
 * ThreadStart opens the file and converts the parsed STL into mesh data through a second
 * asynchronous step, which it polls every 20 ms. It then writes the data into the Mesh, names the
 * mesh from the header, and raises onFinished before setting isDone.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Talbevik.Graphic3D;
using UnityEngine;

namespace Talbevik.Graphic3D
{
    public class BinarySTLImportTool
    {
        private string TargetFile { get; }
        private ProcessingOperationGameobject AO { get; }

        public BinarySTLImportTool(ProcessingOperationGameobject pog, string fileName)
        {
            this.TargetFile = fileName;
            this.AO = pog;
        }

        public void begin()
        {
        }

        private static void wait()
        {
            Thread.Sleep(20);
        }


        public static ThreadStart ImportMeshFromSTL(ProcessingOperationMesh ao , string fileName)
        {
            return () =>
            {
                STL stl = null;
                try
                {
                    using (FileStream fs = File.OpenRead(fileName))
                    {
                        stl = STL.CreateFromBinary(fs);
                    }
                }
                catch (Exception)
                {
                    ao.hasError = true;
                    ao.isDone = true;
                    return;
                }

                MeshDataProvider provider = null;

                ProcessingOperationMeshDataProvider relay = new ProcessingOperationMeshDataProvider();
                relay.onFinished = p => provider = p;
                STLDataConverter.ConvertToMeshDataAsync(stl, relay);

                // provider is set only by relay.onFinished, so the UpdateMesh call below depends
                // on the conversion having succeeded.
                while (!relay.isDone)
                {
                    relay.SYNC2(ao);
                    BinarySTLImportTool.wait();
                }

                MeshCreator creator = new MeshCreator(ao.Mesh);
                creator.UpdateMesh(provider);
                var mesh = creator.GetMesh();

                // The header bytes are decoded, trimmed, and spaces become underscores. An empty
                // result gets a name such as mesh_1234, built from a random number below 65535.
                string name = stl.header.ToString().Trim();
                name = name.Replace(' ', '_');
                name = string.IsNullOrEmpty(name) ? string.Format("mesh_{0}", new System.Random().Next() % 65535) : name;
                mesh.name = name;

                ao.onFinished?.Invoke(mesh);
                ao.isDone = true;
            };
        }

        public class ProcessingOperationMeshDataProvider : ProcessingOperation<MeshDataProvider>
        {
            /// <summary> PROVIDER TASK,
            /// sync data from aor to relay than provider
            /// </summary>
            /// <param name="aO"></param>
            internal void SYNC2(ProcessingOperation aO)
            {
                this.message = aO.message;
                this.progress = aO.progress;
                this.hasError = aO.hasError;
            }
        }

    }
}
