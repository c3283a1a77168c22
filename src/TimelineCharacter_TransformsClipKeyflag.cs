/*
 * Draggable marker for one navigation path key inside a transforms clip, placed by the key's time
 * relative to the clip start. A drag turns horizontal pointer movement into a new key time,
 * bounded by the gaps to the neighbouring keys that the parent reports. During the drag, shared
 * measurement overlays show those gaps. On release, undo callbacks are recorded and the final time
 * is applied. Hover and press state decide whether a single shared "diamond" sprite is attached to
 * this marker. A click that is not a drag and comes within 0.5 seconds of the press selects the
 * key's agent.
 */
using TalbevikCor.Unity;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.MovieDirector;
using Vision.MovieDirector.Role.AI;

public class TimelineCharacter_TransformsClipKeyflag : RectMonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IRecyclable
{
	/// <summary>
	/// Need include and use in prefab for display the text of content
	/// </summary>
	[SerializeField]
	private Text txtCom;
	private float timeOri,
			  minTime, maxTime,
			  minPos, maxPos;
	private TimelineCharacter_TransformsClip m_parent;
	public TimelineCharacter_TransformsClip Parent
	{
		get
		{
			if (!m_parent)
			{
				m_parent = GetComponentInParent<TimelineCharacter_TransformsClip>();
			}
			return m_parent;
		}
	}
	private Vector2 beginAnchorPosition;
	private GraphicStateBase m_MyState = new GraphicStateBase();
	public bool isLighted
	{
		get
		{
			return m_MyState.isHovered || m_MyState.isPressed;
		}
	}
	protected override void Start()
	{
		base.Start();
		m_MyState.isActived = true;
		SetEnableTextGraphic(false);
	}
	public void OnBeginDrag(PointerEventData eventData)
	{
		// The key time at drag start is the base for every later drag delta and the old value for
		// undo.
		timeOri = ReferenceKey.time;
		Info.currentDragGameobject = gameObject;
		beginAnchorPosition = Rect.anchoredPosition;
		float prev, next;
		Parent.Calculate(ReferenceKey, out prev, out next);
		minTime = ReferenceKey.time - prev;
		maxTime = ReferenceKey.time + next;
		// Allowed range is [time − prev, time + next]; with key 5, prev 2 and next 1.5 that gives
		// [3, 6.5].
		if (maxTime < minTime) { var temp = minTime; minTime = maxTime; maxTime = temp; }
		minPos = minTime * Player.Time2Pixel;
		maxPos = maxTime * Player.Time2Pixel;
		if (maxPos < minPos) { var temp = maxTime; maxPos = minPos; minPos = temp; }
	}
	private float GetNewRepresentTime(PointerEventData eventData)
	{
		// The pointer's x offset from the press point is converted to time. For example, 40 pixels
		// at Pixel2Time 0.05 adds 2 to the start time before the parent's clamp.
		float delta = (eventData.position - eventData.pressPosition).x * Player.Pixel2Time;
		delta = Parent.ClampTime(delta + timeOri);
		return delta;
	}
	public void OnDrag(PointerEventData eventData)
	{
		var delta = GetNewRepresentTime(eventData);
		// The parent clamp is followed by the neighbour clamp, so a key cannot pass the keys on
		// either side.
		ReferenceKey.time = (Mathf.Clamp(delta, minTime, maxTime));
		SetDirty();
		UpdateMesureInfo();
	}
	public void OnEndDrag(PointerEventData eventData)
	{
		SingleInstanceMesureDistanceGrahpic.GetInstance().Deactive();

		// The drag owner is shared by all widgets, so it is cleared only when this marker holds
		// it.
		if (Info.currentDragGameobject.Equals(gameObject))
		{
			Info.currentDragGameobject = null;
		}

		var delta = GetNewRepresentTime(eventData);
		delta = Mathf.Clamp(delta, minTime, maxTime);
		var timeNew = delta;
		var timeOld = timeOri;

		var undo = Vision.MovieDirector.Editor.RuntimeUndo;
		undo.BeginRecord();
		// The first callback writes the dropped time and the second writes the time from drag
		// start.
		var undoAction = new UndoRedoCallback((Record rec) =>
		{
			ReferenceKey.time = timeNew;
			SetDirty();
			return true;
		});
		var redoAction = new UndoRedoCallback(rec =>
		{
			ReferenceKey.time = timeOld;
			SetDirty();
			return true;
		});

		var record = undo.CreateRecord(undoAction,
			redoAction,
			 null,
			null);

		undo.EndRecord();
		// Calling the first callback right after recording leaves the key at the clamped drop
		// time.
		undoAction(record);

	}
	private void UpdateMesureInfo()
	{
		float prev, next;
		Parent.Calculate(ReferenceKey, out prev, out next);

		// Gap lengths in time become pixel widths; the bar starts leftsize to the left of the
		// marker and spans both gaps, labelled in seconds.
		float leftsize = prev * Player.Time2Pixel;
		float rightSize = next * Player.Time2Pixel;
		SingleInstanceTransformFlagMesurer.GetInstance().UpdateInfo(transform.parent,
			Rect.anchoredPosition.x - leftsize, leftsize,
			rightSize, rightSize + leftsize,
			prev.ToString("0.0") + "秒", next.ToString("0.0") + "秒");

		w2sRoleNavPointAgent prevPoint, curPoint, nextPoint;
		Parent.ListNearTips(ReferenceKey, out prevPoint, out curPoint, out nextPoint);
		// The distance graphic is shown only when a previous point exists.
		if (prevPoint != null)
		{
			SingleInstanceMesureDistanceGrahpic.GetInstance().Active();
			SingleInstanceMesureDistanceGrahpic.UpdateInfo(curPoint, prevPoint, nextPoint);
		}
		else
		{
			SingleInstanceMesureDistanceGrahpic.GetInstance().Deactive();
		}
	}

	/// <summary>
	/// Stamps the current frame into ContentEditor.BlockUnEditFrame before selecting by this key.
	/// </summary>
	private void OnClick()
	{
		ContentEditor.BlockUnEditFrame = Time.frameCount;
		Parent.TrySetAgentSelectBy(ReferenceKey);
	}

	private void SetDirty()
	{
		Parent.SetDirty();
	}

	private void OnPointerStateChanged()
	{
		var currentState = GetState();
		UpdateGraphicState(currentState);
	}
	/// <summary>
	/// Priority is disabled, then pressed, then hovered, then normal.
	/// </summary>
	private _GraphicState GetState()
	{
		if (!m_MyState.isActived) return _GraphicState.disabled;
		if (m_MyState.isPressed) return _GraphicState.pressed;
		if (m_MyState.isHovered) return _GraphicState.hovered;
		return _GraphicState.normal;
	}

	internal void SetIndex(int v)
	{
		txtCom.text = v.ToString();
	}

	internal void Refresh(Func<float> getTimeMethod)
	{
		SetFlag(ReferenceKey, getTimeMethod);
	}

	private void UpdateGraphicState(_GraphicState state)
	{
		// The sprite shows only for pressed or hovered; while any object is being dragged, only on
		// that object.
		bool visible = (state == _GraphicState.normal || state == _GraphicState.disabled) == false;

		if (Info.currentDragGameobject)
		{
			visible &= (gameObject == Info.currentDragGameobject);
		}

		// One sprite instance is moved between markers, so it is hidden only while it is under
		// this marker and another marker's display stays intact.
		var img = SingleInstanceSpriteHolder.Singleton.GetInstance("diamond");
		if (img != null)
		{
			if (visible == false)
			{
				if (img.transform.parent == this.transform)
					img.gameObject.SetActive(false);

			}
			else if (visible == true)
			{
				img.transform.SetParent(this.transform);
				img.gameObject.SetActive(true);
				img.transform.position = this.transform.position;
			}
		}
	}

	internal void SetEnableTextGraphic(bool v)
	{
		txtCom.gameObject.SetActive(v);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		m_MyState.isPressed = false;
		OnPointerStateChanged();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		m_MyState.isPressed = true;
		OnPointerStateChanged();

		pointerDownTime = Time.time;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		m_MyState.isHovered = false;
		OnPointerStateChanged();

	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		m_MyState.isHovered = true;
		OnPointerStateChanged();
	}

	private const float ClickTimeSpacing = 0.5f;//sec
	private float pointerDownTime;

	public void OnPointerClick(PointerEventData eventData)
	{
		// Releases that end a drag are not clicks.
		if (eventData.dragging) return;

		// A press held longer than 0.5 seconds is not a click.
		if (Time.time - pointerDownTime > ClickTimeSpacing) return;

		OnClick();
	}

	public RoleNaviPathKey ReferenceKey { get; private set; }

	public void Prepare()
	{
		gameObject.SetActive(true);
	}

	public void Recycle()
	{
		gameObject.SetActive(false);
	}

	private Func<float> getTimeOffsetMethod;
	internal void SetFlag(RoleNaviPathKey key, Func<float> getStartTime)
	{
		getTimeOffsetMethod = getStartTime;
		ReferenceKey = key;
		// Position is relative to the clip start: key 7, start 5 and 100 pixels per unit give x =
		// 200.
		var timeInClip = key.time - getStartTime.Invoke();

		var pos = new Vector2(timeInClip * Player.Time2Pixel,
			0);//anchoredPosition
		Rect.anchoredPosition = pos;
	}
}
