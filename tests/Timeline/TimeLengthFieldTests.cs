/*
 * Checks the movie-length field of the time bar. Text is cleaned as it is typed, and committing it
 * through onEndEdit sets Player.CaptureMaxLength and rewrites the field with padding. TimeBar
 * builds a controller with all of its UI references. Release removes its registration and mediator
 * and puts the length back, so later tests in the shared collection start from the same state.
 * Each test saves CaptureMaxLength before building the bar and restores it in finally.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TimeLengthFieldTests
{
    /// <summary>
    /// Every reference is set right after AddComponent and before any EngineLoop.RunFrame, so all
    /// are in place when the first frame runs.
    /// </summary>
    static TimeAndTimeScaleController TimeBar()
    {
        var root = new GameObject("time bar", typeof(RectTransform));
        var c = root.AddComponent<TimeAndTimeScaleController>();
        c.currentTimeText = UiKit.Add<Text>("current", root);
        c.totalTimeText = UiKit.Add<Text>("total", root);
        c.TimeTextInputfield = UiKit.Add<InputField>("length", root);
        c.reduceTime = UiKit.Add<Button>("-", root);
        c.addTime = UiKit.Add<Button>("+", root);
        c.timeScaleSlider = UiKit.Add<Slider>("scale", root);
        c.ZoomInMost = UiKit.Add<Button>("in", root);
        c.ZoomOffMost = UiKit.Add<Button>("off", root);
        return c;
    }

    static void Release(TimeAndTimeScaleController c, int oldLength)
    {
        // UnRegisterObject is invoked by name through UiKit.Call, with the controller as its
        // argument.
        UiKit.Call(typeof(Player), "UnRegisterObject", c);
        TalbevikCor.MVC.Core.Facade.instance.RemoveMediator(c.mediatorName);
        Player.CaptureMaxLength = oldLength;
        Object.Destroy(c.gameObject);
    }

    [Fact]
    public void TypingHoursMinutesSecondsSetsTheMovieLengthAndTheFieldShowsItPadded()
    {
        EditorMainKit.PrepareProject();
        var oldLength = Player.CaptureMaxLength;
        var c = TimeBar();
        try
        {
            EngineLoop.RunFrame(0.02f);
            var field = c.TimeTextInputfield;

            // 分隔符 '.' 变成 ':'，其余非数字字符去掉
            field.text = "1.02:0a3";
            Assert.Equal("1:02:03", field.text);
            field.onEndEdit.Invoke(field.text);
            // 1:02:03 is 1*3600 + 2*60 + 3 = 3723 seconds.
            Assert.Equal(3723, Player.CaptureMaxLength);
            Assert.Equal("01:02:03", field.text);

            // 纯秒数最多 65535
            field.onEndEdit.Invoke("99999");
            // A bare number counts seconds and is cut to 65535, which reads back as 18 h (64800) +
            // 12 min (720) + 15 s.
            Assert.Equal(65535, Player.CaptureMaxLength);
            Assert.Equal("18:12:15", field.text);

            // The + button steps past the 65535 cap on typed input: 65535 becomes 65536.
            c.addTime.onClick.Invoke();
            Assert.Equal(65536, Player.CaptureMaxLength);
        }
        finally { Release(c, oldLength); }
    }

    [Fact]
    public void AColonFormThatDoesNotParseLeavesTheMovieLength()
    {
        EditorMainKit.PrepareProject();
        var oldLength = Player.CaptureMaxLength;
        var c = TimeBar();
        try
        {
            EngineLoop.RunFrame(0.02f);
            var field = c.TimeTextInputfield;
            field.onEndEdit.Invoke("2:30");
            Assert.Equal(150, Player.CaptureMaxLength);

            // 2:30 gives 150 s, but "1:" has an empty part after the colon, so the length stays at
            // 150.
            field.onEndEdit.Invoke("1:");
            Assert.Equal(150, Player.CaptureMaxLength);
        }
        finally { Release(c, oldLength); }
    }
}
