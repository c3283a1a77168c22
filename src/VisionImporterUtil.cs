/*
 * Converts parts of an Assimp scene into Unity objects: embedded textures, materials, meshes and
 * the GameObjects that render them. Each builder takes an index i and writes slot i of a
 * caller-owned array, so the caller loops over the scene and must size the arrays to match. The
 * object builders read the materials and meshes those arrays hold, and ChangeObjectLayerToScene
 * moves a finished hierarchy to layer 0.
 */
using Assimp;
using Talbevik.Graphic3D;
using Talbevik.Graphic3D.IntermediateData;
using TalbevikCor.Unity.Common;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Material = UnityEngine.Material;
using Mesh = UnityEngine.Mesh;
using Scene = Assimp.Scene;
using EmbeddedTexture = Assimp.EmbeddedTexture;
using Color = UnityEngine.Color;

public static class VisionImporterUtil
{
    public static void CreateTexture(List<EmbeddedTexture> texs, Texture2D[] textures, int i)
    {
        EmbeddedTexture et = texs[i];
        Texture2D tex = new Texture2D(et.Width, et.Height);
        if (et.HasCompressedData)
        {
            // Compressed data is decoded as TGA into a new texture that replaces the one allocated
            // above.
            tex = FileTGA.LoadTGA(new MemoryStream(et.CompressedData));
        }
        else if (et.HasNonCompressedData)
        {//typeof(Texel) is 4,so these should pass
            // SetPixels needs one color per pixel, so the texel count must equal Width times
            // Height.
            List<Texel> oriTexture = new List<Texel>(et.NonCompressedData);
            var colorList = oriTexture.ConvertAll((input) => ConvertTexelToColor(input));
            tex.SetPixels(colorList.ToArray());
            tex.Apply();
        }
        else
        {
            Debug.LogError("不正确的贴图");
        }
        textures[i] = tex;
    }

    /// <summary>
    /// Each material starts as a copy of the shared material and then takes its properties from the
    /// matching description.
    /// </summary>
    public static void UpdateMaterialProperties(Material[] materials, Material shareMaterial, MaterialDescription[] oriMats, int i)
    {
        var oriMat = oriMats[i];
        var mat = new Material(shareMaterial);
        HraphicUtil.CloneMaterialProperties(mat, oriMat);
        materials[i] = mat;
    }

    /// <summary>
    /// Unnamed meshes get the short name and a 1-based index: 'chair' with i = 0 gives 'chair_1'.
    /// </summary>
    public static void updateMeshData(Mesh[] meshes, MeshDataProvider[] meshDatas, string shortName, int i, float scale)
    {
        var mesh = meshes[i] = new Mesh();
        MeshCreator.UpdateMesh(mesh, meshDatas[i], scale);
        if (string.IsNullOrEmpty(mesh.name) == true)
            mesh.name = string.Format("{0}_{1}", shortName, i + 1);
    }

    /// <summary>
    /// Puts mesh 0 directly onto obj. A material index past the end of the array falls back to a
    /// fresh copy of the shared material.
    /// </summary>
    public static void ceateSingleMesh(Scene scene, Material[] materials, Material shareMaterial, Mesh[] meshes, GameObject obj)
    {
        var mf = obj.AddComponent<MeshFilter>();
        var mr = obj.AddComponent<MeshRenderer>();
        mf.mesh = meshes[0];
        int materialIndex = scene.Meshes[0].MaterialIndex;
        if (materialIndex < materials.Length)
        {
            mr.material = materials[materialIndex];
        }
        else
        {
            mr.material = new Material(shareMaterial);
        }
    }

    /// <summary>
    /// Adds one child named after mesh i on the given layer, with the same material fallback as the
    /// single-mesh case.
    /// </summary>
    public static void createChildObject(Scene scene, Material[] materials, Material shareMaterial, Mesh[] meshes, GameObject obj, int layer, int i)
    {
        var mesh = meshes[i];
        GameObject subObj = new GameObject(mesh.name) { layer = layer };
        subObj.transform.SetParent(obj.transform);
        var mf = subObj.AddComponent<MeshFilter>();
        var mr = subObj.AddComponent<MeshRenderer>();
        mf.mesh = mesh;
        int materialIndex = scene.Meshes[i].MaterialIndex;
        if (materialIndex < materials.Length)
        {
            mr.material = materials[materialIndex];
        }
        else
        {
            mr.material = new Material(shareMaterial);
        }
    }

    /// <summary>
    /// Scales bytes from 0–255 to 0–1: 255 becomes 1 and 51 becomes 0.2.
    /// </summary>
    public static Color ConvertTexelToColor(Texel input)
    {
        return new Color(input.R / 255f, input.G / 255f, input.B / 255f, input.A / 255f);
    }

    public static NormalSceneObject3D ApplyGameObjectComponents(GameObject target)
    {
        ChangeObjectLayerToScene(target);
        return target.RawComponent<NormalSceneObject3D>();
    }

    /// <summary>
    /// Change all object which may attached to scene to the specify layer
    /// </summary>
    /// <param name="target"></param>
    internal static void ChangeObjectLayerToScene(GameObject target)
    {
        // GetComponentsInChildren includes target itself, but with its default arguments it skips
        // inactive descendants, which keep their layer.
        int layer = 0;
        target.layer = layer;
        foreach (var transform in target.GetComponentsInChildren<Transform>())
        {
            transform.gameObject.layer = layer;
        }
    }
}
