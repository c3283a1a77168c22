/*
 * Overlay input that edits a TMP text in place on screen. UpdateText hides the target text, copies
 * its text, font and style into the input field, and aligns this rect over it. Every frame, Update
 * mirrors the input's style and text back onto the target and grows its height to fit. Style,
 * size, alignment, list and colour controls go to Adpter. A click outside the overlay, or SetOff,
 * restores the target's alpha and deactivates the overlay.
 */
using TalbevikCor.Unity;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScreenAreaTextEditor : RectMonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    internal static ScreenAreaTextEditor instance
    { get; private set; }

    public Vector2 AnchorPosition
    {
        get => GetPosition();
        set => SetAnchorPosition(value);
    }
    public Vector2 SizeDelta
    {
        get => GetSize();
        set => SetSize(value);
    }

    public float CanvasScale { get => VisionCanvasScaler.StaticScale; }
    [SerializeField]
    private ScreenAreaTextAlignSetting AlignCtrl;
    [SerializeField]
    private ScreenAreaTextStyleSetting StyleCtrl;

    [SerializeField] private Toggle ListParas;

    [SerializeField] private Button SizeBigger, SizeSmaller;
    [SerializeField] private Button PickColor;
    [SerializeField]
    private TMP_InputField Input;
    private TMP_SelectionCaret caret;
    /// <summary>
    /// 当前正在编辑的Text对象所必须实现的行为类型
    /// </summary>
    public IVisionStringStyleAdapter Adpter;
    private bool IsUpdatingColor;

    protected override void Start()
    {
        base.Start();
        AlignCtrl.OnValueWasSet.AddListener(AlignHasSet);
        StyleCtrl.OnValueChanged.AddListener(StyleHasSet);
        SizeBigger.onClick.AddListener(AddTextFontSize);
        SizeSmaller.onClick.AddListener(RedTextFontSize);
        PickColor.onClick.AddListener(StartPickingColor);
        ListParas.onValueChanged.AddListener(TryListObject);
        Input.onValueChanged.AddListener(TryUpdateTxt);
        // Set before SetOff, which deactivates the object until UpdateText is called.
        instance = this;
        SetOff();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        instance = null;
    }
    private void Update()
    {
        // A click while the pointer is off the overlay, as tracked by the enter and exit handlers,
        // closes it.
        if (UserInputUtility.Click)
        {
            if (!isHovered)
                SetOff();
        }
        if (txtForEditor)
        {
            // Font size is multiplied back by CanvasScale after UpdateText divided it, so 40 at
            // scale 2 shows as 20 in the input and returns as 40.
            CopyStyle(Input.textComponent, txtForEditor, CanvasScale);
            TryUpdateTxt(Input.text);
            Input.verticalScrollbar.value = 0f;
        }
        if (IsUpdatingColor)
        {
            // Colour keeps streaming to Adpter only while the picker exists and is active; once it
            // closes, the flag drops and picking stops.
            IsUpdatingColor = Evravel.ColorPicker.Picker && Evravel.ColorPicker.Picker.gameObject.activeInHierarchy;
            if (IsUpdatingColor)
            {
                Adpter.SetColor(Evravel.ColorPicker.Picker.GetColor(true));
            }
        }
    }

    public void SetOff()
    {
        // Restores the target text's alpha before dropping the reference to it.
        ClearTxtForEditObject();
        Input.DeactivateInputField(true);
        txtForEditor = null;
        base.gameObject.SetActive(false);
    }
    /// <summary>
    /// 尝试更新内容，主要监听来自内部输入框的内容。
    /// </summary>
    /// <param name="arg0"></param>
    private void TryUpdateTxt(string arg0)
    {
        if ((bool)txtForEditor)
        {
            txtForEditor.text = arg0;
            // Width is kept, and height becomes the preferred height for the new text. The
            // position moves so the top edge stays fixed: height 100 to 140 with pivot y 0.5 gives
            // an offset of 40 * -0.5 = -20, so the top stays at anchored + 50.
            var cache = txtRect.rect.size;
            var size = txtForEditor.GetPreferredValues(arg0, cache.x, cache.y);
            var calSize = new Vector2(cache.x, size.y);
            var centerOffset = txtRect.pivot;
            var deltaSize = calSize - cache;
            var moveOffset = new Vector2(deltaSize.x * centerOffset.x, deltaSize.y * (centerOffset.y - 1f));
            txtRect.sizeDelta = calSize;
            var anchorPoint = txtRect.anchoredPosition;
            anchorPoint += moveOffset;
            txtRect.anchoredPosition = anchorPoint;
            // Re-aligns the overlay with the resized target.
            CloneTextRectDetail();
        }
    }

    /// <summary>
    /// 记录大小。
    /// </summary>
    public void RecordSize()
    {
        // Must be called before SetLength, which works relative to these saved values.
        width = Rect.sizeDelta.x;
        anchorOrigin = Rect.anchoredPosition;
    }

    /// <summary>
    /// 通过宽度的偏量值，设置大小。
    /// </summary>
    public void SetLength(float value)
    {
        var size = Rect.sizeDelta;
        size.x = width + value;
        // Example: recorded width 200 and value 40 give a width of 240 and shift the position
        // right by 20.
        size.x = Mathf.Clamp(size.x, 10, 32767);
        Rect.sizeDelta = size;
        Rect.anchoredPosition = anchorOrigin + new Vector2(value / 2f, 0);
    }

    /// <summary>
    /// 通过数据引用和目标矩形对象，编辑Txt对象，屏幕编辑文本对象。
    /// </summary>
    /// <param name="txt"></param>
    /// <param name="rect"></param>
    public void Edit(TMP_Text txt, RectTransform rect = null)
    {
        UpdateText(txt, rect);
    }
    private void CopyStyle(TMP_Text from, TMP_Text to, float scale)
    {
        to.fontSize = from.fontSize * scale;
        to.color = from.color;
    }
    /// <summary>
    /// 编辑对象的次级方法。
    /// </summary>
    /// <param name="txt"></param>
    /// <param name="rect"></param>
    public void UpdateText(TMP_Text txt, RectTransform rect = null)
    {
        if (rect == null) rect = txt.rectTransform;
        base.gameObject.SetActive(true);
        // The target is hidden instantly, and the overlay input shows its text while editing.
        txt.CrossFadeAlpha(0f, 0f, true);
        // Any previous target is restored and cleared first, so the onValueChanged raised by
        // assigning Input.text finds no target and doesn't write into the old text.
        if (txtForEditor)
        {
            ClearTxtForEditObject();
        }
        Input.text = txt.text;
        var inputText = Input.textComponent;
        inputText.font = txt.font;
        CopyStyle(txt, inputText, 1 / CanvasScale);
        txtForEditor = txt;
        txtRect = rect;
        CloneTextRectDetail();
        Input.ActivateInputField();
    }
    /// <summary>
    /// 克隆文本对象Rect样式到编辑对象上。
    /// </summary>
    private void CloneTextRectDetail()
    {
        // AnchorPosition and SizeDelta go through the scaled setters rather than being copied
        // straight.
        Rect.anchorMax = txtRect.anchorMax;
        Rect.anchorMin = txtRect.anchorMin;
        Rect.pivot = txtRect.pivot;
        AnchorPosition = txtRect.anchoredPosition;
        SizeDelta = txtRect.sizeDelta;
    }

    private void ClearTxtForEditObject()
    {
        txtForEditor?.CrossFadeAlpha(1, 0f, true);
        txtForEditor = null;
    }
    private void UpdateInputCaret()
    {
        if (!caret)
        {
            caret = FindObjectOfType<TMP_SelectionCaret>();
            print(caret);
            return;
        }
        RectTransform rect = caret.rectTransform;
        rect.SetParent(Input.transform);
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.pivot = Vector2.zero;
        rect.offsetMax = rect.offsetMin = Vector2.zero;
    }
    /// <summary>
    /// 获取位置值。
    /// </summary>
    public Vector2 GetPosition()
    {
        // Example: anchoredPosition (100, 200) at scale 2 gives (210, 390).
        var listedPos = (Rect.anchoredPosition + new Vector2(5, -5)) * CanvasScale;
        return listedPos;
    }
    /// <summary>
    /// 获取大小。
    /// </summary>
    public Vector2 GetSize()
    {
        // Example: sizeDelta (110, 60) at scale 2 gives (200, 100).
        var listedSize = (Rect.sizeDelta - Vector2.one * 10) * CanvasScale;
        return listedSize;
    }
    /// <summary>
    /// 实际设置大小的方法
    /// </summary>
    public void SetSize(Vector2 size)
    {
        // Example: size (200, 100) at scale 2 gives (100, 55).
        Rect.sizeDelta = (size + Vector2.up * 10) / CanvasScale;
    }
    /// <summary>
    /// 实际设置位置的方法。
    /// </summary>
    public void SetAnchorPosition(Vector2 position)
    {
        // Example: position (210, 390) at scale 2 gives (102.5, 197.5).
        Rect.anchoredPosition = (position + new Vector2(-5, 5)) / CanvasScale;
    }

    private void TryListObject(bool arg0)
    {
        // Assigning ListParas.isOn raises onValueChanged again, and lockToggle stops that
        // re-entry. The toggle ends at whatever Adpter.ListObject returns, and exceptions are
        // swallowed before the guard is released.
        if (lockToggle) return;
        lockToggle = true;
        try
        {
            ListParas.isOn = Adpter.ListObject(arg0);
        }
        catch { }
        lockToggle = false;
    }
    private void StartPickingColor()
    {
        IsUpdatingColor = true;
    }
    private void RedTextFontSize()
    {
        SetSizeValue(-1);
    }
    private void AddTextFontSize()
    {
        SetSizeValue(1);
    }
    /// <summary>
    /// Steps the font size by one through Adpter for the bigger and smaller buttons.
    /// </summary>
    private void SetSizeValue(float value)
    {
        Adpter.AddSize(value);
    }
    private void StyleHasSet()
    {
        Adpter.SetTextStyle(StyleCtrl.Style);
    }
    private void AlignHasSet()
    {
        Adpter.SetAlign(AlignCtrl.Alignment);
    }
    /// <summary>
    /// 对象的矩形区域用于构建编辑文本的矩形区域。
    /// </summary>
    [System.Obsolete("res",true)]
    public void SyncRect(RectTransform rect)
    {
        if ((bool)rect)
        {
            rect.pivot = Vector2.up;
            rect.anchorMax = rect.anchorMin = Vector2.up;
            AnchorPosition = rect.anchoredPosition;
        }
    }

    /// <summary>
    /// 是否使用对应的html-tag包围此内容
    /// </summary>
    internal static bool SealWith(string ori, string tag)
    {
        // Null or empty content never counts as wrapped, and an empty tag always matches. Example:
        // "<b>hi</b>" with tag "b" returns true.
        if (string.IsNullOrEmpty(ori))
            return false;
        if (string.IsNullOrEmpty(tag))
            return true;
        return ori.StartsWith($"<{tag.ToLower()}") && ori.EndsWith($"</{tag}>");
    }
    bool isHovered;
    TMP_Text txtForEditor;
    RectTransform txtRect;
    float width;
    Vector2 anchorOrigin;
    public void OnPointerEnter(PointerEventData eventData)
    {
        isHovered = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHovered = false;
    }
    bool lockToggle;
}
