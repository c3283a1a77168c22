using System;
using System.IO;
using Evravel.TTS.Data.Role;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs8
{
    [Collection("UnityEngine loop")]
    public class TTSVoiceRowTests
    {
        internal static byte[] Wav(int samples)
        {
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms))
            {
                w.Write("RIFF".ToCharArray()); w.Write(36 + samples * 2); w.Write("WAVE".ToCharArray());
                w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
                w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(samples * 2);
                for (int i = 0; i < samples; i++) w.Write((short)(i % 100 * 100));
                w.Flush();
                return ms.ToArray();
            }
        }

        static string SaveName(string url) => (string)Kit.Call(typeof(Player).Assembly.GetType("Global+Environment"), "GetSaveName", url);

        [Fact]
        public void AVoiceRowShowsTheSpeakersNameAndPortraitAndPlaysItsAuditionFromTheDownloadedFile()
        {
            var row = UiKit.Add<TTSRoleDrawer>("row");
            var label = UiKit.Add<Text>("text", row.gameObject);
            var icon = UiKit.Add<RawImage>("icon", row.gameObject);
            var play = UiKit.Add<Button>("play", row.gameObject);
            UiKit.Set(row, "text", label);
            UiKit.Set(row, "ItemICon", icon);
            UiKit.Set(row, "playButton", play);
            UiKit.Set(row, "toggle", UiKit.Add<Toggle>("toggle", row.gameObject));
            // 头像和试听都已下载过: 直接读本地文件
            var voice = new TTSSpecker { name = "晓晓", portrait = "http://127.0.0.1/portrait/xx.png", profile = new TTSSpeckerProfile { auditionUrl = "http://127.0.0.1/audition/xx.wav" } };
            var png = SaveName(voice.portrait);
            var wav = SaveName(voice.profile.auditionUrl);
            var picture = new Texture2D(3, 2);
            Directory.CreateDirectory(Path.GetDirectoryName(png));
            File.WriteAllBytes(png, picture.EncodeToPNG());
            Directory.CreateDirectory(Path.GetDirectoryName(wav));
            File.WriteAllBytes(wav, Wav(4000));
            try
            {
                EngineLoop.RunFrame(0.02f);
                row.SetItem(voice);
                Assert.Equal("晓晓", label.text);
                Assert.Equal("晓晓", row.name);
                play.onClick.Invoke();
                var until = DateTime.Now.AddSeconds(20);
                AudioSource source = null;
                while ((icon.texture == null || (source = row.GetComponent<AudioSource>())?.clip == null) && DateTime.Now < until)
                    EngineLoop.RunFrame(0.02f);
                Assert.Equal((3, 2), (icon.texture.width, icon.texture.height));
                Assert.Equal(0.5f, source.clip.length, 2);
                Assert.True(source.isPlaying);
                Assert.False(source.loop);

                row.Recycle();
                Assert.Null(source.clip);
                Assert.False(row.gameObject.activeSelf);
            }
            finally
            {
                File.Delete(png);
                File.Delete(wav);
                UnityEngine.Object.DestroyImmediate(row.gameObject);
            }
        }
    }
}
