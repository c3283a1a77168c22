/*
 * Shows that VirtualPropertiesProvider turns a clip's marked members into properties that read and
 * write the clip itself, so a value set through one provider is seen by a new provider over the
 * same clip. A clip with no such members yields exactly one row, a GaldaNix_Title.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class AnimationPropertiesTests
{
    [Fact]
    public void AClipsMarkedMembersBecomeLiveEditablePropertiesAndAPlainClipGetsATitleRow()
    {
        var move = VisionAnimateScriptCenter.CreateAnimate(VisionAnimateScriptCenter.ListAllAnimations().First(a => a.Class == nameof(AnimSc_T01_MoveGameobjects)));
        var props = new VirtualPropertiesProvider(move).GetProperties();

        Assert.Equal(new[] { "初始位置", "结束位置" }, props.Cast<Property>().Select(p => p.FieldName));
        // Index 1 is 结束位置, the second name asserted above.
        var end = (Property<Vector3>)props[1];
        Assert.NotNull(end.OnValueChanged);
        end.Set(new Vector3(1, 2, 3));
        // the panel edits the clip itself: a fresh panel over it reads the new value
        var again = (Property<Vector3>)new VirtualPropertiesProvider(move).GetProperties()[1];
        Assert.Equal(new Vector3(1, 2, 3), again.Get());

        var show = VisionAnimateScriptCenter.CreateAnimate(VisionAnimateScriptCenter.ListAllAnimations().First(a => a.Class == nameof(AnimSc_T01_ActiveGameObject)));
        var plain = Assert.Single(new VirtualPropertiesProvider(show).GetProperties());
        Assert.IsType<GaldaNix_Title>(plain);
    }
}
