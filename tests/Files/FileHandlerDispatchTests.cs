/*
 * Checks how file-handler factories choose a handler: the default factory by file name, the
 * subfolder factory by folder and name, and the registry by key.
 */
using Xunit;

[Collection("UnityEngine loop")]
public class FileHandlerDispatchTests
{
    [Fact]
    public void TheDefaultFactoryPicksTheHandlerByTheFilesName()
    {
        var factory = new FileHandleFactoryDefault();
        Assert.IsType<FIleHandlerCameras>(factory.GetHandler(new object[] { "/p/CameraGroups.json" }));
        // A name starting with Character_ and with no extension still gets the character handler.
        Assert.IsType<FileHandlerCharacter>(factory.GetHandler(new object[] { "/p/Character_hero" }));
        // Project.JSON matches here in spite of its upper-case extension.
        Assert.IsType<FileHandlerMDProject>(factory.GetHandler(new object[] { "/p/Project.JSON" }));
        Assert.IsType<FileHandlerModelFiles>(factory.GetHandler(new object[] { "/p/chair.vinf" }));
        Assert.IsType<FileHandlerSubtitle>(factory.GetHandler(new object[] { "/p/subtitle.json" }));
        // An empty path and a non-string argument both give null rather than an exception.
        Assert.Null(factory.GetHandler(new object[] { "" }));
        Assert.Null(factory.GetHandler(new object[] { 42 }));
    }

    [Fact]
    public void TheSubFolderFactoryTakesEveryRawFileButOnlyTtsFilesUnderAudio()
    {
        var factory = new FileHandleFactorySubFolders();
        Assert.IsType<FileHandlerRawData>(factory.GetHandler("raw", "ab12.bin"));
        // The folder must be exactly "Audio": a lower-case folder gets null, and so does music.wav
        // under the right folder.
        Assert.IsType<FileHandlerTTSFile>(factory.GetHandler("Audio", "tts_0001.json"));
        Assert.Null(factory.GetHandler("Audio", "music.wav"));
        Assert.Null(factory.GetHandler("audio", "tts_0001.json"));
        // Without a file name there is no handler, even for raw.
        Assert.Null(factory.GetHandler("raw"));
    }

    [Fact]
    public void TheFactoryRegistryReplacesAFactoryUnderTheSameKey()
    {
        var util = new FileHandleFactoryUtil();
        var first = new FileHandleFactoryDefault();
        var second = new FileHandleFactorySubFolders();
        util.RegisterFactory(FileHandleFactoryDefault.__T_PARM, first);
        // Registering twice under one key keeps the later factory; GetFactory gives null for an
        // unknown key while the indexer throws.
        util.RegisterFactory(FileHandleFactoryDefault.__T_PARM, second);
        Assert.Same(second, util.GetFactory(FileHandleFactoryDefault.__T_PARM));
        Assert.Null(util.GetFactory("none"));
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => util["none"]);
    }
}
