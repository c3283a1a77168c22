/*
 * Creates a static scene root with three model elements, two of which point at the same file. It
 * checks that SaveToTemp returns a zip stream holding StaticScene.json plus one dependence entry
 * for each distinct model file, named by ProjectSaver.CheckMD5NameForFile. hasToSave is false for
 * the empty root and true once models exist. The using block disposes the work cache, and the root
 * is destroyed in finally.
 */
using System.IO;
using System.Linq;
using Ionic.Zip;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class StaticScenePackTests
{
    [Fact]
    public void TheStaticScenePacksItsDescriptionWithEachModelFileOnce()
    {
        using (var work = new TempWorkCache())
        {
            var editor = new Editor3D_3DSceneEditor();
            var root = new GameObject("[Static Scene]");
            editor.root = root.AddComponent<VisionStaticObject>();
            try
            {
                Assert.False((bool)UiKit.Call(editor, "hasToSave"));
                var tree = Path.Combine(work.Dir, "tree.obj");
                var rock = Path.Combine(work.Dir, "rock.obj");
                File.WriteAllText(tree, "v 0 0 0");
                File.WriteAllText(rock, "v 1 1 1");
                var stage = new GameObject("stage");
                stage.transform.SetParent(root.transform);
                // The tree file is used twice under the root, and the rock sits under a child
                // object, so elements nested deeper are collected as well.
                foreach (var (file, parent) in new[] { (tree, root), (tree, root), (rock, stage) })
                {
                    var model = new GameObject("model").AddComponent<VisionStaticSceneElement>();
                    model.transform.SetParent(parent.transform);
                    UiKit.Call(model, "SetFile", file);
                }
                var packed = (Stream)UiKit.Call(editor, "SaveToTemp");
                // The stream is rewound so the zip reader starts from its first byte.
                packed.Position = 0;
                var zip = ZipFile.Read(packed);
                var names = zip.Entries.Select(e => e.FileName).OrderBy(n => n).ToArray();
                var md5 = new[] { tree, rock }.Select(ProjectSaver.CheckMD5NameForFile);
                // Both lists are sorted. The repeated tree file yields one entry, giving three
                // names in all.
                Assert.Equal(md5.Select(m => "dependence/" + m).Concat(new[] { "StaticScene.json" }).OrderBy(n => n), names);
                Assert.True((bool)UiKit.Call(editor, "hasToSave"));
            }
            finally
            {
                Object.DestroyImmediate(root);
            }
        }
    }
}
