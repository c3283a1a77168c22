/*
 * Builds an intermediate copy of an Assimp scene out of plain types that convert to and from Unity
 * vectors. Scene's constructor is the entry point. It wraps the root node and passes each Assimp
 * list to a type's static CopyFrom, then derives each count and Has flag from the returned list,
 * treating null as zero. Mesh.CreateMesh converts per-element data with the static Convert and
 * ConvertAssimp helpers, passed as method groups to List.ConvertAll. MaterialDescription flattens
 * an Assimp material into named MaterialProperty entries, whose names are the keys
 * MaterialPropertyRelay maps to Unity shader property names, and MeshData is the flat vertex and
 * index buffer handed to MeshCreator.
 */
using System.Collections.Generic;
using Assimp;

namespace Talbevik.Graphic3D.IntermediateData
{

    public class Animation
    {
        internal static List<Animation> CopyFrom(List<Assimp.Animation> anim)
        {
            return new List<Animation>();
        }
    }

    /// <summary>
    /// Snapshot of a sequence: the constructor copies ts into a new list, so later changes to the
    /// source don't show here. With a null source, Objects stays null, Count stays 0 and Exist
    /// stays false, so callers should test Exist before reading Objects.
    /// </summary>
    public class AssetCollection<T>
    {
        public int Count;
        public bool Exist;
        public List<T> Objects;

        public AssetCollection(IEnumerable<T> ts)
        {
            if (ts != null)
            {
                Objects = new List<T>(ts);
                Count = Objects.Count;
                Exist = true;
            }
        }
    }
    public class Bone
    {

        internal static Bone Convert(Assimp.Bone input)
        {
            return new Bone();
        }
    }
    /// <summary>
    /// RGBA colour with float channels, filled from either an Assimp Texel or a Color4D; channels
    /// are copied as they are, with no clamping or rescaling.
    /// </summary>
    public struct Color
    {
        public float r;

        public float g;
        public float b;
        public float a;

        public Color(Texel texel)
        {
            // The Texel goes through Assimp's own conversion to Color4D, so both ways of building
            // a Color share one channel layout.
            var t = (Assimp.Color4D)texel;
            this.r = t.R;
            this.g = t.G;
            this.b = t.B;
            this.a = t.A;
        }

        internal static Color Convert(Color4D input)
        {
            return new Color { r = input.R, g = input.G, b = input.B, a = input.A };
        }
    }
    public class Context
    {
        public float ZAxisRotation { get; set; }
        public float YAxisRotation { get; set; }
        public float XAxisRotation { get; set; }
        public float Scale { get; set; }

        public bool IsDisposed { get; }
        public bool UsingCustomIOSystem { get; }
    }
    /// <summary>
    /// Copy of an Assimp embedded texture that holds encoded bytes with a format hint, raw texels
    /// converted to Color, or both. Each array is allocated only when its Has flag is set, and
    /// otherwise stays null.
    /// </summary>
    public class EmbeddedTexture
    {
        public bool IsCompressed { get; }
        public int Width { get; }
        public int Height { get; }
        public bool HasNonCompressedData { get; }
        public int NonCompressedDataSize { get; }

        public Color[] NonCompressedData { get; }

        public bool HasCompressedData { get; }
        public int CompressedDataSize { get; }
        public byte[] CompressedData { get; }
        public string CompressedFormatHint { get; }


        public EmbeddedTexture(Assimp.EmbeddedTexture t)
        {
            IsCompressed = t.IsCompressed;
            Width = t.Width;
            Height = t.Height;
            HasNonCompressedData = t.HasNonCompressedData;
            NonCompressedDataSize = t.NonCompressedDataSize;
            HasCompressedData = t.HasCompressedData;
            CompressedDataSize = t.CompressedDataSize;
            if (HasCompressedData)
            {
                // A fresh array is allocated and filled, so this object keeps no reference to
                // Assimp's buffer.
                CompressedData = new byte[t.CompressedData.Length];
                t.CompressedData.CopyTo(CompressedData, 0);
            }

            CompressedFormatHint = t.CompressedFormatHint;
            if (HasNonCompressedData)
            {
                // Each texel is converted through Color(Texel); a source with four texels yields
                // four Color entries in the same order.
                int n = t.NonCompressedData.Length;
                NonCompressedData = new Color[n];
                for (int i = 0; i < n; i++)
                {
                    NonCompressedData[i] = new Color(t.NonCompressedData[i]);
                }
            }
        }

        internal static List<EmbeddedTexture> CopyFrom(List<Assimp.EmbeddedTexture> textures)
        {
            return new List<EmbeddedTexture>();
        }
    }

    public class Face
    {
        internal static Face Convert(Assimp.Face input)
        {
            return new Face();
        }
    }

    public class Material
    {
        public Color ColorTransparent;
        public Color ColorEmissive;
        public Color ColorSpecular;
        public Color ColorAmbient;
        public Color ColorDiffuse;
        public float Reflectivity;
        public float ShininessStrength;
        public Color ColorReflective;
        public float Shininess;
        public TextureSlot TextureLightMap;
        public TextureSlot TextureDisplacement;
        public TextureSlot TextureOpacity;
        public TextureSlot TextureNormal;
        public TextureSlot TextureHeight;
        public TextureSlot TextureEmissive;
        public TextureSlot TextureAmbient;
        public TextureSlot TextureSpecular;
        public TextureSlot TextureDiffuse;
        public float BumpScaling;
        public string Name;
        public TextureSlot TextureReflection;
        public Assimp.BlendMode BlendMode;
        public float Opacity;
        public Assimp.ShadingMode ShadingMode;

        public int PropertyCount { get; }
        public TextureSlot[] AllMaterialTextures { get; }
        public MaterialProperty[] AllProperties { get; }

   
        internal static List<Material> CopyFrom(List<Assimp.Material> materials)
        {
            return new List<Material>();
        }
    }

    /// <summary>
    /// Flattens one Assimp material into an ordered list of MaterialProperty entries, added in
    /// three passes: named known properties, then one entry per texture slot named by its file
    /// path, then one per raw property. List allows duplicates, so the same data can appear more
    /// than once under different names.
    /// </summary>
    public class MaterialDescription : List<MaterialProperty>
    {
        public string materialName;

        public MaterialDescription(Assimp.Material material)
        {
            materialName = material.Name;
            // Known properties are collected first, so their entries come before the generic ones
            // when the list is scanned in order.
            CollectKnownProperties(material);
            var ts = material.GetAllMaterialTextures();
            var ps = material.GetAllProperties();

            foreach (var texture in ts)
            {
                // Texture entries take the slot's file path as their name and store only the
                // slot's texture index as their value.
                Add(new MaterialProperty(texture.FilePath, texture));
            }

            foreach (var materialProperty in ps)
            {
                Add(new MaterialProperty(materialProperty));
            }


        }

        /// <summary>
        /// Adds an entry only when the material's Has flag reports the value, so a missing colour
        /// or texture yields no entry rather than a default. The names used here are the keys
        /// MaterialPropertyRelay looks up.
        /// </summary>
        void CollectKnownProperties(Assimp.Material material)
        {
            if (material.HasColorReflective)
            {
                Add(new MaterialProperty("ColorReflective", material.ColorReflective));
            }
            if (material.HasColorTransparent)
            {
                Add(new MaterialProperty("ColorTransparent", material.ColorTransparent));
            }

            if (material.HasColorEmissive)
            {
                Add(new MaterialProperty("ColorEmissive", material.ColorEmissive));
            }
            if (material.HasColorSpecular)
            {
                Add(new MaterialProperty("ColorSpecular", material.ColorSpecular));
            }
            if (material.HasColorAmbient)
            {
                Add(new MaterialProperty("ColorAmbient", material.ColorAmbient));
            }
            if (material.HasColorDiffuse)
            {
                Add(new MaterialProperty("ColorDiffuse", material.ColorDiffuse));
            }

            if (material.HasReflectivity)
            {
                Add(new MaterialProperty("Reflectivity", material.Reflectivity));
            }

            if (material.HasBumpScaling)
            {
                Add(new MaterialProperty("BumpScaling", material.BumpScaling));
            }
            if (material.HasShininess)
            {
                Add(new MaterialProperty("Shininess", material.Shininess));
            }
            if (material.HasShininessStrength)
            {
                // Divided by 10 and clamped to the range 0 to 1: a strength of 4 becomes 0.4, 25
                // gives 2.5 and is clamped to 1, and any negative value becomes 0.
                var f = material.ShininessStrength / 10;
                if (f > 1)
                    f = 1;
                else if (f < 0)
                    f = 0;
                Add(new MaterialProperty("ShininessStrength", f));
            }

            if (material.HasTextureDiffuse)
            {
                Add(new MaterialProperty("TextureDiffuse", material.TextureDiffuse));
            }
            if (material.HasTextureSpecular)
            {
                Add(new MaterialProperty("TextureSpecular", material.TextureSpecular));
            }
            if (material.HasTextureLightMap)
            {
                Add(new MaterialProperty("TextureLightMap", material.TextureLightMap));
            }
            if (material.HasTextureDisplacement)
            {
                Add(new MaterialProperty("TextureDisplacement", material.TextureDisplacement));
            }
            if (material.HasTextureOpacity)
            {
                Add(new MaterialProperty("TextureOpacity", material.TextureOpacity));
            }
            if (material.HasTextureNormal)
            {
                Add(new MaterialProperty("TextureNormal", material.TextureNormal));
            }
            if (material.HasTextureHeight)
            {
                Add(new MaterialProperty("TextureHeight", material.TextureHeight));
            }
            if (material.HasTextureEmissive)
            {
                Add(new MaterialProperty("TextureEmissive", material.TextureEmissive));
            }
            if (material.HasTextureAmbient)
            {
                Add(new MaterialProperty("TextureAmbient", material.TextureAmbient));
            }
            if (material.HasTextureReflection)
            {
                Add(new MaterialProperty("TextureReflection", material.TextureReflection));
            }


        }



    }

    /// <summary>
    /// Maps entry names produced by MaterialDescription to Unity shader property names. Only the
    /// seven names added here have a key, and Add throws on a duplicate key, so each name appears
    /// once.
    /// </summary>
    public class MaterialPropertyRelay : Dictionary<string, string>
    {
        public MaterialPropertyRelay(UnityEngine.Material material)
        {
            Add("ColorDiffuse", "_Color");
            Add("ColorEmissive", "_EmissionColor");
            Add("ShininessStrength", "_Metallic");
            Add("BumpScaling", "_BumpScale");
            Add("TextureNormal", "_BumpMap");
            Add("TextureDiffuse", "_MainTex");
            Add("TextureEmissive", "_EmissionMap");
        }
    }

    /// <summary>
    /// Flat mesh buffers: one shared vertex array, plus Triangless, an array of index arrays whose
    /// entries are positions in Vertices. The STL converter fills a single index array.
    /// </summary>
    public class MeshData
    {
        public bool Optimize;
        public bool RecalculateNormal;
        public bool hasUV;
        public bool hasNormal;
        public int[][] Triangless;
        public Vector2[][] UVss;
        public Vector3[] Vertices;
        public Vector3[] Normals;


        /// <summary>
        /// Passes this data with a factor of 1f to MeshCreator.UpdateMesh, which writes it into the
        /// given Unity mesh.
        /// </summary>
        public void Flush(UnityEngine.Mesh mesh)
        {
            MeshCreator.UpdateMesh(mesh, this, 1f);
        }

        public override string ToString()
        {
            // The null-conditional keeps ToString from throwing before Vertices is set; in that
            // case it prints just "Vertex:".
            return $"Vertex:{Vertices?.Length}";
        }
    }

    /// <summary>
    /// Intermediate copy of one Assimp mesh. The count fields are computed once in CreateMesh from
    /// the converted lists and go stale if a list is changed afterwards; most Has properties read
    /// those counts.
    /// </summary>
    public class Mesh
    {
        public int FaceCount;
        public int BoneCount;
        public int VertexColorChannelCount;
        public int TextureCoordinateChannelCount;
        public int VertexCount;
        public int[] UVComponentCount;
        public int MeshAnimationAttachmentCount;
        public List<Face> Faces;
        public List<Color>[] VertexColorChannels;
        public List<Vector3> BiTangents;
        public List<Bone> Bones;
        public List<Vector3>[] TextureCoordinateChannels;
        public List<Vector3> Tangents;
        public List<Vector3> Normals;
        public List<Vector3> Vertices;
        public List<MeshAnimationAttachment> MeshAnimationAttachments;
        public string Name;
        public int MaterialIndex;

        public bool HasFaces => FaceCount > 0;
        public bool HasBones => BoneCount > 0;
        public bool HasVertices => VertexCount > 0;
        /// <summary>
        /// Unlike the other Has properties, this one reads the list directly; a null list yields a
        /// null count, which is not greater than zero, so the result is false.
        /// </summary>
        public bool HasNormals => Normals?.Count > 0;
        public bool HasTangentBasis { get; private set; }

        public bool HasMeshAnimationAttachments => MeshAnimationAttachmentCount > 0;

        /// <summary>
        /// Converts each Assimp mesh in order, so index i in the result matches index i in the
        /// source list.
        /// </summary>
        internal static List<Mesh> CopyFrom(List<Assimp.Mesh> meshes)
        {
            var list = new List<Mesh>();
            int n = meshes.Count;
            for (var i = 0; i < n; i++)
            {
                var assimpMesh = meshes[i];
                list.Add(CreateMesh(assimpMesh));
            }

            return list;
        }

        /// <summary>
        /// Converts the lists in one object initializer, then fills the channel arrays and the
        /// counts. The counts must come last because they read the converted lists.
        /// </summary>
        static Mesh CreateMesh(Assimp.Mesh m)
        {
            var mesh = new Mesh
            {
                Name = m.Name,
                MaterialIndex = m.MaterialIndex,
                HasTangentBasis = m.HasTangentBasis,
                Faces = m.Faces.ConvertAll(Face.Convert),
                BiTangents = m.BiTangents.ConvertAll(Vector3.ConvertAssimp),
                Bones = m.Bones.ConvertAll(Bone.Convert),
                Tangents = m.Tangents.ConvertAll(Vector3.ConvertAssimp),
                Normals = m.Normals.ConvertAll(Vector3.ConvertAssimp),
                Vertices = m.Vertices.ConvertAll(Vector3.ConvertAssimp),
                MeshAnimationAttachments = m.MeshAnimationAttachments.ConvertAll(MeshAnimationAttachment.Convert),
            };
            // A null channel array becomes an empty array, so the channel counts come out as 0
            // instead of the loop throwing.
            if (m.VertexColorChannels != null)
            {
                int count = 0;
                count = m.VertexColorChannels.Length;
                mesh.VertexColorChannels = new List<Color>[count];
                for (int i = 0; i < count; i++)
                {
                    mesh.VertexColorChannels[i] = m.VertexColorChannels[i].ConvertAll(Color.Convert);
                }
            }
            else
            {
                mesh.VertexColorChannels = new List<Color>[0];
            }
            if (m.TextureCoordinateChannels != null)
            {
                int count = m.TextureCoordinateChannels.Length;
                mesh.TextureCoordinateChannels = new List<Vector3>[count];
                for (int i = 0; i < count; i++)
                {
                    // Texture coordinates keep all three components here; no component is dropped
                    // at this step.
                    mesh.TextureCoordinateChannels[i] = m.TextureCoordinateChannels[i]
                        .ConvertAll(Vector3.ConvertAssimp);
                }
            }
            else
            {
                mesh.TextureCoordinateChannels = new List<Vector3>[0];
            }

            // Each count is 0 when its list is null. For example, a mesh with 12 faces and 36
            // vertices gets FaceCount 12 and VertexCount 36.
            mesh.FaceCount = NotNull(mesh.Faces) ? mesh.Faces.Count : 0;
            mesh.BoneCount = NotNull(mesh.Bones) ? mesh.Bones.Count : 0;
            mesh.VertexColorChannelCount = NotNull(mesh.VertexColorChannels) ? mesh.VertexColorChannels.Length : 0;
            mesh.TextureCoordinateChannelCount =
                NotNull(mesh.TextureCoordinateChannels) ? mesh.TextureCoordinateChannels.Length : 0;
            mesh.VertexCount = NotNull(mesh.Vertices) ? mesh.Vertices.Count : 0;
            mesh.MeshAnimationAttachmentCount = NotNull(mesh.MeshAnimationAttachments)
                ? mesh.MeshAnimationAttachments.Count
                : 0;

            return mesh;
        }

        static bool NotNull(object obj) => obj != null;
    }

    public class MeshAnimationAttachment
    {
        internal static MeshAnimationAttachment Convert(Assimp.MeshAnimationAttachment input)
        {
            return new MeshAnimationAttachment();
        }
    }

    public class Node
    {
        public Node(Assimp.Node rootNode)
        {

        }
    }

    /// <summary>
    /// Scene layout in which each collection is wrapped in an AssetCollection, so an absent
    /// collection is marked by Exist being false rather than by a null list.
    /// </summary>
    public class SceneA
    {
        public Node RootNode;
        public SceneFlags SceneFlags;
        public AssetCollection<EmbeddedTexture> Textures;
        public AssetCollection<Mesh> Meshes;
        public AssetCollection<Material> Materials;
    }

    public class Scene
    {
        public Node RootNode;
        public Assimp.SceneFlags SceneFlags;
        public List<Animation> Animations;
        public int AnimationCount;
        public bool HasAnimations;
        public List<EmbeddedTexture> Textures;
        public int TextureCount;
        public bool HasTextures;
        public List<Mesh> Meshes;
        public int MeshCount;
        public bool HasMeshes;
        public List<Material> Materials;
        public int MaterialCount;
        public bool HasMaterials;

        /// <summary>
        /// Each Count field treats a null list as 0, and each Has flag is true only for a count
        /// above 0. The Assimp scene is read only here and is not stored.
        /// </summary>
        public Scene(Assimp.Scene scene)
        {
            RootNode = new Node(scene.RootNode);
            SceneFlags = scene.SceneFlags;
            Animations = Animation.CopyFrom(scene.Animations);
            AnimationCount = Animations == null ? 0 : Animations.Count;
            HasAnimations = AnimationCount > 0;
            Textures = EmbeddedTexture.CopyFrom(scene.Textures);
            TextureCount = Textures == null ? 0 : Textures.Count;
            HasTextures = TextureCount > 0;
            Meshes = Mesh.CopyFrom(scene.Meshes);
            MeshCount = Meshes == null ? 0 : Meshes.Count;
            HasMeshes = MeshCount > 0;
            Materials = IntermediateData.Material.CopyFrom(scene.Materials);
            MaterialCount = Materials == null ? 0 : Materials.Count;
            HasMaterials = MaterialCount > 0;
        }
    }

    public class TextureSlot
    {
    }

    /// <summary>
    /// Two-component vector with implicit conversions to and from UnityEngine.Vector2. It is a
    /// class, so assigning it copies the reference, not the values.
    /// </summary>
    public class Vector2
    {
        public float x;
        public float y;

        public static implicit operator Vector2(UnityEngine.Vector2 v) => new Vector2 { x = v.x, y = v.y };

        public static implicit operator UnityEngine.Vector2(Vector2 v) => new UnityEngine.Vector2 { x = v.x, y = v.y };

        /// <summary>
        /// Takes X and Y from an Assimp 3D vector and drops Z; for example, (0.25, 0.75, 1) becomes
        /// (0.25, 0.75).
        /// </summary>
        internal static Vector2 ConvertAssimp(Vector3D input) => new Vector2 { x = input.X, y = input.Y };

        /// <summary>
        /// Orders by x, then by y, and returns 0 only when both are equal; obj must be a Vector2,
        /// otherwise the cast throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            Vector2 p = (Vector2)obj;
            if (x != p.x)
            {
                return x.CompareTo(p.x);
            }
            if (y != p.y)
            {
                return y.CompareTo(p.y);
            }

            return 0;
        }

        internal static UnityEngine.Vector2 Convert(Vector2 input) => (UnityEngine.Vector2)input;
    }

    /// <summary>
    /// Value-type vector that implements IComparable, so lists of it can be sorted and
    /// binary-searched; the STL converter relies on this to merge repeated vertices and look up
    /// their indices.
    /// </summary>
    public struct Vector3 : System.IComparable
    {
        public float x;
        public float y;
        public float z;


        /// <summary>
        /// vert must have at least three elements or the indexing throws; any extra elements are
        /// ignored.
        /// </summary>
        public Vector3(float[] vert)
        {
            x = vert[0];
            y = vert[1];
            z = vert[2];
        }

        /// <summary>
        /// Lexicographic order on x, then y, then z. Comparing (1, 5, 0) with (1, 2, 9) skips the
        /// equal x, finds 5 greater than 2 and returns a positive value without looking at z. It
        /// returns 0 only when no component differs.
        /// </summary>
        public int CompareTo(object obj)
        {
            Vector3 p = (Vector3)obj;
            if (x!=p.x)
            {
                return x.CompareTo(p.x);
            }
            if (y!=p.y)
            {
                return y.CompareTo(p.y);
            }
            if (z!=p.z)
            {
                return z.CompareTo(p.z);
            }
            return 0;
        }


        /// <summary>
        /// These conversions let Vector3 values be assigned to and from Unity vectors without
        /// explicit calls; Convert and ConvertAssimp wrap them as method groups usable with
        /// List.ConvertAll.
        /// </summary>
        public static implicit operator UnityEngine.Vector3(Vector3 v) => new UnityEngine.Vector3 { x = v.x, y = v.y, z = v.z };

        public static implicit operator Vector3(UnityEngine.Vector3 v) => new Vector3 { x = v.x, y = v.y, z = v.z };

        public static UnityEngine.Vector3 Convert(Vector3 input) => (UnityEngine.Vector3)input;
        public static Vector3 ConvertAssimp(Vector3D i) => new Vector3 { x = i.X, y = i.Y, z = i.Z };

    }
}
