/*
 * Overlays a timeline key with two drag handles and turns handle drags into a resized box plus a
 * start, end and duration readout. SetOn attaches to a key and copies its rect. Each handle drag
 * is clamped by GetRange and then calls SetDirty, which locks the key's location; the next
 * FixedUpdate recomputes width, times and position in Clear. Pressing button 0 records the box
 * geometry, and releasing it snaps the handles back to their markers and unlocks the key. The
 * overlay detaches and hides once neither it nor its key is under the pointer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class TimelineChannelKeySizeFilter : MonoBehaviour,  ICursorDescriptionDriver, IPointerEnterHandler, IPointerExitHandler
{
    public Vector2Int Size { get; private set; } = new Vector2Int(320, 45);

    [SerializeField] RectTransform Rect;

    [SerializeField] RectTransform left;
    [SerializeField] RectTransform right;

    /// <summary>
    /// Marker transforms the handles snap back to on release; their x positions at Start are also
    /// Allow's baseline.
    /// </summary>
    [SerializeField] RectTransform leftc;
    [SerializeField] RectTransform rightc;

    [SerializeField] Text txt;
    [SerializeField] CanvasGroup group;

    [SerializeField] RectTransform txtRoot;

    /// <summary>
    /// Set by SetDirty during a drag and consumed by the next FixedUpdate.
    /// </summary>
    bool isDirty;
    /// <summary>
    /// Marks an attach or drag since the last release, so OnPointerRelease resets handles and
    /// unlocks only once.
    /// </summary>
    bool isUpdate;
    /// <summary>
    /// Id of the handle last dragged; id 1 mirrors the horizontal shift in Clear.
    /// </summary>
    int dragButton;

    RectTransform m_Rect;

    TimelineChannelKeyBase key;

    float prefferWidth;

    /// <summary>
    /// Box position and size captured at button press; Clear offsets from these, so each drag's
    /// shift is relative to the press.
    /// </summary>
    Vector2 REC_anchorPosition;
    Vector2 REC_anchorSize;

    /// <summary>
    /// True while the pointer is over the overlay, which keeps TrySetOff and CheckKeyState from
    /// switching it off.
    /// </summary>
    bool stay = false;

    private float leftOri;
    private float rightOri;

    private void Start()
    {
        m_Rect = transform as RectTransform;

        leftOri = leftc.position.x;
        rightOri = rightc.position.x;
        OnPointerRelease();
    }

    public enum TimelineCtrlState
    {
        None = -1,
        Hover = 0,
        Selected = 1,
        Resizing = 2,
    }

    /// <summary>
    /// Same as SetOn: ignored while a key is attached, so SetOff must run before switching to
    /// another key.
    /// </summary>
    internal void SetObject(TimelineChannelKeyBase key)
    {
        if (this.key) return;
        this.key = key;
        ResetGraphicLocation();
        gameObject.SetActive(true);
        isUpdate = true;
        OnPointerRelease();
    }

    void Update()
    {
        if (UserInputUtility.GetDown(0))
        {
            Rec();
        }
        if (UserInputUtility.GetUp(0))
        {
            OnPointerRelease();
        }
    }

    float startTime;
    float endTime;

    /// <summary>
    /// Layout work happens here, so a SetDirty call takes effect on the following fixed step.
    /// </summary>
    void FixedUpdate()
    {
        if (isDirty)
        {
            Clear();
        }
        CheckKeyState();
    }

    /// <summary>
    /// Id 1 gets the left handle's range; any other id gets the right handle's.
    /// </summary>
    internal RangeProvider GetRange(int id) => id == 1 ? getLeftRange() : getRightRange();



    private void CheckKeyState()
    {
        if (!stay && key && !key.isHover)
        {
            SetOff();
        }
    }

    public void SetState(TimelineCtrlState state) => setState(state);

    TimelineCtrlState m_State;
    void setState(TimelineCtrlState state)
    {
        m_State = state;
        OnStateChange();
    }

    void OnStateChange()
    {
        switch (m_State)
        {
            case TimelineCtrlState.None:
                break;
            case TimelineCtrlState.Hover:
                break;
            case TimelineCtrlState.Selected:
                break;
            case TimelineCtrlState.Resizing:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A negative value hides everything, zero shows the box without input or text, and a positive
    /// value shows it with both.
    /// </summary>
    void SetVisible(int res)
    {
        group.alpha = res < 0 ? 0 : 1;
        group.interactable = group.blocksRaycasts = res > 0;
        txtRoot.gameObject.SetActive(res > 0);
    }

    internal void SetOn(TimelineChannelKeyBase key)
    {
        if (this.key) return;
        this.key = key;
        ResetGraphicLocation();
        gameObject.SetActive(true);
        isUpdate = true;
        OnPointerRelease();
    }

    private void ResetGraphicLocation()
    {
        var rectSize = key.Rect.sizeDelta;

        Rect.position = key.Rect.position;
        Rect.sizeDelta = rectSize;
    }

    internal void TrySetOff()
    {
        if (!stay) SetOff();
    }

    /// <summary>
    /// Unlocking before dropping the reference keeps a key locked by a drag from staying locked.
    /// </summary>
    internal void SetOff()
    {
        if (key != null) key.UnLockLocation();
        key = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The right handle stays at least 20 units right of the left one and cannot pass the key's
    /// maximum time converted to width, relative to the overlay; e.g. a left handle at 40 gives a
    /// minimum of 60.
    /// </summary>
    RangeProvider getRightRange() => new RangeProvider()
    {
        min = left.anchoredPosition.x + GetItemMiniwith(),
        max = getEndlocation() - m_Rect.anchoredPosition.x
    };

    /// <summary>
    /// Mirror rule: the left handle stays 20 units left of the right one and cannot go before the
    /// key's minimum time.
    /// </summary>
    RangeProvider getLeftRange() => new RangeProvider()
    {
        min = getbegainlocation() - m_Rect.anchoredPosition.x,
        max = right.anchoredPosition.x - GetItemMiniwith()
    };

    private float getEndlocation() => VAEditor.GetWidthByTimespan(key.Range.max);
    private float getbegainlocation() => VAEditor.GetWidthByTimespan(key.Range.min); 

    private float GetItemMiniwith() => 20;

    void Rec()
    {
        REC_anchorPosition = Rect.anchoredPosition;
        REC_anchorSize = Rect.sizeDelta;
    }

    /// <summary>
    /// Does nothing unless isUpdate is set; handles are moved back onto their markers by world
    /// position and the cursor description is cleared.
    /// </summary>
    void OnPointerRelease()
    {
        if (isUpdate)
        {
            isUpdate = false;
            left.position = leftc.position;
            right.position = rightc.position;
            CursorDescription.Draw(null);
            if (key != null) key.UnLockLocation();
        }
    }

    /// <summary>
    /// With this lower-case name Unity does not call it by itself; callers must be inside an IMGUI
    /// pass, since it uses GUILayout.
    /// </summary>
    public void onGUI()
    {
        var style = new GUIStyle();
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = new Color(0, 0, 0, 0.8f);
        GUILayout.Label($"开始:{startTime.ToString("F")}s, 结束{endTime.ToString("F")}s", style);
        GUILayout.Label("时长:" + txt.text, style);
    }

    /// <summary>
    /// Adds the overlay's own x to the handle's x, then converts that timeline width to time
    /// through VAEditor.
    /// </summary>
    float GetStartTime()
    {
        return VAEditor.GetTimespanByWidth(left.anchoredPosition.x + m_Rect.anchoredPosition.x);
    }

    float GetEndTime()
    {
        return VAEditor.GetTimespanByWidth(right.anchoredPosition.x + m_Rect.anchoredPosition.x);
    }

    /// <summary>
    /// Id 0 checks the right handle and id 1 the left: true when that handle is within 10 units of
    /// its marker's x recorded at Start.
    /// </summary>
    internal bool Allow(int id)
    {
        switch (id)
        {
            case 0: return Mathf.Abs(right.position.x - rightOri) < 10;
            case 1: return Mathf.Abs(left.position.x - leftOri) < 10;
            default: return false;
        }
    }

    /// <summary>
    /// Box width is |(right + 1) - (left - 2)|, e.g. handles at 40 and 200 give 163. Afterwards the
    /// handles get back their world positions, so moving the box does not move them.
    /// </summary>
    void Clear()
    {
        isDirty = false;
        Vector2 reset = Rect.sizeDelta;
        var leftx = left.anchoredPosition.x - 2;
        var rightx = right.anchoredPosition.x + 1;

        prefferWidth = Mathf.Abs(rightx - leftx);

        TrimWidth();

        reset.x = prefferWidth;
        Rect.sizeDelta = reset;
        startTime = GetStartTime();
        endTime = GetEndTime();

        txt.text = $"{(endTime - startTime).ToString("F")}s";

        CursorDescription.Draw(this);

        var leftPos = left.position;
        var rightPos = right.position;
        // Half the size change since the press, e.g. width 100 growing to 163 shifts the box +31.5
        // on x, or -31.5 when handle 1 was dragged.
        var midle = (reset - REC_anchorSize) / 2;

        switch (dragButton)
        {
            case 1: midle.x *= -1; break;
        }

        Rect.anchoredPosition = REC_anchorPosition + midle;

        left.position = leftPos;
        right.position = rightPos;
    }

    void TrimWidth()
    {
    }

    /// <summary>
    /// A handle calls this on each drag step with its id; the key stays locked until release or
    /// SetOff.
    /// </summary>
    internal void SetDirty(int number)
    {
        isDirty = true;
        isUpdate = true;
        dragButton = number;
        key?.LockLocation();
    }

    public void OnPointerEnter(PointerEventData eventData) => stay = true;
    public void OnPointerExit(PointerEventData eventData) => stay = false;

}
