/*
 * Thumbnail card for a Timeline_CameraFlag2 partner. It renders the keyframe's view into a
 * temporary RenderTexture shown in a RawImage, shows the type label and a 1-based index, and has
 * buttons to switch type, delete, and capture the main camera pose. When it is interactable,
 * clicks and drags are passed to the partner, so dragging the card moves the marker. Hovering
 * reveals the button panel, and every 79th frame the partner is marked dirty.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Vision.MovieDirector;

public class Timeline_CameraFlagTracer : RectMonoBehaviour,
    IRecyclable,

    IPointerClickHandler,
    IBeginDragHandler, IDragHandler, IEndDragHandler
   , IInteractable
   , IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private CanvasGroup extenButtonPanel;
    [SerializeField]
    private RawImage img;


	private bool m_Interactable = true;
    public bool Interactable
    {
        get
        {
            return m_Interactable;
        }

        set
        {
            SetInteractable(value);
        }
    }

    private Timeline_CameraFlag2 partner;
    private RenderTexture m_RT;

    [SerializeField]
    private Timeline_CameraFlagTracerGUIStyle style;

    [SerializeField]
    private Button swBtn;
    [SerializeField]
    private Text indexText;
    private Text btnText;

    [SerializeField]
    private Button delete;
    [SerializeField]
    private Button setfocus;

    protected override void Start()
    {
        base.Start();

        img.raycastTarget = true;
        img.material = Timeline_Camera.GetTraceImageMat();
        // includeInactive is true, so the label is found even when it is hidden.
        btnText = swBtn.GetComponentInChildren<Text>(true);

        swBtn.onClick.AddListener(switchFlagType);
        delete.onClick.AddListener(deleteThisCanvas);

        setfocus.onClick.AddListener(alignCameraPositionWithCurrentview);

    }

    protected override void OnEnable()
    {
        // Each enable starts with the button panel hidden; the null event argument is not read by
        // OnPointerExit.
        OnPointerExit(null);
    }

    private void switchFlagType()
    {
        // Goes through the partner's Flag setter, so icons and the OnSetFlag event update too;
        // anything other than Flash becomes Flash.
        partner.Flag = partner.Flag == CameraFlag.Flash ? CameraFlag.Roaming : CameraFlag.Flash;
        partner.Refresh();
    }

    private void Update()
    {
        // On frames 79, 158 and so on, the partner is dirtied, and its hook then re-renders and
        // repositions this card.
        if (Time.frameCount % 79 == 0)
        {
            partner?.SetDirty();
        }
    }

    internal void SetSelected(bool val)
    {
        if (val)
            style.SetActived();
        else
            style.SetNormal();
    }

    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);

    }

    internal void Refresh()
    {
        // Created once per card from the image's current rect, truncated to ints (160.4×90.7
        // becomes 160×90), with a 32-bit depth buffer, half-float color and 2× MSAA.
        if (!m_RT)
        {
            var size = img.rectTransform.rect.size;
            m_RT = RenderTexture.GetTemporary((int)size.x, (int)size.y, 32, RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.Default, 2, RenderTextureMemoryless.MSAA, VRTextureUsage.None, false);
            img.texture = m_RT;
        }

        // The keyframe's view is rendered into the texture on every Refresh.
        CamerasGroupEditor.UpdateTemproryTex(m_RT, partner.Detail);
        UpdateGUIInfo();
    }

    private void UpdateGUIInfo()
    {
        if (!btnText)
            btnText = swBtn.GetComponentInChildren<Text>(true);

        if (btnText)
            btnText.text = partner.Detail.type == CameraFlag.Flash ? "闪现" : "漫游";
        else Debug.LogError("btn Text Not exist.");
        // Index 0 shows as "1", and an index of -1 would show "0".
        indexText.text = (Timeline_Camera.IndexOf(partner.Detail) + 1).ToString();
    }


    internal void SetParent(Timeline_CameraFlag2 timeline)
    {
        this.partner = timeline;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // While not interactable, clicks and all drag phases are dropped instead of reaching the
        // partner.
        if (!Interactable)
            return;

        this.partner.OnPointerClick(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!Interactable)
            return;
        this.partner.OnEndDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!Interactable)
            return;
        this.partner.OnDrag(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!Interactable)
            return;
        this.partner.OnBeginDrag(eventData);
    }

    public void SetInteractable(bool val)
    {
        m_Interactable = val;
        swBtn.interactable = val;

        // Forces the image to rebuild its masking and material on the next canvas update.
        img.RecalculateMasking();
        img.SetMaterialDirty();
    }

    private void alignCameraPositionWithCurrentview()
    {
        partner.SetCurrentCameraTransform();
    }

    private void deleteThisCanvas()
    {
        partner.deleteCurrent();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The delete button is hidden for locked markers, matching the reduced right-click menu.
        delete.gameObject.SetActive(!partner.lockDragGraphic);
        extenButtonPanel.alpha = 1;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        extenButtonPanel.alpha = 0;
    }
}

/// <summary>
/// Maps the selected and normal looks onto StateableGraphicItem state names.
/// </summary>
public class Timeline_CameraFlagTracerGUIStyle : StateableGraphicItem
{
    public void SetNormal()
    {
        SetState("normal");
    }
    public void SetActived()
    {
        SetState("actived");
    }
}
