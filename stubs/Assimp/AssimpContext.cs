// Stand-in for AssimpNet's AssimpContext, the model importer. No registry here serves Assimp, so this
// reads one plain format only: Wavefront OBJ (v, vt, vn, f, o, g, usemtl, and from a file's .mtl the
// colours Kd/Ka/Ks/Ke, Ns and map_Kd). Any other format fails with an AssimpException saying so.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Assimp
{
    public class AssimpException : Exception
    {
        public AssimpException(string message) : base(message)
        {
        }
    }

    public class AssimpContext
    {
        private const string OnlyObj = "this importer reads Wavefront OBJ only";

        public Scene ImportFile(string file)
        {
            if (!string.Equals(Path.GetExtension(file), ".obj", StringComparison.OrdinalIgnoreCase))
                throw new AssimpException("Cannot import " + Path.GetFileName(file) + ": " + OnlyObj);
            using (var reader = new StreamReader(file))
            {
                return ReadObj(reader, Path.GetDirectoryName(Path.GetFullPath(file)), Path.GetFileNameWithoutExtension(file));
            }
        }

        public Scene ImportFileFromStream(Stream stream)
        {
            return ReadObj(new StreamReader(stream), null, "");
        }

        private static Scene ReadObj(TextReader reader, string folder, string name)
        {
            var scene = new Scene();
            scene.RootNode.Name = name;
            var positions = new List<Vector3D>();
            var uvs = new List<Vector3D>();
            var normals = new List<Vector3D>();
            var materialIndex = new Dictionary<string, int>();
            var mtl = new Dictionary<string, Material>();
            Mesh mesh = null;
            string objectName = "";
            int currentMaterial = -1;
            string line;
            int lineNo = 0;
            while ((line = reader.ReadLine()) != null)
            {
                lineNo++;
                var hash = line.IndexOf('#');
                if (hash >= 0) line = line.Substring(0, hash);
                var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                switch (parts[0])
                {
                    case "v": positions.Add(Vec(parts, lineNo)); break;
                    case "vt": uvs.Add(Vec(parts, lineNo)); break;
                    case "vn": normals.Add(Vec(parts, lineNo)); break;
                    case "o":
                    case "g":
                        objectName = string.Join(" ", parts.Skip(1));
                        mesh = null;
                        break;
                    case "usemtl":
                        var mname = parts.Length > 1 ? parts[1] : "";
                        if (!materialIndex.TryGetValue(mname, out currentMaterial))
                        {
                            var mat = mtl.TryGetValue(mname, out var read) ? read : new Material { Name = mname };
                            currentMaterial = materialIndex[mname] = scene.Materials.Count;
                            scene.Materials.Add(mat);
                        }
                        mesh = null;
                        break;
                    case "mtllib":
                        if (folder != null && parts.Length > 1)
                            ReadMtl(Path.Combine(folder, string.Join(" ", parts.Skip(1))), mtl);
                        break;
                    case "f":
                        if (mesh == null)
                        {
                            if (currentMaterial < 0)
                            {
                                currentMaterial = materialIndex["DefaultMaterial"] = scene.Materials.Count;
                                scene.Materials.Add(new Material { Name = "DefaultMaterial" });
                            }
                            mesh = new Mesh { Name = objectName, MaterialIndex = currentMaterial };
                            // This stub only adds the mesh to scene.Meshes and links no node to
                            // it. Assimp's OBJ importer puts each object on a child node of the
                            // root, and that node lists the object's mesh indices.
                            scene.Meshes.Add(mesh);
                        }
                        AddFace(mesh, parts, positions, uvs, normals, lineNo);
                        break;
                    case "vp":
                    // Line and point elements are dropped here. Assimp's OBJ importer reads them
                    // as line and point primitives.
                    case "l":
                    case "p":
                    case "s":
                        break;
                    default:
                        // An unknown keyword fails the whole import in this stub. Assimp's OBJ
                        // parser skips lines it does not recognise.
                        throw new AssimpException("Line " + lineNo + " is not Wavefront OBJ ('" + parts[0] + "'): " + OnlyObj);
                }
            }
            if (positions.Count == 0)
                throw new AssimpException("No OBJ vertices found: " + OnlyObj);
            return scene;
        }

        /// <summary>Each corner of a face becomes a vertex of its own, as Assimp's OBJ importer does.</summary>
        private static void AddFace(Mesh mesh, string[] parts, List<Vector3D> positions, List<Vector3D> uvs, List<Vector3D> normals, int lineNo)
        {
            var face = new Face();
            for (int i = 1; i < parts.Length; i++)
            {
                var refs = parts[i].Split('/');
                mesh.Vertices.Add(positions[Index(refs[0], positions.Count, lineNo)]);
                if (refs.Length > 1 && refs[1].Length > 0)
                    mesh.TextureCoordinateChannels[0].Add(uvs[Index(refs[1], uvs.Count, lineNo)]);
                if (refs.Length > 2 && refs[2].Length > 0)
                    mesh.Normals.Add(normals[Index(refs[2], normals.Count, lineNo)]);
                face.Indices.Add(mesh.Vertices.Count - 1);
            }
            if (face.IndexCount < 3)
                throw new AssimpException("Line " + lineNo + ": a face needs at least three corners");
            mesh.Faces.Add(face);
        }

        // OBJ indices start at 1; a negative one counts back from the last element read.
        private static int Index(string s, int count, int lineNo)
        {
            var i = int.Parse(s, CultureInfo.InvariantCulture);
            var index = i > 0 ? i - 1 : count + i;
            if (i == 0 || index < 0 || index >= count)
                throw new AssimpException("Line " + lineNo + ": index " + s + " is out of range");
            return index;
        }

        private static Vector3D Vec(string[] parts, int lineNo)
        {
            try
            {
                float F(int i) => parts.Length > i ? float.Parse(parts[i], CultureInfo.InvariantCulture) : 0f;
                return new Vector3D(F(1), F(2), F(3));
            }
            catch (FormatException)
            {
                throw new AssimpException("Line " + lineNo + ": not a number");
            }
        }

        private static void ReadMtl(string path, Dictionary<string, Material> mtl)
        {
            if (!File.Exists(path)) return;
            Material current = null;
            foreach (var raw in File.ReadAllLines(path))
            {
                var parts = raw.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2) continue;
                if (parts[0] == "newmtl")
                {
                    current = mtl[parts[1]] = new Material { Name = parts[1] };
                    continue;
                }
                if (current == null) continue;
                float F(int i) => parts.Length > i ? float.Parse(parts[i], CultureInfo.InvariantCulture) : 0f;
                switch (parts[0])
                {
                    case "Kd": current.Set("ColorDiffuse", new Color4D(F(1), F(2), F(3), 1f)); break;
                    case "Ka": current.Set("ColorAmbient", new Color4D(F(1), F(2), F(3), 1f)); break;
                    case "Ks": current.Set("ColorSpecular", new Color4D(F(1), F(2), F(3), 1f)); break;
                    case "Ke": current.Set("ColorEmissive", new Color4D(F(1), F(2), F(3), 1f)); break;
                    case "Ns": current.Set("Shininess", F(1)); break;
                    case "map_Kd":
                        current.Set("TextureDiffuse", new TextureSlot { FilePath = parts[parts.Length - 1], TextureType = TextureType.Diffuse });
                        break;
                }
            }
        }
    }
}
