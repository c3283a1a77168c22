/*
 * Checks two ways model data is persisted. In the first test a model description is serialised
 * with VisionHelper.ToJson and read back through ReadFile. Its uid, source info and transform come
 * back, ImportArgs does not, and the source md5 name is what ListDependence reports. In the second
 * test a SaveableObjectMesh snapshot is taken from a live Mesh; it keeps only the filled UV
 * channels and its own vertex data.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class ModelFileTests
{
    [Fact]
    public void AModelsVinfFileReadsBackItsIdSourceAndPlaceButNotItsImportArgs()
    {
        var saved = new ModelFile3DFBX
        {
            Source = new Normal3DObjectLoadInfo { md5Name = "9f3a", NickName = "chair", Type = "fbx", DataSize = 1234 },
            transform = new TransformData { Position = new Vector3(1, 2, 3), EulerAngles = new Vector3(0, 90, 0) },
            ImportArgs = new FBXImportArgs { scale = 2 },
        };
        var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + FileHandlerModelFiles.FileExtension);
        File.WriteAllText(file, VisionHelper.ToJson(saved, true));
        try
        {
            var loaded = new ModelFile3DFBX();
            // A fresh instance gets a different uid, so the equality after ReadFile proves the id
            // came from the file and not from construction.
            Assert.NotEqual(saved.uid, loaded.uid);
            loaded.ReadFile(file);
            Assert.Equal(saved.uid, loaded.uid);
            Assert.Equal("chair", loaded.Source.NickName);
            Assert.Equal(1234, loaded.Source.DataSize);
            Assert.Equal(new Vector3(1, 2, 3), loaded.transform.Position);
            // ImportArgs stays null after reading even though the saved object had scale 2.
            Assert.Null(loaded.ImportArgs);
            Assert.Equal(new[] { "9f3a" }, loaded.ListDependence());
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void AMeshSnapshotKeepsOnlyTheUvChannelsInUse()
    {
        var mesh = new Mesh();
        mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up };
        mesh.triangles = new[] { 0, 1, 2 };
        mesh.uv = new[] { Vector2.zero, Vector2.right, Vector2.up };
        mesh.uv3 = new[] { Vector2.one, Vector2.one, Vector2.one };
        var snap = new SaveableObjectMesh(mesh);
        // uv and uv3 are filled and uv2 is not, so two channels are kept, and uv3's values land at
        // index 1.
        Assert.Equal(2, snap.Data.uv.Length);
        Assert.Equal(Vector2.one, snap.Data.uv[1][0]);
        Assert.Equal(new[] { 0, 1, 2 }, snap.Data.triangles);
        // Replacing the mesh's vertices afterwards leaves the snapshot unchanged: index 1 still
        // holds Vector3.right.
        mesh.vertices = new[] { Vector3.one, Vector3.one, Vector3.one };
        Assert.Equal(Vector3.right, snap.Data.vertices[1]);
    }
}
