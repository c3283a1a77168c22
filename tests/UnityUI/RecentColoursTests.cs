/*
 * Checks the recent-colour strip: colours passed to ColorBlockHistory.UseColor show up as active
 * copies of a template block in its row, each colour once, and destroying the component leaves
 * three colours for a fresh ColorCollection to count. The test runs in a throwaway working
 * directory with a Managed folder, so any files written while saving land there and are deleted
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class RecentColoursTests
{
    [Fact]
    public void UsedColoursAreShownNewestFirstOnceEachAndSavedWhenThePanelGoes()
    {
        string before = Environment.CurrentDirectory;
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(dir, "Managed"));
        Environment.CurrentDirectory = dir;
        var go = new GameObject("recent colours", typeof(RectTransform));
        try
        {
            go.SetActive(false);
            var history = go.AddComponent<ColorBlockHistory>();
            var row = UiKit.Add<RectTransform>("row", go);
            var block = UiKit.Add<ColorBlockItem>("block", row.gameObject);
            block.btn = block.gameObject.AddComponent<Button>();
            block.btn.targetGraphic = block.gameObject.AddComponent<Image>();
            // The nested DS type is non-public, so it is built by reflection; its prefab is the
            // template block, which is left out when the shown colours are read.
            var ds = Activator.CreateInstance(typeof(ColorBlockHistory).GetNestedType("DS", BindingFlags.NonPublic), true);
            ds.GetType().GetField("prefab").SetValue(ds, block);
            UiKit.Set(history, "ds", ds);
            go.SetActive(true);
            EngineLoop.RunFrame();

            history.UseColor(Color.red);
            history.UseColor(Color.green);
            history.UseColor(Color.blue);
            // Green is used a second time, and the expected blue, green, red shows that a repeat
            // keeps its earlier slot rather than being added again or moved.
            history.UseColor(Color.green);
            var shown = Enumerable.Range(0, row.childCount).Select(i => row.GetChild(i).GetComponent<ColorBlockItem>())
                .Where(b => b != block && b.gameObject.activeSelf).Select(b => b.btn.image.color).ToArray();
            Assert.Equal(new[] { Color.blue, Color.green, Color.red }, shown);

            UnityEngine.Object.DestroyImmediate(go);
            Assert.Equal(3, new ColorCollection().Count);
        }
        finally
        {
            // A destroyed object tests false here, so this only runs when the body stopped before
            // its own destroy.
            if (go) UnityEngine.Object.DestroyImmediate(go);
            Environment.CurrentDirectory = before;
            Directory.Delete(dir, true);
        }
    }
}
