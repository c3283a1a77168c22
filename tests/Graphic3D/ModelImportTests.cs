/*
 * Imports a two-part OBJ from memory and builds it with the VisionImporterUtil steps. Materials
 * are filled first, then meshes, then one child per mesh under a root, and each step is called
 * once per index. Each child gets the layer it was given and its own material, never the shared
 * default.
 */
using System.IO;
using System.Linq;
using System.Text;
using Assimp;
using UnityEngine;
using Xunit;
using Material = UnityEngine.Material;
using Mesh = UnityEngine.Mesh;

[Collection("UnityEngine loop")]
public class ModelImportTests
{
    /// <summary>
    /// Two objects, wall and roof, each with one triangle and its own usemtl.
    /// </summary>
    const string TwoParts =
        "v 0 0 0\nv 2 0 0\nv 2 2 0\nv 0 0 4\nv 2 0 4\nv 2 2 4\nvn 0 0 1\n" +
        "o wall\nusemtl red\nf 1//1 2//1 3//1\no roof\nusemtl blue\nf 4//1 5//1 6//1\n";

    [Fact]
    public void AnImportedModelGetsOneScaledChildPerMeshEachWithItsOwnMaterialCopy()
    {
        // the same steps as VisionModelImportor.ImportModelScene, at import scale 2
        var scene = new AssimpContext().ImportFileFromStream(new MemoryStream(Encoding.ASCII.GetBytes(TwoParts)));
        var shared = new Material((Shader)null) { name = "defaultMesh" };
        var descriptions = HraphicUtil.GetMaterials(scene);
        // The material array is sized by the scene's material count and filled index by index.
        var materials = new Material[scene.MaterialCount];
        for (int i = 0; i < materials.Length; i++)
            VisionImporterUtil.UpdateMaterialProperties(materials, shared, descriptions, i);
        var datas = HraphicUtil.GetMeshDatas(scene);
        var meshes = new Mesh[datas.Length];
        // The 0.5 passed here halves positions, so the roof's (2, 0, 4) becomes (1, 0, 2).
        for (int i = 0; i < meshes.Length; i++)
            VisionImporterUtil.updateMeshData(meshes, datas, "house", i, 0.5f);
        var root = new GameObject("house");
        for (int i = 0; i < meshes.Length; i++)
            VisionImporterUtil.createChildObject(scene, materials, shared, meshes, root, 26, i);

        Assert.Equal(2, root.transform.childCount);
        var roof = root.transform.GetChild(1).gameObject;
        Assert.Equal(26, roof.layer);
        Assert.Contains(new Vector3(1, 0, 2), roof.GetComponent<MeshFilter>().sharedMesh.vertices);
        var mats = root.GetComponentsInChildren<MeshRenderer>().Select(r => r.sharedMaterial).ToArray();
        Assert.NotSame(mats[0], mats[1]);
        // Neither renderer uses the shared default material itself.
        Assert.DoesNotContain(shared, mats);

        // a mesh whose material index has no material gets a fresh copy of the shared one
        var bare = new GameObject("bare");
        // An empty material array gives this mesh no material at its index.
        VisionImporterUtil.ceateSingleMesh(scene, new Material[0], shared, meshes, bare);
        var m = bare.GetComponent<MeshRenderer>().sharedMaterial;
        Assert.NotNull(m);
        Assert.NotSame(shared, m);

        // the imported model goes onto the scene's layer, children too
        var part = VisionImporterUtil.ApplyGameObjectComponents(root);
        Assert.NotNull(part);
        Assert.All(root.GetComponentsInChildren<Transform>(), t => Assert.Equal(0, t.gameObject.layer));
        Object.Destroy(root);
        Object.Destroy(bare);
    }
}
