/*
 * Covers how animations are made by name and which built-in show and exit animations the editor
 * data offers. AnimScCreationFactory hands out a creator per name: the two listed names get their
 * concrete classes, while any other name gets a different creator that yields null when the name
 * is unknown or not a usable animation type. The second test needs the editor's data asset in
 * Resources before CanvasAnimateDataUtil can be asked for its lists.
 */
using System;
using System.Linq;
using System.Reflection;
using Xunit;

[Collection("UnityEngine loop")]
public class AnimationFactoryTests
{
    [Fact]
    public void KnownAnimationNamesAreBuiltByTheDefaultFactoryAndOthersByReflectionOrNotAtAll()
    {
        var factory = new AnimScCreationFactory();
        Assert.IsType<AnimSc_T01_ActiveGameObject>(factory.GetCreator("AnimSc_T01_ActiveGameObject").Create("AnimSc_T01_ActiveGameObject"));
        Assert.IsType<AnimSc_T01_DeactiveGameObject>(factory.GetCreator("AnimSc_T01_DeactiveGameObject").Create("AnimSc_T01_DeactiveGameObject"));
        var fallback = factory.GetCreator("NoSuchAnimation");
        // The fallback creator is of another type than the default one, so unknown names never
        // reach ASRF_T01_DefaultCreate.
        Assert.IsNotType<ASRF_T01_DefaultCreate>(fallback);
        Assert.Null(fallback.Create("NoSuchAnimation"));
        // a type that is no animation, or has no constructor without arguments, gives nothing
        Assert.Null(fallback.Create(typeof(TextClip).FullName));
        Assert.Null(fallback.Create(typeof(TelvarelAsset).FullName));
    }

    [Fact]
    public void TheBuiltInShowAndExitAnimationsAreShortSamplesNamedAfterTheirClass()
    {
        // the editor's data asset that all tests share, here with no textures
        EditorAssets.Put();
        var data = UnityEngine.Resources.Load("Data/Data");
        var textures = typeof(Vision.Config.EditorConfig).GetField("GlobalTextures", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        // GlobalTextures is filled with an empty array of its own element type only when it is
        // null, so a texture list left by an earlier test stays as it was.
        if (textures.GetValue(data) == null) textures.SetValue(data, Array.CreateInstance(textures.FieldType.GetElementType(), 0));
        var show = ((System.Collections.Generic.ICollection<ICanvasAnimateData>)UiKit.Call(typeof(CanvasAnimateDataUtil), "GetShowGraphicAnimates")).Single();
        var exit = ((System.Collections.Generic.ICollection<ICanvasAnimateData>)UiKit.Call(typeof(CanvasAnimateDataUtil), "GetExitGraphicAnimates")).Single();
        Assert.Equal("icanim_InstanceShow", show.GUID);
        Assert.IsType<icanim_InstanceShow>(show.sampleInstance);
        Assert.Equal(0.2f, show.sampleInstance.Length);
        Assert.Equal("icanim_InstanceHide", exit.GUID);
        Assert.IsType<icanim_InstanceHide>(exit.sampleInstance);
    }
}
