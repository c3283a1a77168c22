/*
 * Checks that without a signed-in user the output-effects toggle cannot be turned on: it flips
 * back off, the effects object stays inactive and the message box opens with a notice naming the
 * professional edition. The components keep static references (AeSwitch, editor and
 * messageBoxInstance), which finally resets so later tests do not reach destroyed objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class OutputEffectsLicenceTests
{
    [Fact]
    public void WithoutAProLicenceTurningOnTheOutputEffectsIsRefusedTheSwitchGoesBackAndANoticeShows()
    {
        var mask = UiKit.Add<UnityWindowManage>("mask");
        var effects = new GameObject("output effects");
        var ae = UiKit.Add<Toggle>("ae switch");
        try
        {
            var box = UiKit.Add<MessageBox>("notice", mask.gameObject);
            var text = UiKit.Add<Text>("label", box.gameObject);
            UiKit.Set(box, "label", text);
            UiKit.Set(box, "titlelabel", UiKit.Add<Text>("title", box.gameObject));
            UiKit.Set(box, "comfirm", UiKit.Add<Button>("ok", box.gameObject));
            effects.AddComponent<PostProcessingEditor>();
            ae.gameObject.AddComponent<PostProcessingEditorBuiltInToggle>();
            EngineLoop.RunFrame();
            Assert.False(effects.activeSelf);
            // No user is signed in, which is the condition under which the switch is refused.
            Assert.Null(EvravelLoginWindow.SigninedUser);

            // Setting isOn fires the toggle's change event, which is refused and turns the toggle
            // off again.
            ae.isOn = true;
            Assert.False(ae.isOn);
            Assert.False(effects.activeSelf);
            Assert.True(box.gameObject.activeInHierarchy);
            Assert.Contains("专业版本", text.text);
        }
        finally
        {
            UiKit.Set(typeof(PostProcessingEditor), "AeSwitch", null);
            UiKit.Set(typeof(PostProcessingEditor), "editor", null);
            UiKit.Set(typeof(MessageBox), "messageBoxInstance", null);
            Object.DestroyImmediate(ae.gameObject);
            Object.DestroyImmediate(effects);
            Object.DestroyImmediate(mask.gameObject);
        }
    }
}
