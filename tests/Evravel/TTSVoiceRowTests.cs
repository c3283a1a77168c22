/*
 * Sets up a voice row whose portrait and audition already sit in the local download cache, then
 * checks that the row shows the speaker's name, loads the 3×2 portrait, plays the half-second
 * audition once when its button is clicked, and that Recycle clears the clip and hides the row.
 * SaveName asks the program's Environment type, through reflection, for a URL's local path, so the
 * files are written exactly where the row looks.
 */
using System.IO;
using Evravel.TTS.Data.Role;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TTSVoiceRowTests
{
    static string SaveName(string url) => (string)UiKit.Call(typeof(Player).Assembly.GetType("Global+Environment"), "GetSaveName", url);

    [Fact]
    public void AVoiceRowShowsTheSpeakersNameAndPortraitAndPlaysItsAuditionFromTheDownloadedFile()
    {
        var row = UiKit.Add<TTSRoleDrawer>("row");
        var (label, icon, play) = (FrameKit.Put<Text>(row, "text"), FrameKit.Put<RawImage>(row, "ItemICon"), FrameKit.Put<Button>(row, "playButton"));
        FrameKit.Put<Toggle>(row, "toggle");
        // 头像和试听都已下载过: 直接读本地文件
        var voice = new TTSSpecker { name = "晓晓", portrait = "http://127.0.0.1/portrait/xx.png", profile = new TTSSpeckerProfile { auditionUrl = "http://127.0.0.1/audition/xx.wav" } };
        var (png, wav) = (SaveName(voice.portrait), SaveName(voice.profile.auditionUrl));
        Directory.CreateDirectory(Path.GetDirectoryName(png));
        File.WriteAllBytes(png, new Texture2D(3, 2).EncodeToPNG());
        Directory.CreateDirectory(Path.GetDirectoryName(wav));
        File.WriteAllBytes(wav, AudioFileImportTests.Wav(8000, 4000));
        try
        {
            FrameKit.Frames(1);
            row.SetItem(voice);
            // The row's GameObject is renamed to the speaker's name as well.
            Assert.Equal(("晓晓", "晓晓"), (label.text, row.name));
            play.onClick.Invoke();
            // frames that take no time, so the half-second audition is still playing however long the loading takes
            var until = System.DateTime.Now.AddSeconds(20);
            // Runs frames until both the texture and the clip are in place, or until 20 s of real
            // time have passed.
            while (!(icon.texture != null && row.GetComponent<AudioSource>()?.clip != null) && System.DateTime.Now < until)
                EngineLoop.RunFrame(0f);
            var source = row.GetComponent<AudioSource>();
            Assert.Equal((3, 2), (icon.texture.width, icon.texture.height));
            Assert.Equal(0.5f, source.clip.length, 2);
            Assert.True(source.isPlaying && !source.loop);
            row.Recycle();
            Assert.Null(source.clip);
            Assert.False(row.gameObject.activeSelf);
        }
        finally
        {
            File.Delete(png);
            File.Delete(wav);
            FrameKit.Destroy(row);
        }
    }
}
