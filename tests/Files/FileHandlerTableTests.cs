/*
 * Creates a VisionFileHandlerUtil inside a temporary work cache and checks, through its private
 * GetHandler, which loader each file type maps to, given as a Type or as a type name, and that a
 * file with no loader, or null, is not recorded as handled. Making the util replaces the static
 * lastInstance, so the earlier value is saved first and restored in finally.
 */
using Vision.MovieDirector;
using Xunit;

[Collection("UnityEngine loop")]
public class FileHandlerTableTests
{
    [Fact]
    public void EachSavedFileTypeHasItsLoaderAndFilesWithoutOneAreNotMarkedHandled()
    {
        var last = UiKit.Get(typeof(VisionFileHandlerUtil), "lastInstance");
        using (new TempWorkCache())
        try
        {
            var util = new VisionFileHandlerUtil();
            object Loader(object type) => UiKit.Call(util, "GetHandler", type);
            Assert.Same(util, UiKit.Get(typeof(VisionFileHandlerUtil), "lastInstance"));
            Assert.IsType<VisionFileCreateContentTimeline>(Loader(typeof(ContentContainerFile)));
            // This loader is looked up by the type's full name as a string instead of by Type.
            Assert.IsType<VisionFileCreationCanvasLayer>(Loader(typeof(CanvasLayerBehaviour.CanvasLayerProfile).FullName));
            Assert.IsType<VisionFileCreateTTSAudio>(Loader(UiKit.Type("Audio_TTS_File")));
            // VisionFileSrt has no loader.
            Assert.Null(Loader(typeof(VisionFileSrt)));

            // 没有处理器的文件与 TTS 文件: 不处理, 也不记为已处理
            var srt = new VisionFileSrt();
            util.Handle(srt);
            util.Handle(null);
            Assert.False(util.isAlreadyHandled(srt));
        }
        finally
        {
            UiKit.Set(typeof(VisionFileHandlerUtil), "lastInstance", last);
        }
    }
}
