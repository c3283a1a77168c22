using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class TextClipTests
    {
        static string Label(TextClip clip) => (string)Jobs2Kit.Call(typeof(TextClip), "GetDisplayText", clip);

        [Fact]
        public void ANewTextClipLastsOneSecondFromThePlayheadAndListsByItsFirstTenCharacters()
        {
            Jobs2Kit.PutEditorData();
            Jobs2Kit.PrepareProject();
            Player.Seek(2f);
            try
            {
                var clip = (TextClip)typeof(VAEditor2D).GetMethod("CreateBaseTextClip", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { "你好世界，这是一段较长的字幕" });
                Assert.Equal(2f, clip.start, 3);
                Assert.Equal(clip.start + 1, clip.end, 3);
                Assert.Equal("Arial", clip.ExtraData.FontRefer);
                Assert.Equal(new Vector2(200, 45), clip.data.Size);
                Assert.Equal("你好世界，这是一段较", Label(clip));
                Assert.StartsWith("text_你好世,--", clip.ToString());

                var empty = new TextClip();
                Assert.Equal("未输入文本", Label(empty));
                Assert.Equal("text_未输入,--0.00--1.00", empty.ToString());
                empty.ExtraData.Text = "Hi";
                Assert.Equal("text_Hi,--0.00--1.00", empty.ToString());
            }
            finally
            {
                Player.Seek(0f);
            }
        }
    }
}
