/*
 * Imports an OBJ file with an MTL material through Assimp and reads the material descriptions with
 * HraphicUtil.GetMaterials. It then copies one description onto an engine material with
 * CloneMaterialProperties.
 */
using System.IO;
using Assimp;
using Talbevik.Graphic3D.IntermediateData;
using Xunit;
using Material = UnityEngine.Material;
using MaterialProperty = Talbevik.Graphic3D.IntermediateData.MaterialProperty;

public class MaterialImportTests
{
    [Fact]
    public void ImportedMaterialValuesReachTheEngineMaterialUnderItsShaderNames()
    {
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        try
        {
            // Diffuse red, a specular colour, shininess 30 and a diffuse texture map.
            File.WriteAllText(Path.Combine(dir, "m.mtl"), "newmtl red\nKd 1 0 0\nKs 0.5 0.5 0.5\nNs 30\nmap_Kd skin.png\n");
            File.WriteAllText(Path.Combine(dir, "m.obj"), "mtllib m.mtl\nusemtl red\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            var scene = new AssimpContext().ImportFile(Path.Combine(dir, "m.obj"));

            var desc = HraphicUtil.GetMaterials(scene)[0];
            Assert.Equal("red", desc.materialName);
            var skin = new UnityEngine.Texture2D(1, 1);
            // The texture lookup is static, so it is cleared in finally; index 0 maps to the test
            // texture.
            MaterialProperty.TextureQuery = i => i == 0 ? skin : null;
            var material = new Material((UnityEngine.Shader)null);
            // A known specular colour is set first so the test can see whether the copy overwrites
            // it.
            material.SetColor("_SpecColor", UnityEngine.Color.blue);
            material.CloneMaterialProperties(desc);

            // Kd 1 0 0 reaches the material's main colour with alpha 1.
            Assert.Equal(new UnityEngine.Color(1, 0, 0, 1), material.color);
            Assert.Same(skin, material.mainTexture);
            // Specular has no entry in the relay: the material keeps its own value.
            Assert.Equal(UnityEngine.Color.blue, material.GetColor("_SpecColor"));
        }
        finally
        {
            MaterialProperty.TextureQuery = null;
            Directory.Delete(dir, true);
        }
    }
}
