/*
 * Editable clip view that maps a ClipRange to its rect and back. SetClip sizes and places the rect
 * from the clip's times, with a minimum width. When editing ends, EditorEndEdit reads start and
 * end from the rect. Clicks pass through a time window that splits single from double clicks, and
 * a single click makes this the edited clip. A dirty flag is consumed once per frame in Update,
 * which also sends right clicks on a hovered clip to a hook.
 */
using System;
using UnityEngine;
using TalbevikCor.Unity;


public abstract class TimelineEditorable_Clip : Timeline_Clip, IRecyclable, IPropertiesProvider
{
	bool isDirty;
	public abstract ClipRange Clip { get; }

	public virtual string PannelIdentity
	{
		get
		{
			return ("_" + Clip?.ObjectID + "_" + Clip.TimelineID + "_" + name);
		}
	}

	public abstract IProperty[] GetProperties();

	/// <summary>
	/// Get size of great
	/// </summary>
	public Vector2 Size
	{
		get
		{
			return Rect.rect.size;
		}
	}

	public Vector2 position
	{
		get
		{
			return Rect.anchoredPosition;
		}
	}

	public abstract void Delete();

	public Action OnBeginEdit { get; protected set; }

	public virtual bool CanResize { get { return true; } }

	public float Width
	{
		set
		{
			var size = Rect.sizeDelta;
			size.x = value;
			Rect.sizeDelta = size;
		}
	}

	public virtual void SetDirty()
	{
		isDirty = true;
	}

	public bool IsCurrentEdit { get { return ContentEditor.Singleton.Selection.CurrentActive == this; } }

	public float PositionX
	{
		set
		{
			var pos = position;
			pos.x = value;
			Rect.anchoredPosition = pos;
		}
	}

	/// <summary>
	/// The dirty flag is reset before the ClearDirty hook, so repeated SetDirty calls in one frame
	/// trigger only one ClearDirty.
	/// </summary>
	protected virtual void Update()
	{
		if (isDirty)
		{
			isDirty = false;
			ClearDirty();
		}
		if (UserInputUtility.RightClick)
		{
			if (State.isHovered)
			{
				onHoveredRightClick();
			}
		}
	}

	protected virtual void onHoveredRightClick()
	{
		EditorLog(name + "-onHoveredRightClick");
	}

	protected virtual void ClearDirty()
	{
	}

	public virtual void Prepare()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// A recycled clip that is being edited is first taken out of edit mode.
	/// </summary>
	public virtual void Recycle()
	{
		if (IsCurrentEdit)
		{
			ContentEditor.Singleton.UnEdit();
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Begin time, that rect reference
	/// </summary>
	/// <returns></returns>
	protected virtual float GetRectReferenceStart()
	{
		return Player.TimelineAnchorPositionToTime(Rect.anchoredPosition.x);
	}
	/// <summary>
	/// End time, that rect reference. A clip drawn widened to the minimum width keeps its real
	/// duration.
	/// </summary>
	/// <returns></returns>
	protected virtual float GetRectReferenceEnd()
	{
		var duration = Clip.end - Clip.start;
		var min = Vision.MovieDirector.Editor.Setting.TimelineClipMiniwidth;
		if (Rect.sizeDelta.x <= min && duration * Player.Time2AnchoredPosition < min) return GetRectReferenceStart() + duration;
		return Player.TimelineAnchorPositionToTime(Rect.anchoredPosition.x + Rect.rect.width);

	}
	/// <summary>
	/// Writes the rect's times back into the clip, so dragging or resizing the view changes the
	/// data.
	/// </summary>
	public virtual void EditorEndEdit()
	{
		var s = GetRectReferenceStart();
		var e = GetRectReferenceEnd();
		Clip.start = s;
		Clip.end = e;
	}
	public virtual void onUnEdit()
	{
		VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn();
	}
	protected virtual void SetClip(ClipRange clip)
	{
		if (clip == null)
		{
			UnityEngine.Debug.LogError("绘制一个空白的片段, 这是绝对错误的");
			return;
		}

		SetClip(clip.start, clip.end);
	}

	/// <summary>
	/// Width is the duration times the scale, raised to the minimum; x is (start + Offset) times
	/// the scale. Start 2, end 3, Offset 1 and scale 50 give x 150 and width 50.
	/// </summary>
	private void SetClip(float start, float end)
	{
		Vector2 size = Rect.sizeDelta;
		size.x = (end - start) * Player.Time2AnchoredPosition;
		var min = Vision.MovieDirector.Editor.Setting.TimelineClipMiniwidth;
		if (size.x < min) size.x =min;
		Rect.sizeDelta = size;

		Vector2 pos = Rect.anchoredPosition;
		pos.x = (start + Player.Offset) * Player.Time2AnchoredPosition;
		Rect.anchoredPosition = pos;
	}


	float doubleClickCheckTime = 0;
	public virtual void OnDoubleClick()
	{
		EditorLog("OnDoubleClick");
	}

	public virtual void OnPointerClick()
	{
		clickCheck();
	}

	internal virtual void SendButtonLeftClick()
	{
		clickCheck();
	}

	/// <summary>
	/// The first call acts as a single click and opens the double-click window; a second call
	/// inside it is a double click and closes the window. Three fast calls therefore give click,
	/// double, click.
	/// </summary>
	private void clickCheck()
	{
		if (doubleClickCheckTime > Time.time)
		{
			onDoubleClick();
			doubleClickCheckTime = 0;
		}
		else
		{
			onClick();
			doubleClickCheckTime = Time.time + Global.CONST.__SINGLE_DOUBLE_CLICK_TIMESPACING;
		}
	}

	protected override void onClick()
	{
		ContentEditor.SetEdit(this);
	}

	protected static void EditorLog(object log = null)
	{
		TalbevikDebug.LogEditor(log != null ? log.ToString() : null);
	}

	protected virtual void onDoubleClick()
	{
		EditorLog("onDoubleClick");
	}

	public virtual void OnSelectedClick()
	{
		EditorLog("OnSelectedClick");
	}

	public virtual void OnSelectedDoubleClick()
	{
		EditorLog("OnSelectedDoubleClick");
	}

	public virtual void OnPropertiesPanelActive()
	{
		EditorLog("OnPropertiesPanelActive");
	}

	public virtual void OnPropertiesPanelDeactive()
	{
		EditorLog("OnPropertiesPanelDeactive");
	}
}
