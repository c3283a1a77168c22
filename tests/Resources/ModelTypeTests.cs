/*
 * checkModelType is given a real zip holding an .fbx entry, expected as ZippedFbx, and a plain
 * text file named .fbx, expected as Unknow, so an .fbx name alone does not make a model.
 */
using System.IO;
using Ionic.Zip;
using Xunit;

public class ModelTypeTests
{
    [Fact]
    public void AZipArchiveIsAZippedFbxAndAnythingElseUnknown()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string zip = Path.Combine(dir, "model.zip");
        using (var z = new ZipFile())
        {
            z.AddEntry("model.fbx", "fbx");
            z.Save(zip);
        }
        string plain = Path.Combine(dir, "model.fbx");
        File.WriteAllText(plain, "not a zip");

        Assert.Equal(EvravelModelType.ZippedFbx, Evravel3DModelUtil.checkModelType(zip));
        Assert.Equal(EvravelModelType.Unknow, Evravel3DModelUtil.checkModelType(plain));
    }
}
