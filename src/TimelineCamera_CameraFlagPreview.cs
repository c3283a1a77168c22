/*
 * Shows a floating preview window in which a second camera shows a camera flag's pose on a
 * RawImage. The user can drag the window around, focus it to send view controls to that camera,
 * and then apply the pose to the flag or restore it. Start wires the buttons and drag events and
 * sets the static instance that UpdateTemproryTex uses to render any flag detail into a texture.
 * While unfocused, FixedUpdate copies the transform bound by bindTransform onto the preview
 * camera. Focusing saves a ViewController snapshot and redirects control to VCTarget, and
 * unfocusing restores that snapshot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TimelineCamera_CameraFlagPreview : RectMonoBehaviour, PreviewCamera, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy. UpdateTemproryTex reads it without a null check, so
    /// that method needs a started instance.
    /// </summary>
    internal static TimelineCamera_CameraFlagPreview m_singletonInstance;

    [System.Obsolete("Dont use this anymore 不再使用此模式,", true)]
    internal static TimelineCamera_CameraFlagPreview singleton { get { return m_singletonInstance; } }

    [SerializeField]
    Color focusedWindowColor = new Color(0, 122.6295f / 255f, 1f);
    [SerializeField]
    Color normalWindowColor = new Color(0.6f, 0.6f, 0.6f);
    [SerializeField, Range(0.005f, 2f)]
    float tweenAnimUISpeed = 0.125f;

    Skybox targetSky;
    Skybox skybox;
    RenderTexture tmp_RT;

    #region References
    [SerializeField]
    Camera targetCamera;
    [SerializeField]
    Camera contributeCamera;
    [SerializeField]
    RawImage targetDisplay;

    [SerializeField]
    Button closeBtn;
    [SerializeField]
    DragableGraphic backGroundGraphic;

    [SerializeField]
    Button restore;

    [SerializeField]
    Button apply;

    [SerializeField]
    Text field;
    #endregion

    /// <summary>
    /// Points the preview camera at tex, moves it to the detail's pose, renders one frame and
    /// restores the previous target texture. The camera's transform is left at the detail's pose.
    /// </summary>
    internal static void UpdateTemproryTex(RenderTexture tex, Timeline_Camera.FlagsDetail detail)
    {
        if (!m_singletonInstance.targetCamera)
        {
            return;
        }

        Camera cam = m_singletonInstance.targetCamera;
        RenderTexture tmpTex = cam.targetTexture;
        cam.targetTexture = tex;

        Transform camTrans = cam.transform;
        camTrans.position = detail.position;
        camTrans.rotation = detail.rotation;


        cam.Render();
        cam.targetTexture = tmpTex;
    }

    override protected void Start()
    {
        base.Start();
        m_singletonInstance = this;
        closeBtn.onClick.AddListener(SetOff);
        // Hides the window right after the instance is registered, so static rendering still works
        // while nothing is shown until SetOn.
        SetOff();
        restore.onClick.AddListener(restoreOriPositionClick);
        apply.onClick.AddListener(applyButtonClicked);
        Vector2 pos = Rect.anchoredPosition;
        pos.x = -50;
        // For example, on a 1080-pixel-tall screen with a 300-tall rect, y = 1080 - 300 - 160 =
        // 620.
        pos.y = (Screen.height - Rect.rect.size.y) - 160;
        Rect.anchoredPosition = pos;

        backGroundGraphic.onBeginDrag.AddListener(beginDragMove);
        backGroundGraphic.onDraging.AddListener(onDragMoving);
        backGroundGraphic.onPointerDown.AddListener(activeWindow);
        backGroundGraphic.onBeginDrag.AddListener(activeWindow);
        backGroundGraphic.onDraging.AddListener(activeWindow);

        DragableGraphic displayDraggableRaw = targetDisplay.GetComponent<DragableGraphic>();
        if (displayDraggableRaw)
        {
            displayDraggableRaw.onBeginDrag.AddListener(dragChangeCameraBegin);
            displayDraggableRaw.onDraging.AddListener(dragChangeCamera);
            displayDraggableRaw.onPointerDown.AddListener(activeWindow);
            displayDraggableRaw.onBeginDrag.AddListener(activeWindow);
            displayDraggableRaw.onDraging.AddListener(activeWindow);

            // Returns pointerStay, isPointerDown and isDraging. Callers only read index 0, so the
            // one-element false array below is enough as a fallback.
            checkDisplayGraphicPointerStatus = delegate
            {
                return new bool[]
                    {
                      displayDraggableRaw.pointerStay,
                      displayDraggableRaw.isPointerDown,
                      displayDraggableRaw.isDraging
                    };
            };
        }
        else
        {
            checkDisplayGraphicPointerStatus = delegate
            {
                return new bool[1] { false };
            };
        }


        // The focus predicate also requires the pointer over the display, so view controls act on
        // this camera only while the window is focused and hovered. The pointer state comes from
        // checkDisplayGraphicPointerStatus, which reports false when the display has no DragableGraphic.
        VCTarget = new ViewControlTarget(targetCamera.transform, delegate() { return windowFocused && checkDisplayGraphicPointerStatus()[0]; });
        VCTarget.Input = new Timeline_CameraFlagTracerInput(this.backGroundGraphic, displayDraggableRaw);
        backGroundGraphic.graphic.color = Color.white;
        // windowFocused is still false here, and SetOff's deactiveWindow did nothing, so this
        // explicit call applies the unfocused state: RestoreSnap, no specialTarget and the normal
        // color.
        onWindowFocusStatusChanged();
        
    }

    override protected void OnDestroy()
    {
        base.OnDestroy();
        m_singletonInstance = null;
    }


    float activeTime;
    bool windowFocused = false;
    private System.Func<bool[]> checkDisplayGraphicPointerStatus;

    private void Update()
    {
        // A press anywhere outside this window, its background and its display drops focus.
        if (windowFocused && !pointerEnter && UserInputUtility.GetDown(0) && !backGroundGraphic.pointerStay && !checkDisplayGraphicPointerStatus()[0])
        {
            deactiveWindow();
        }
    }

    Vector2 beginAnchorPosition;

    private void FixedUpdate()
    {
        if (!windowFocused)
        {
            // When focused, the camera is not pulled back, so view controls can move it freely.
            SyncTransform(TargetTrans);
        }


        checkTimeChangeAnimate();
    }
    void checkTimeChangeAnimate()
    {
        // Hides the window unless SetOn is called again within 0.3 of Player.Time. For example, if
        // activeTime is 5.0, the window closes at 5.31. Because of Abs, moving the time back more
        // than 0.3 also closes it.
        if (Mathf.Abs(Player.Time.time - activeTime) > 0.3f)
        {
            SetOff();

        }
    }
    public void SetOn()
    {
        activeTime = Player.Time.time;
        gameObject.SetActive(true);
        Vector2 anchoredPos = Rect.anchoredPosition;
        // On a 1920-wide screen with a 400-wide rect, x is clamped to [-1510, -30]. Below, y is
        // kept between 100 and the screen height minus the rect height minus 10.
        anchoredPos.x = Mathf.Clamp(anchoredPos.x, Rect.rect.size.x - Screen.width + 10, -30);
        anchoredPos.y = Mathf.Clamp(anchoredPos.y, 100, (Screen.height - Rect.rect.size.y) - 10);
        Rect.anchoredPosition = anchoredPos;
        // Each SetOn call also drops focus.
        deactiveWindow();
    }

    public void SetOff()
    {
        gameObject.SetActive(false);
        deactiveWindow();
    }

    Timeline_CameraFlagVisibleModel Reference;

    /// <summary>
    /// Reference is what the apply and restore buttons act on.
    /// </summary>
    public void bindTransform(Timeline_CameraFlagVisibleModel source)
    {
        TargetTrans = source.transform;
        Reference = source;
    }


    public void SyncTransform(Transform source)
    {
        Transform trans = targetCamera.transform;
        trans.position = source.position;
        trans.rotation = source.rotation;
    }

    #region Interfaces


    public Transform TargetTrans { get; private set; }

    #endregion

    #region Callbacks

    void applyButtonClicked()
    {
        // Writes the preview camera's current pose into the flag model, then flushes it.
        Reference.SyncTransform(targetCamera.transform);
        Reference.Flush();
    }

    void restoreOriPositionClick()
    {
        // Passes the model's Source to the same ViewController call that focusing uses with
        // VCTarget.Target.
        ViewController.ReasignVcDetail(Reference.Source);
    }

    #endregion

    #region Dragging

    void beginDragMove(DragableGraphic s, PointerEventData eventData)
    {
        beginAnchorPosition = Rect.anchoredPosition;
    }

    void onDragMoving(DragableGraphic s, PointerEventData eventData)
    {
        // The delta is measured from the press point, not from the last frame, so it is added to
        // the position captured in beginDragMove. A press at (100,100) that is now at (130,90)
        // moves the window by (30,-10).
        Vector2 delta = eventData.position - eventData.pressPosition;
        Rect.anchoredPosition = beginAnchorPosition + delta;
    }

    #endregion

    #region Window Status

    ViewControlTarget VCTarget;

    void activeWindow(DragableGraphic obj, PointerEventData ev)
    {
        // The guard makes each real focus change run TakeSnap or RestoreSnap once, so the two stay
        // paired.
        if (windowFocused == false)
        {
            windowFocused = true;

            onWindowFocusStatusChanged();
        }
    }

    void deactiveWindow()
    {
        if (windowFocused)
        {
            windowFocused = false;
            onWindowFocusStatusChanged();
        }
    }



    void onWindowFocusStatusChanged()
    {
        if (windowFocused == true)
        {
            // The snapshot is taken before ViewController is redirected, so the later RestoreSnap
            // returns the view it had before focus.
            ViewController.TakeSnap();
            ViewController.ReasignVcDetail(VCTarget.Target);
            ViewController.specialTarget = VCTarget;
            backGroundGraphic.graphic.CrossFadeColor(focusedWindowColor, tweenAnimUISpeed, true, false);
        }
        else
        {
            ViewController.RestoreSnap();
            ViewController.specialTarget = null;
            backGroundGraphic.graphic.CrossFadeColor(normalWindowColor, tweenAnimUISpeed, true, false);
        }
    }
    #endregion


    #region Drag Pixel Input

    void dragChangeCameraBegin(DragableGraphic sender, UnityEngine.EventSystems.PointerEventData ev)
    {
    }

    void dragChangeCamera(DragableGraphic sender, UnityEngine.EventSystems.PointerEventData ev)
    {
    }


    #endregion

    /// <summary>
    /// Set by the pointer enter and exit handlers. Update reads it to tell a press on this window
    /// from a press elsewhere.
    /// </summary>
    bool pointerEnter = false;
    public void OnPointerExit(PointerEventData eventData)
    {
        pointerEnter = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerEnter = true;
    }
}
