using UnityEngine.UI;
using Xunit;

// The finish button stays disabled only for the frames the editor disables it in.
[Collection("UnityEngine loop")]
public class EditorFinishedButtonTests
{
    [Fact]
    public void DisableHoldsOnlyForTheFramesItIsCalledIn()
    {
        var button = UiKit.Add<Button>("finish");
        button.gameObject.AddComponent<EditorFinishedButton>();
        try
        {
            EditorFinishedButton.Disable();
            Assert.False(button.interactable);
            FrameKit.Frames(1);
            Assert.False(button.interactable);
            FrameKit.Frames(1);
            Assert.True(button.interactable);
        }
        finally
        {
            FrameKit.Destroy(button);
        }
    }
}
