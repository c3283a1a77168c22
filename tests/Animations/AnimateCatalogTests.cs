/*
 * Checks the animation catalog: its first entry is of type Clear and is skipped, and every later
 * entry builds a clip whose class name equals the entry's Class, points back at that very entry
 * and has no parameters.
 */
using System.Linq;
using Xunit;

[Collection("UnityEngine loop")]
public class AnimateCatalogTests
{
    [Fact]
    public void EachCatalogAnimationCreatesAClipOfItsClassHoldingItsInfo()
    {
        var all = VisionAnimateScriptCenter.ListAllAnimations();
        Assert.Equal(VisionAnimateScriptCenter.ANIMATE_TYPE.Clear, all[0].Type);
        foreach (var info in all.Skip(1))
        {
            var clip = VisionAnimateScriptCenter.CreateAnimate(info);
            Assert.Equal(info.Class, clip.GetType().Name);
            Assert.Same(info, clip.AnimateClip.AnimationInfo);
            Assert.Empty(clip.AnimateClip.Parameters);
        }
        // the list handed out is a copy: the catalog stays whole
        all.Clear();
        Assert.Equal(4, VisionAnimateScriptCenter.ListAllAnimations().Count);
    }
}
