using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Subtitles from the started editor: the srt function button opens the subtitle window, its add button puts two
// lines at the end, their rows take a text and a time each, the player shows each line at its times, and a saved
// project opened again has them.
public class SubtitlesTests
{
    [Fact]
    public void TwoLinesEditedInTheirRowsShowAtTheirTimesAndComeBackWithTheProject()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vscene");
        try
        {
            Assert.Equal(new[] { "window open", "0-1.2 请输入字幕, 1.2-2.4 请输入字幕", "0-1 hello, 1.5-2.4 world", "hello,,world", "0-1 hello, 1.5-2.4 world" },
                StartTests.InOwnDomain<Probe>(probe => probe.Subtitles(file)));
        }
        finally
        {
            File.Delete(file);
        }
    }

    public class Probe : StartTests.StartProbe
    {
        public string[] Subtitles(string file)
        {
            VisionStart.SetUp();
            Frames(90);
            ((Button)UiKit.Get(Object.FindObjectOfType<FunctionButtons>(), "srt")).onClick.Invoke();
            var window = (SubtitleEditorWindow)UiKit.Get(typeof(SubtitleEditorWindow), "I");
            var found = new List<string> { window.gameObject.activeSelf ? "window open" : "window closed" };
            var add = (Button)UiKit.Get(window, "CreateNewAtLast");
            add.onClick.Invoke();
            Frames(3);
            add.onClick.Invoke();
            Frames(3);
            found.Add(Lines());
            var rows = Object.FindObjectsOfType<HiePropertties_SubtitleDrawerClip>().OrderBy(row => row.reference.start).ToArray();
            Type(rows[0], "txtInput", "hello");
            Type(rows[1], "txtInput", "world");
            Type((VisionClipTimeFieldInput)UiKit.Get(rows[0], "to"), "input", "1");
            Type((VisionClipTimeFieldInput)UiKit.Get(rows[1], "from"), "input", "1.5");
            found.Add(Lines());
            found.Add(string.Join(",", new[] { 0.5f, 1.2f, 2f }.Select(time =>
            {
                Player.Seek(time);
                Frames(2);
                return SubtitlePlayer.singleton.TMPRo.GetTxtComponent().text;
            })));
            ProjectSaver.SetSaveFileName(file);
            ProjectSaver.SaveProject(false);
            UiKit.Call(typeof(Vision.MovieDirector.Editor), "OpenNewTemplate", file);
            Frames(90);
            found.Add(Lines());
            return Frames(5) ? found.ToArray() : new[] { error };
        }

        // a text typed into a row's field, ended as the user ends an edit
        void Type(object row, string field, string text)
        {
            var input = (InputField)UiKit.Get(row, field);
            input.text = text;
            input.onEndEdit.Invoke(input.text);
            Frames(2);
        }

        static string Lines() => string.Join(", ", SubtitlePlayer.Srt.list.Select(line => line.start + "-" + line.end + " " + line.content));
    }
}
