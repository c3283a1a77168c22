/*
 * Hover cursor on the timeline ruler that follows the mouse x, shows the time under it, and
 * creates a camera keyframe on click with the default flag type from the settings. The last
 * instance to start is reachable through the static singleton. It hides itself when the 2D editor
 * is inactive or a video is rendering, and optionally hides the ruler's header pointer while it is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timeline_CameraQuickInstanceButton : RectMonoBehaviour
{
    private static Timeline_CameraQuickInstanceButton singleton;
    RulerHeaderPointer brother;
    [SerializeField]
    private Text timeTexField;
    protected override void Start()
    {
        singleton = this;
        brother = transform.parent.GetComponentInChildren<RulerHeaderPointer>();
        // Graphics ignore raycasts, so the cursor never blocks clicks on the ruler beneath it.
        foreach (var item in transform.GetComponentsInChildren<Graphic>())
        {
            item.raycastTarget = false;
        }
        SetActive(false);
    }

    private void Update()
    {
        // Once deactivated here, Update stops running, so reactivation has to come from outside
        // through GetInstance().SetActive.
        if (!VAEditor2D.Activated || EditorUtil.isVideoRendering)
        {
            SetActive(false);
            return;
        }

        // The mouse x minus the header width is converted to a time minus the offset; markPixel
        // adds the offset back. For example, mouse 300, header 100, 0.05 s per unit and offset 2
        // give markTime 8.
        var markTime = (UserInputUtility.MousePosition.x - Player.ConstHeaderWidth) * Player.AnchoredPosition2Time - Player.Offset;
        var markPixel = (markTime + Player.Offset) * Player.Time2AnchoredPosition;
        var pos = Rect.anchoredPosition; pos.x = markPixel;
        Rect.anchoredPosition = pos;



        if (UserInputUtility.Click)
        {
            CreateFlagAt(markTime);
        }

        if (timeTexField)
        {
            // Whole seconds go through GetTimeString; the fraction is scaled by 0.6, formatted and
            // stripped of its leading character, so 12.5 s gives 0.30 and then ".30".
            timeTexField.text = TimeAndTimeScaleController.GetTimeString((int)markTime) + "<color=#aaa><size=11>" + (markTime % 1 * 0.600f).ToString("0.00").Remove(0, 1) + "</size> /</color>";
        }
    }


    /// <summary>
    /// 内部创建，鼠标在某位置创建相机关键帧时
    /// </summary>
    private void CreateFlagAt(float marktime)
    {
        var cameraflagtype = Vision.MovieDirector.Editor.Setting.QuickCreateCameraDefaultFlag;
        Timeline_Camera.QuickCreatePoint(marktime, cameraflagtype);
    }


    internal static Timeline_CameraQuickInstanceButton GetInstance()
    {
        return singleton;
    }

    public bool SetActive(bool value)
    {
        if (EditorUtil.isVideoRendering)
        {
            value = false;
        }

        // Stays hidden while the left mouse button is held, even when asked to show.
        this.gameObject.SetActive(value && !UserInputUtility.Get(0));

        if (Vision.MovieDirector.Editor.Setting.HideTimelineHandleWhileCreateCameraIconEnabled)
            brother?.gameObject.SetActive(!value);
        // Reports the actual hierarchy state, which is false if a parent is inactive.
        return gameObject.activeInHierarchy;
    }
}
