/*
 * Adds a record to the static speech history through reflection, binds a history line to it, and
 * checks the shortened text the line shows and that its delete button removes the record and
 * changes the history's version.
 */
using System;
using System.Collections;
using System.Linq;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Task;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TTSHistoryItemTests
{
    [Fact]
    public void AHistoryLineShowsTheStartOfItsTextAndItsDeleteButtonDropsTheRecord()
    {
        var history = UiKit.Type("TTSHistory");
        var records = (IList)UiKit.Get(history, "records");
        var conf = new TTSTaskConfiguration("xiaoyun", "髣髴兮若轻云之蔽月，飘飖兮若流风之回雪。", "local", 50, AudioFormat.wav, 0, false);
        var record = Activator.CreateInstance(UiKit.Type("TTSHistoryRecord"), conf, new TTSMixerResult());
        records.Add(record);

        var root = new GameObject("history line", typeof(RectTransform));
        // The line stays inactive while its fields are set, then is activated and given one frame
        // before SetItem.
        root.SetActive(false);
        var line = root.AddComponent<TTSHistoryPanelLi>();
        var text = UiKit.Add<Text>("text", root);
        var delete = UiKit.Add<Button>("delete", root);
        UiKit.Set(line, "txtField", text);
        UiKit.Set(line, "insert", UiKit.Add<Button>("insert", root));
        UiKit.Set(line, "delete", delete);
        try
        {
            root.SetActive(true);
            EngineLoop.RunFrame(0.02f);
            line.SetItem(record);
            // The line shows the first 15 characters of the text followed by "...".
            Assert.Equal("髣髴兮若轻云之蔽月，飘飖兮若流...", text.text);

            var version = UiKit.Get(history, "version");
            delete.onClick.Invoke();
            Assert.DoesNotContain(record, records.Cast<object>());
            // Only a change is checked: the version before and after deleting must differ,
            // whatever its value.
            Assert.NotEqual(version, UiKit.Get(history, "version"));
        }
        finally
        {
            // Removing it again keeps this record out of the shared static list even when an
            // assertion fails before the delete.
            records.Remove(record);
            UnityEngine.Object.DestroyImmediate(root);
        }
    }
}
