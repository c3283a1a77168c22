/*
 * Checks the static MessageBox.Show path. The box lives under a grey mask object, and both start
 * hidden. Showing a message activates the mask and fills the label and title. The confirm button
 * closes the box before it runs the callback, so a callback that shows another message leaves the
 * box open.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class MessageBoxTests
{
    [Fact]
    public void AMessageOpensTheBoxOverTheGreyMaskAndItsButtonClosesItBeforeTheCallbackRuns()
    {
        // The static instance is saved so the finally block can restore it after this box has
        // claimed it.
        var before = UiKit.Get(typeof(MessageBox), "messageBoxInstance");
        var mask = UiKit.Add<UnityWindowManage>("grey mask");
        var box = UiKit.Add<MessageBox>("message box", mask.gameObject);
        var text = FrameKit.Put<Text>(box, "label");
        var title = FrameKit.Put<Text>(box, "titlelabel");
        var ok = FrameKit.Put<Button>(box, "comfirm");
        try
        {
            FrameKit.Frames();
            Assert.False(box.gameObject.activeSelf);
            Assert.False(mask.gameObject.activeSelf);

            int closed = 0;
            MessageBox.Show("导出完成", "通知", () =>
            {
                closed++;
                MessageBox.Show("再来一次");
            });
            Assert.True(mask.gameObject.activeSelf);
            Assert.True(box.gameObject.activeInHierarchy);
            Assert.Equal("导出完成", text.text);
            Assert.Equal("通知", title.text);

            // the callback opens the box again, and it stays open
            ok.onClick.Invoke();
            Assert.Equal(1, closed);
            Assert.True(box.gameObject.activeInHierarchy);
            Assert.Equal("再来一次", text.text);

            ok.onClick.Invoke();
            Assert.Equal(1, closed);
            // The second message had no callback, so the count stays at 1 and the mask hides along
            // with the box.
            Assert.False(mask.gameObject.activeSelf);
        }
        finally
        {
            Object.DestroyImmediate(mask.gameObject);
            UiKit.Set(typeof(MessageBox), "messageBoxInstance", before);
        }
    }
}
