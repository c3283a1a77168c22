/*
 * Offers frame-rate choices as Inspector-configured toggles, each tied to a FrameRate value and a
 * required user type. When a toggle turns on, the choice is checked against login and account
 * privilege and reset to the default rate if it is not allowed. GetFrameRate applies the same
 * check when read and falls back to the default.
 */
using TalbevikCor.Win32;
using RenderHeads.Media.AVProMovieCapture;
using System;
using UnityEngine;
using UnityEngine.UI;

public class VideoOutputWindowFPSProvider : MonoBehaviour
{
    static internal CaptureBase.FrameRate defaultFrameRate = CaptureBase.FrameRate._25fps;
    [Serializable]
    public struct frameRateToggle
    {
        [HideInInspector]
        public string toggleName;
        public CaptureBase.FrameRate frameRate;
        public Toggle toggle;
        public int userType;
        /// <summary>
        /// Entries made with this constructor require user type 2 and have no toggle yet. Inspector
        /// entries keep whatever is serialized.
        /// </summary>
        public frameRateToggle(CaptureBase.FrameRate res)
        {
            this.frameRate = res;
            this.toggleName = res.ToString();
            this.toggle = null;
            userType = 2;
        }
    }


    [SerializeField]
    frameRateToggle[] FPSs;



    // Start is called before the first frame update
    void Start()
    {
        for (int index = 0; index < FPSs.Length; index++)
        {
            FPSs[index].toggle.onValueChanged.AddListener(TestToggleAuthFallback);
        }
        SetDefaultFrameRate();
    }

    private void OnEnable()
    {
        if (EvravelLoginWindow.SigninedUser == null || EvravelLoginWindow.SigninedUser.Type == "0")
        {
            print("Run limited");
        }
    }

    /// <summary>
    /// Only the turning-on event is checked. User type 0 skips both checks. Otherwise, not being
    /// logged in resets to the default and asks for login, and lacking the privilege resets to the
    /// default and shows an upgrade message.
    /// </summary>
    private void TestToggleAuthFallback(bool arg0)
    {
        if (arg0)
        {
            frameRateToggle fps = firstActive();
            if (fps.userType > 0)
            {
                if (!EvravelLoginWindow.isLogin)
                {
                    SetDefaultFrameRate();
                    EvravelLoginWindow.NeedsLogin();
                    return;
                }
                if (!EvravelLoginWindow.isUserPrivilege(fps.userType))
                {
                    SetDefaultFrameRate();
                    TalbevikCor.Win32.MessageBox.ShowTopMost("请先升级账户来使用此高帧率模式");
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first entry whose toggle is on, or a default struct with a null toggle and user
    /// type 0 when none is on.
    /// </summary>
    private frameRateToggle firstActive()
    {
        for (int i = FPSs.Length, index = 0; index < i; index++)
        {
            if (FPSs[index].toggle.isOn == true)
                return FPSs[index];
        }
        return default;
    }

    /// <summary>
    /// The null toggle from firstActive fails the first test, so having no selection also yields
    /// the default rate.
    /// </summary>
    public CaptureBase.FrameRate GetFrameRate()
    {
        var fps = firstActive();
        if (fps.toggle && EvravelLoginWindow.isUserPrivilege(fps.userType))
            return fps.frameRate;
        SetDefaultFrameRate();//避免异常
        TalbevikDebug.LogEditor("fallback fps 25", Color.grey);
        return defaultFrameRate;
    }

    /// <summary>
    /// Turns on the first entry that matches the default rate, which raises that toggle's
    /// onValueChanged listeners. Nothing changes if no entry has the default rate.
    /// </summary>
    private void SetDefaultFrameRate()
    {
        for (int i = 0; i < FPSs.Length; i++)
            if (FPSs[i].frameRate == defaultFrameRate)
            {
                FPSs[i].toggle.isOn = true;
                break;
            }
    }
}
