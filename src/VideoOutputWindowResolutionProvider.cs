/*
 * Supplies the video frame size from a set of resolution toggles, each carrying a required user
 * type, plus two text fields used when the Custom option is on. Toggle listeners show or hide
 * those fields and reset a choice the user may not use to the default 768x576 entry. GetVideoSize
 * resolves the current choice through the same privilege check, then maps the preset to pixel
 * dimensions or reads the custom fields.
 */
using TalbevikCor.Win32;
using RenderHeads.Media.AVProMovieCapture;
using System;
using UnityEngine;
using UnityEngine.UI;

public class VideoOutputWindowResolutionProvider : MonoBehaviour
{
    static internal CaptureBase.Resolution defaultResolution = CaptureBase.Resolution._768x576;
    [Serializable]
    public struct resolutionToggle
    {
        [HideInInspector]
        public string toggleName;
        public CaptureBase.Resolution resolution;
        public Toggle toggle;
        public int userType;
        public resolutionToggle(CaptureBase.Resolution res)
        {
            this.resolution = res;
            this.toggleName = res.ToString();
            this.toggle = null;
            userType = 2;
        }
    }

    [SerializeField]
    resolutionToggle[] toggles;

    [SerializeField]
    InputField inputx;
    [SerializeField]
    InputField inputy;

    private GameObject inputModule;

    // Start is called before the first frame update
    void Start()
    {
        // The custom width and height fields share a parent object, which is hidden until the
        // Custom toggle turns on.
        inputModule = inputx.transform.parent.gameObject;
        inputModule.gameObject.SetActive(false);
        for (int index = 0; index < toggles.Length; index++)
        {
            // Both listeners run for every toggle. The custom-input listener is registered first,
            // so visibility updates before the privilege check may switch the choice back.
            toggles[index].toggle.onValueChanged.AddListener(EnableCustomResInputIfIsCustomResolution);
            toggles[index].toggle.onValueChanged.AddListener(TestToggleAuthFallback);
        }
        SetDefaultFreeResolution();
    }

    /// <summary>
    /// Same rules as the frame-rate check. User type 0 passes; otherwise a missing login or
    /// privilege resets to the default entry and shows a login request or upgrade message.
    /// </summary>
    private void TestToggleAuthFallback(bool arg0)
    {
        if (arg0)
        {
            resolutionToggle toggle = firstActive();
            if (toggle.userType > 0)
            {
                if (!EvravelLoginWindow.isLogin)
                {
                    SetDefaultFreeResolution();
                    EvravelLoginWindow.NeedsLogin();
                    return;
                }
                if (!EvravelLoginWindow.isUserPrivilege(toggle.userType))
                {
                    SetDefaultFreeResolution();
                    TalbevikCor.Win32.MessageBox.ShowTopMost("请先升级账户来使用高分辨率");
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first entry whose toggle is on, in array order, or a default struct with a null
    /// toggle and user type 0.
    /// </summary>
    private resolutionToggle firstActive()
    {
        for (int i = toggles.Length, index = 0; index < i; index++)
        {
            if (toggles[index].toggle.isOn == true)
                return toggles[index];
        }
        return default;
    }

    /// <summary>
    /// Reacts only to a toggle turning on, then shows the inputs exactly when the Custom entry's
    /// toggle is on. With no Custom entry, the inputs stay as they are.
    /// </summary>
    private void EnableCustomResInputIfIsCustomResolution(bool val)
    {
        if (val == true)
            for (int i = 0; i < toggles.Length; i++)
            {
                var toggle = toggles[i];
                if (toggle.resolution == CaptureBase.Resolution.Custom)
                {
                    inputModule.gameObject.SetActive(toggle.toggle.isOn);
                    break;
                }
            }
    }

    /// <summary>
    /// A null toggle and a missing privilege both reset the choice and return 768x576.
    /// </summary>
    private CaptureBase.Resolution actived()
    {
        var toggle = firstActive();
        if (toggle.toggle && EvravelLoginWindow.isUserPrivilege(toggle.userType))
            return toggle.resolution;
        SetDefaultFreeResolution();
        TalbevikDebug.LogEditor("fallback resolution 576p", Color.grey);
        return defaultResolution;
    }

    private void SetDefaultFreeResolution()
    {
        for (int i = 0; i < toggles.Length; i++)
            if (toggles[i].resolution == defaultResolution)
            {
                toggles[i].toggle.isOn = true;
                break;
            }
    }

    /// <summary>
    /// For example, a permitted 1920x1080 toggle gives (1920, 1080), and Custom with the fields
    /// '1000' and 'x' gives (1000, 576). Any enum value not listed yields 1280x720.
    /// </summary>
    public Vector2Int GetVideoSize()
    {
        switch (actived())
        {
            case CaptureBase.Resolution._3840x2160:
                return new Vector2Int(3840, 2160);
            case CaptureBase.Resolution._1920x1080:
                return new Vector2Int(1920, 1080);
            case CaptureBase.Resolution._1280x720:
                return new Vector2Int(1280, 720);
            case CaptureBase.Resolution._768x576:
                return new Vector2Int(768, 576);
            case CaptureBase.Resolution._2560x1440:
                return new Vector2Int(2560, 1440);
            case CaptureBase.Resolution.Custom:
                return new Vector2Int(GetWidth(), GetHeight());
            default:
                return new Vector2Int(1280, 720);
        }
    }

    public int GetWidth()
    {
        // Falls back to the default width on empty or non-numeric text. It is only called when the Custom option is chosen.
        int width;
        return int.TryParse(inputx.text, out width) ? width : 768;
    }

    /// <summary>
    /// Any text that parses as an integer is returned unchanged, zero and negatives included. Other
    /// text gives 576.
    /// </summary>
    public int GetHeight()
    {
        int height;
        return int.TryParse(inputy.text, out height) ? height : 576;
    }
}
