/*
 * Older panel that shows the main camera's render inside a RawImage and registers itself as a
 * notification mediator. Its visibility follows a static flag set through markActived. The flag
 * can be set before the panel exists, and Start applies it. When shown, the main camera renders
 * into a temporary RenderTexture sized to the graphic. When hidden, the camera goes back to
 * drawing on screen and the scene rect is marked for redraw.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TalbevikCor.MVC.Patterns;
using TalbevikCor.MVC.Interfaces;

[Obsolete("使用新的UI去控制, CameraEditorBehaviour")]
public class CameraEditorPanel : MonoBehaviour, IMediator
{
    /// <summary>
    /// Assigned in Start. Until then, markActived only stores the flag.
    /// </summary>
    internal static CameraEditorPanel singleton;
    public string mediatorName { get; set; } = "CameraEditorPanel";

    [SerializeField]
    private Button CloseBtn;
    [SerializeField]
    private CameraEditorQuickCreateGraphic quickCreate;
    [SerializeField]
    private UserHoveredObject timelineContent;
    [SerializeField]
    private RawImage graphic;
    private RenderTexture rt;
    /// <summary>
    /// Static so a state requested before the panel starts is not lost.
    /// </summary>
    private static bool singleActivedState;

    [SerializeField]
    private CameraEditorTimeRepresent process;

    // Start is called before the first frame update
    void Start()
    {
        // Listeners are hooked and the singleton is assigned before onStateChanged, so the stored
        // flag is applied last with everything in place.
        Vision.MovieDirector.Notification.instance.RegisterMediator(this);
        singleton = this;
        timelineContent.OnStatesChanged.AddListener(timelineContentHoverStateChanged);
        CloseBtn.onClick.AddListener(closeCameraEditorPanel);
        onStateChanged();
    }

    /// <summary>
    /// The quick-create control is visible only while the timeline content is hovered.
    /// </summary>
    private void timelineContentHoverStateChanged(bool arg0)
    {
        quickCreate.SetActive(arg0);
    }

    // Update is called once per frame
    void Update()
    {
        if (quickCreate && quickCreate.gameObject.activeInHierarchy)
        {
            // Tracks the mouse x position, shifted left by the 25 pixel offset from getMousePx,
            // while keeping y at 0.
            quickCreate.Rect.anchoredPosition = new Vector2(getMousePx(), 0);
        }
    }
    void onStateChanged()
    {
        if (singleActivedState)
        {
            SetActive(true);
        }
        else
        {
            SetActive(false);
        }
    }
    float getMousePx()
    {
        return UserInputUtility.MousePositionv2.x - 25;
    }

    void closeCameraEditorPanel()
    {
        VAEditor.Enable();
    }
    internal void SetActive(bool v)
    {
        // Acts only on a real change, so repeated calls neither re-point the camera nor trigger
        // another redraw.
        if (gameObject.activeInHierarchy != v)
        {
            gameObject.SetActive(v);
            if (v)
            {
                onEditorEnabled();
            }
            else
            {
                // Returns the main camera to the screen and asks the scene rect to redraw.
                Camera.main.targetTexture = null;
                SceneMainRectToCamera.MarkNeedsToRedrawRect();
            }
        }

    }
    void OnDestroy()
    {
        try
        {
            // Gives the temporary texture back to Unity's pool; any exception is swallowed.
            RenderTexture.ReleaseTemporary(rt);
        }
        catch
        {
        }
    }
    void onEditorEnabled()
    {
        // The texture is created once, on the first enable, from the graphic's size at that
        // moment. For example, an 800x450 rect gives an 800x450 ARGB64 target with 24-bit depth
        // and 4x MSAA.
        if (!rt)
        {
            Vector2 wh = graphic.rectTransform.rect.size;
            RenderTextureDescriptor desciptor = new RenderTextureDescriptor((int)wh.x, (int)wh.y, RenderTextureFormat.ARGB64, 24);
            desciptor.sRGB = true;
            desciptor.msaaSamples = 4;
            desciptor.shadowSamplingMode = UnityEngine.Rendering.ShadowSamplingMode.RawDepth;
            rt = RenderTexture.GetTemporary(desciptor);
            rt.filterMode = FilterMode.Point;
            rt.wrapMode = TextureWrapMode.Clamp;
            graphic.texture = rt;
        }
        // The full viewport is used so the whole texture is filled.
        Camera.main.targetTexture = rt;
        Camera.main.rect = new Rect(Vector2.zero, Vector2.one);
    }

    internal static void markActived(bool v)
    {
        singleActivedState = v;
        if (singleton)
        {
            singleton.onStateChanged();
        }
    }

    public string[] listNotificationInterests()
    {
        return new string[]
        {
            "ChangeTimeRulerScale"
        };
    }

    /// <summary>
    /// Only the single name listed by listNotificationInterests is handled; other names fall
    /// through.
    /// </summary>
    public void HandleNotification(Notification notification)
    {
        var name = notification.name;
        switch (name)
        {
            case "ChangeTimeRulerScale":
                RedrawTimeline();
                break;
        }
    }

    private void RedrawTimeline()
    {
        return;
    }

    public void SendNotification(string name, object data)
    {
        TalbevikDebug.NotImplementedException();
    }
}
