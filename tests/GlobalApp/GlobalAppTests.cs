/*
 * Four unrelated checks. DrawSVG, reached by reflection with an exact parameter list, rasterises
 * an SVG string onto a texture of the given size over a background color. A shape's VG module
 * converts back to the same shape type and text. AssetsInfo derives its uid from the resolved file
 * path. QueryHandlerTelvarel3DFiles queries a model library held by a ResourceStandIn and returns
 * the matches asynchronously.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Vision.Assets;
using Xunit;

[Collection("UnityEngine loop")]
public class GlobalAppTests
{
    [Fact]
    public void DrawSVGScalesTheDocumentOntoTheTextureWithItsTopRowOnTop()
    {
        const string svg = "<svg xmlns='http://www.w3.org/2000/svg' width='20' height='10'>" +
                           "<rect x='0' y='0' width='20' height='5' fill='#0000ff'/></svg>";
        // The parameter types pin the overload: SVG text, width, height, background color and a
        // flag.
        var draw = typeof(SvgUtil).GetMethod("DrawSVG", BindingFlags.Static | BindingFlags.NonPublic, null,
            new[] { typeof(string), typeof(uint), typeof(uint), typeof(UnityEngine.Color), typeof(bool) }, null);

        var tex = (Texture2D)draw.Invoke(null, new object[] { svg, 40u, 20u, new UnityEngine.Color(1, 1, 1, 1), false });

        // The 40 by 20 texture is twice the 20 by 10 document, and pixels are indexed y*40+x with
        // rows counted from the bottom. The blue rect covers the document's top 5 units, which is
        // the texture's top 10 rows. So y=15 falls inside the rect and y=4 shows only the white
        // background.
        Color32 top = tex.GetPixels32()[15 * 40 + 20], bottom = tex.GetPixels32()[4 * 40 + 20];
        Assert.Equal(new Color32(0, 0, 255, 255), top);
        Assert.Equal(new Color32(255, 255, 255, 255), bottom);
    }

    [Fact]
    public void AShapeSavedAsAModuleComesBackAsTheSameShape()
    {
        var shape = new SvgShape_RightArrow(60, 20, new StrokeStyle { Width = 2 });

        var back = shape.GetVGModule().ToSVG();

        Assert.IsType<SvgShape_RightArrow>(back);
        // ToString is the comparison, so the shape's text form must carry its size and stroke.
        Assert.Equal(shape.ToString(), back.ToString());
    }

    [Fact]
    public void AnAssetGetsOneIdForItsFileHoweverThePathIsWritten()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string a = Path.Combine(dir, "a.bin");
        // The sub folder never exists; this path reaches a.bin only once the ".." is resolved.
        string relative = Path.Combine(dir, "sub", "..", "a.bin");

        // Both paths name the same file, so the uid must come from the resolved path, not the text
        // given.
        Assert.Equal(new AssetsInfo(a).uid, new AssetsInfo(relative).uid);
        Assert.NotEqual(new AssetsInfo(a).uid, new AssetsInfo(Path.Combine(dir, "b.bin")).uid);
    }

    [Fact]
    public void ModelSearchAsksTheModelLibraryForTheKeywordAndHandsBackItsList()
    {
        using (var library = new ResourceStandIn("fsv.model/植物/松树.obj", "fsv.model/植物/草.obj", "fsv.model/家具/椅子.obj"))
        {
            TelvarelAssetInfo[] found = null;
            new QueryHandlerTelvarel3DFiles().Query("树", r => found = r);
            UiKit.RunUntil(() => found != null);

            // The name is the file name with neither folder nor .obj extension; only one of the
            // three paths matches the keyword.
            Assert.Equal("松树", Assert.Single(found).name);
            // The url is Address plus files/ plus the model path, each non-ASCII segment
            // percent-encoded as UTF-8 and the slashes kept.
            Assert.Equal(library.Address + "files/fsv.model/%E6%A4%8D%E7%89%A9/%E6%9D%BE%E6%A0%91.obj", found[0].url);
        }
    }
}
