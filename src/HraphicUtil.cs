/*
 * Connects the Talbevik import code to Unity objects. The two mesh methods each create a
 * ProcessingOperationMesh that carries the target Mesh, start the import on a background thread
 * and return the handle at once, so callers poll isDone or wait for onFinished. The Assimp scene
 * helpers build one entry per scene mesh or material, in scene order. The material extension
 * copies imported property values onto a Unity Material by name.
 */
using Talbevik.Graphic3D;
using Talbevik.Graphic3D.IntermediateData;
using Talbevik.Graphic3D.Tools;
using System;
using System.Threading;
using UnityEngine;
using Mesh = UnityEngine.Mesh;
using Material = UnityEngine.Material;

public static class HraphicUtil
{
    public static ProcessingOperationMesh ImportBinarySTLAsync(string fileName, Mesh mesh)
    {
        // The thread is stored on the handle, where callers can reach it. IsBackground means a
        // running import does not keep the process alive.
        ProcessingOperationMesh ao = new ProcessingOperationMesh { Mesh = mesh };
        Thread binarySTLImporter;
        ao.processingThread = binarySTLImporter = new Thread(BinarySTLImportTool.ImportMeshFromSTL(ao, fileName));
        binarySTLImporter.IsBackground = true;
        binarySTLImporter.Start();
        return ao;
    }

    /// <summary>
    /// 根据所有MESH数据创建对应的MESH实例
    /// </summary>
    /// <param name="scene"></param>
    /// <returns></returns>
    public static MeshDataProvider[] GetMeshDatas(Assimp.Scene scene)
    {
        // This runs sequentially. MeshDataProvider.CreateFrom blocks until each mesh's worker
        // thread finishes, so the call takes the sum of all conversions, and a slot is null when
        // its conversion failed.
        var count = scene.MeshCount;
        var data = new MeshDataProvider[count];
        for (int i = 0; i < count; i++)
        {
            data[i] = MeshDataProvider.CreateFrom(scene.Meshes[i]);
        }
        return data;
    }

    /// <summary>
    /// 根据所有MATERIAL数据创建对应的MATERIAL描述
    /// </summary>
    /// <param name="scene"></param>
    /// <returns></returns>
    public static MaterialDescription[] GetMaterials(Assimp.Scene scene)
    {
        var count = scene.MaterialCount;
        var desps = new MaterialDescription[count];
        for (int i = 0; i < count; i++)
        {
            desps[i] = new MaterialDescription(scene.Materials[i]);
        }
        return desps;
    }

    /// <summary>
    /// main thread task
    /// </summary>
    /// <param name="ori"></param>
    /// <param name="mesh"></param>
    /// <returns></returns>
    public static ProcessingOperationMesh UpdateUnityMesh(Assimp.Mesh ori, Mesh mesh)
    {
        ProcessingOperationMesh ao = new ProcessingOperationMesh { Mesh=mesh};
        Thread meshImporter;
        ao.processingThread = meshImporter = new Thread(AssimpMeshImportTool.ImportMeshFromAssimpMesh(ao, ori));
        meshImporter.IsBackground = true;
        meshImporter.Start();
        return ao;
    }

    public static void CloneMaterialProperties(this Material material, MaterialDescription imp)
    {
        MaterialPropertyRelay relay = new MaterialPropertyRelay(material);
        // i holds the count and j walks from 0 up to it. Properties whose name the relay does not
        // map are skipped, and it is the mapped name from the relay, not propertyName, that
        // reaches the material.
        for (int i = imp.Count, j = 0; j < i; j++)
        {
            MaterialProperty property = imp[j];
            if (relay.ContainsKey(property.propertyName))
                SetValue(material, property.propertyType, relay[property.propertyName], property.value);
        }
    }

    private static void SetValue(Material material, PropertyType type, string name, MaterialPropertyValue value)
    {
        switch (type)
        {
            // Unknown types and Matrix leave the material unchanged. TextureIndex looks the
            // texture up through the static TextureQuery delegate and passes null when no delegate
            // is set.
            default:
                break;
            case PropertyType.Color:
                material.SetColor(name, (UnityEngine.Color)value);
                break;
            case PropertyType.Float:
                material.SetFloat(name, (float)value);
                break;
            case PropertyType.Int:
                material.SetInt(name, (int)value);
                break;
            case PropertyType.TextureIndex:
                material.SetTexture(name, MaterialProperty.TextureQuery?.Invoke((int)value));
                break;
            case PropertyType.Texture:
                material.SetTexture(name, (UnityEngine.Texture)value);
                break;
            case PropertyType.Vector:
                material.SetVector(name, (UnityEngine.Vector4)value);
                break;
            case PropertyType.Matrix:
                break;
        }
    }
}
