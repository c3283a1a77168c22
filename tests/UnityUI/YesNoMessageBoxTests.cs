/*
 * Exercises the modal yes/no message boxes, which show over a grey mask window and report the
 * chosen button to the callback given to the static Show. Box<T> places a box of either kind under
 * a mask and wires its texts and two buttons. One engine frame then lets the mask hide itself.
 * Clicks are simulated by invoking each button's onClick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class YesNoMessageBoxTests
{
    /// <summary>
    /// Builds a T under the mask, wires its label, title and both buttons, and hands the buttons
    /// back so the test can click them.
    /// </summary>
    static T Box<T>(UnityWindowManage mask, out Button ok, out Button cancel) where T : MessageBox_YesNo
    {
        var box = UiKit.Add<T>(typeof(T).Name, mask.gameObject);
        UiKit.Set(box, "label", UiKit.Add<Text>("label", box.gameObject));
        UiKit.Set(box, "titlelabel", UiKit.Add<Text>("title", box.gameObject));
        UiKit.Set(box, "comfirm", ok = UiKit.Add<Button>("ok", box.gameObject));
        UiKit.Set(box, "cancel", cancel = UiKit.Add<Button>("cancel", box.gameObject));
        return box;
    }

    [Fact]
    public void AYesNoQuestionShowsOverTheGreyMaskAndAnswersOnceForEachButton()
    {
        var mask = UiKit.Add<UnityWindowManage>("mask");
        var box = Box<MessageBox_YesNo>(mask, out var ok, out var cancel);
        EngineLoop.RunFrame();
        Assert.False(mask.gameObject.activeSelf);

        var answers = new List<bool>();
        MessageBox_YesNo.Show("Save the project?", "Quit", answers.Add);
        Assert.True(mask.gameObject.activeSelf);
        Assert.True(box.gameObject.activeSelf);
        Assert.Equal("Save the project?", box.transform.Find("label").GetComponent<Text>().text);
        cancel.onClick.Invoke();
        Assert.False(mask.gameObject.activeSelf);

        // the box is hidden before the answer is given, so the answer may ask again
        MessageBox_YesNo.Show("Overwrite?", "", yes => { answers.Add(yes); MessageBox_YesNo.Show("Sure?", "", answers.Add); });
        ok.onClick.Invoke();
        // The Show called from inside the callback has opened the box again.
        Assert.True(box.gameObject.activeSelf);
        ok.onClick.Invoke();
        // Cancel gave false, then each of the two OK clicks gave true.
        Assert.Equal(new[] { false, true, true }, answers);
        Assert.False(mask.gameObject.activeSelf);
        Object.Destroy(mask.gameObject);
    }

    [Fact]
    public void TheToggleQuestionStartsEachTimeFromItsDefaultAndReportsTheToggle()
    {
        var mask = UiKit.Add<UnityWindowManage>("mask");
        var box = Box<MessageBox_YesNoToggle>(mask, out var ok, out var cancel);
        var toggle = UiKit.Add<Toggle>("toggle", box.gameObject);
        UiKit.Set(box, "toggle", toggle);
        UiKit.Set(box, "toggleLabel", UiKit.Add<Text>("toggleLabel", box.gameObject));
        EngineLoop.RunFrame();

        var answers = new List<string>();
        MessageBox_YesNoToggle.Show("Delete the clip?", "don't ask again", false, "", (yes, on) => answers.Add(yes + "/" + on));
        // The toggle is switched on by hand before answering, so OK reports it as on.
        toggle.isOn = true;
        ok.onClick.Invoke();
        // The second Show passes false again, so the toggle starts off despite the earlier change,
        // and cancel reports False/False.
        MessageBox_YesNoToggle.Show("Delete the clip?", "don't ask again", false, "", (yes, on) => answers.Add(yes + "/" + on));
        cancel.onClick.Invoke();
        Assert.Equal(new[] { "True/True", "False/False" }, answers);
        Object.Destroy(mask.gameObject);
    }
}
