using UnityEngine.UI;
using Xunit;

public partial class StartTests
{
    // Sign-in stays in force from the started editor: Login opens the login window and signs nobody in; with nobody
    // signed in the TTS button asks for a login instead of opening the TTS window; Logout leaves nobody signed in.
    [Fact]
    public void LoginAndTheTTSButtonOpenTheLoginWindowAndNobodyIsSignedIn()
    {
        Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "login window", "login window", "no TTS window", "signed out" },
            InOwnDomain<StartProbe>(probe => probe.SignIn()));
    }

    public partial class StartProbe
    {
        public string[] SignIn()
        {
            VisionStart.SetUp();
            Frames(90);
            VisionGlobalCanvas.Login();
            Frames(5);
            if (VisionGlobalCanvas.LoginWindow.gameObject.activeSelf && EvravelLoginWindow.SigninedUser == null) seen.Add("login window");
            VisionGlobalCanvas.LoginWindow.Deactive();
            ((Button)UiKit.Get(UnityEngine.Object.FindObjectOfType<FunctionButtons>(), "tts")).onClick.Invoke();
            Frames(5);
            if (VisionGlobalCanvas.LoginWindow.gameObject.activeSelf) seen.Add("login window");
            if (VisionGlobalCanvas.TTSWindow == null) seen.Add("no TTS window");
            UiKit.Call(typeof(VisionGlobalCanvas), "Logout");
            if (EvravelLoginWindow.SigninedUser == null) seen.Add("signed out");
            return Frames(5) ? seen.ToArray() : new[] { error };
        }
    }
}
