using UnityEngine.UI;
using Xunit;
using ZenFulcrum.EmbeddedBrowser;

public partial class StartTests
{
    // Sign-in stays in force from the started editor: Login opens the login window and signs nobody in, and a
    // password it remembers is stored encrypted; with nobody signed in the TTS button asks for a login instead of
    // opening the TTS window; Logout leaves nobody signed in.
    [Fact]
    public void LoginAndTheTTSButtonOpenTheLoginWindowAndNobodyIsSignedInAndARememberedPasswordIsEncrypted()
    {
        Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "login window", "password encrypted", "login window", "no TTS window", "signed out" },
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
            // the page's "remember the password": kept encrypted, and read back as the page gave it
            var config = typeof(Vision.MovieDirector.Editor).GetNestedType("Config", System.Reflection.BindingFlags.NonPublic);
            var stored = (string)UiKit.Call(config, "Read", "atoPwcode");
            UiKit.Call(VisionGlobalCanvas.LoginWindow, "remenberPasswdCallback", new JSONNode("pa55word"));
            if (!((string)UiKit.Call(config, "Read", "atoPwcode")).Contains("pa55word") && (string)UiKit.Call(config, "GetLoginPwd") == new JSONNode("pa55word").AsJSON)
                seen.Add("password encrypted");
            UiKit.Call(config, "Write", "atoPwcode", stored);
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
