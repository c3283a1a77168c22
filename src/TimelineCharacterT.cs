/*
 * Generic timeline track that mirrors a typed source list of clips into pooled clip views and lets
 * the user add clips after the existing ones. Redraw first works out which clips need a view,
 * recycles views whose clip left the source, gives each remaining clip a view, refreshes every
 * shown view, then moves the add button. The add button sits just right of the rightmost clip edge
 * inside the panel. Its position is turned into representTime, which a click on it uses as the new
 * clip's start, with a length bounded by the free space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TalbevikCor.Unity;

public abstract class TimelineCharacter<T> : TimelineCharacter_ where T : CharacterClipRange, new()
{
	protected CharacterBehaviour ctrl;
	protected abstract List<T> GetSource();
	/// <summary>
	/// Gap in anchored-position units kept between a clip's right edge and the add button.
	/// </summary>
	private const int button_positionOffSet = 5;
	/// <summary>
	/// 需要绘制的对象列表
	/// </summary>
	private List<T> needsToDrawList = new List<T>();
	[SerializeField]
	private Button @add;
	/// <summary>
	/// Start time for the next created clip; UpdateAddButtonPosition recomputes it from the button
	/// position, and AddOrEditContent overwrites it with the playhead time.
	/// </summary>
	private float representTime;

	protected virtual void Start()
	{
		ds.prefab.gameObject.SetActive(false);
		@add.onClick.AddListener(AddButtonClick);
		UpdateAddButtonPosition();
	}

	protected void SetAddButtonVisible(bool visible)
	{
		@add.gameObject.SetActive(visible);
	}

	protected override void RemoveClip(ClipRange clip)
	{
		T diag = clip as T;
		if (diag != null)
		{
			GetSource().Remove(diag);
		}
		else
		{
			UnityEngine.Debug.LogError("Unable Remove clip as " + typeof(T).Name);
		}
	}

	/// <summary>
	/// Copies a clip through a JSON round trip, so the copy is a separate object built from the
	/// source clip's serialized fields.
	/// </summary>
	protected static T duplicateItem(T clip)
	{
		string tempJson = VisionHelper.ToJson(clip, false);
		return VisionHelper.ToObject<T>(tempJson);
	}

	protected static int sortItemsByItemTime(CharacterClipRange x, CharacterClipRange y)
	{
		return x.start.CompareTo(y.start);
	}

	/// <summary>
	/// Free length for a new clip starting at representTime, at most 1: among shown clips crossing
	/// (t, t+1) it takes the earliest start. With t=3, a clip starting at 3.4 gives 0.4; a clip
	/// spanning 2.5–3.5 gives 2.5−3 = −0.5, which AddButtonClick rejects as below its minimum.
	/// </summary>
	protected virtual float getDialogMaxDuration()
	{
		float cutStartPos = representTime;
		float cutStopPos = cutStartPos + 1;

		var items = ds.alreadyDisplay.FindAll(item => item.Clip.Cross(cutStartPos, cutStopPos)).ToArray();
		var itemCount = items.Length;
		if (itemCount > 0)
		{
			var closedPosRight = cutStopPos;
			for (int i = 0; i < itemCount; i++)
			{
				var item = items[i];
				closedPosRight = Mathf.Min(closedPosRight, item.Clip.start);
			}
			var maxSpace = (closedPosRight - cutStartPos);
			return maxSpace;
		}
		return 1;
	}

	/// <summary>
	/// Moves the playhead, then clicks the view whose clip strictly contains that time, if there is
	/// one.
	/// </summary>
	internal void MakeClick(float time)
	{
		Player.Seek(time);
		var clip = ds.alreadyDisplay.Find(item => item.Clip.PointIn(time));
		if (clip != null)
			clip.OnPointerClick();
	}

	protected void SetRepresentTime(float value)
	{
		representTime = (value);
	}

	protected float GetRepresentTime()
	{
		return representTime;
	}

	/// <summary>
	/// Edits the clip under the playhead when one strictly contains it; otherwise tries to create a
	/// clip starting at the playhead.
	/// </summary>
	internal void AddOrEditContent()
	{
		float time = Player.Time.time;
		var exist = ds.alreadyDisplay.Find(i => i.Clip.PointIn(time));
		if (exist)
		{
			exist.SendButtonLeftClick();
		}
		else
		{
			SetRepresentTime(time);
			AddButtonClick();
		}
	}

	/// <summary>
	/// The view for a null ctrl is skipped, but the field is still overwritten first.
	/// </summary>
	internal override void Redraw(CharacterBehaviour ctrl)
	{
		this.ctrl = ctrl;

		if (!ctrl)
		{
			return;
		}

		CalculateNeedToDraw();
		UpdateAlreadyDisplayAndDoRecycle();

		// After the recycle step only clips without a view remain here, so each gets exactly one
		// new view.
		foreach (var clipItem in needsToDrawList)
		{
			draw(clipItem);
		}

		foreach (var clip in ds.alreadyDisplay)
		{
			clip.UpdateGUI();
		}

		needsToDrawList.Clear();
		UpdateAddButtonPosition();
	}
	protected void DrawItem(T item)
	{
		draw(item);
	}
	/// <summary>
	/// A view is taken from the pool, registered as displayed, activated, and only then bound to
	/// its clip.
	/// </summary>
	private void draw(T item)
	{
		if (item == null) throw new Exception("Draw an unknow object");
		TimelineCharacter_Clip newClip = ds.GetT();
		ds.alreadyDisplay.Add(newClip);
		newClip.Prepare();
		newClip.SetReference(item);
	}


	internal override void Clear()
	{
		ds.prefab.gameObject.SetActive(false);
	}

	private void CalculateNeedToDraw()
	{
		needsToDrawList.Clear();
		needsToDrawList.AddRange(GetSource());
	}

	private void UpdateAlreadyDisplayAndDoRecycle()
	{
		// FindAll builds a separate list, so removing from alreadyDisplay inside this loop does
		// not disturb the iteration.
		foreach (var alreadyDisplayItem in ds.alreadyDisplay.FindAll(item => !needsToDrawList.Contains(item.Clip as T)))
		{
			//make it recycle first
			alreadyDisplayItem.Recycle();
			ds.freeToUse.Push(alreadyDisplayItem);
			//already display will not contain this item
			ds.alreadyDisplay.Remove(alreadyDisplayItem);
		}
		var currentShow = ds.alreadyDisplay.ConvertAll(item => (item.Clip as T));
		// Drops clips that already have a view, leaving only the ones draw must still create.
		needsToDrawList.RemoveAll(currentShow.Contains);
	}

	/// <summary>
	/// Picks the largest right edge (x + width + offset) that is still inside the panel width. With
	/// clips ending at 100 and 250 in a 200-wide panel, left becomes 105 and the 255 edge is
	/// ignored. The time is taken 5 units past that point.
	/// </summary>
	private void UpdateAddButtonPosition()
	{
		representTime = 0;
		float left = 0, right = ((RectTransform)transform).rect.size.x;
		ds.alreadyDisplay.Sort(sortItemsByLeftToRight);
		foreach (var displayItem in ds.alreadyDisplay)
		{
			if (displayItem.Clip == null)
			{
				TalbevikDebug.LogError("???");
				continue;
			}

			var imageOffset = displayItem.Size.x + displayItem.Rect.anchoredPosition.x + button_positionOffSet;

			if (imageOffset < right)
			{
				if (imageOffset > left)//check is in left
				{
					left = imageOffset;
				}
			}
		}
		representTime = Player.AnchoredPosition2Time * (left + button_positionOffSet) - Player.Offset;
		((RectTransform)@add.transform).anchoredPosition = new Vector2(left, 0);
	}

	private int sortItemsByLeftToRight(TimelineCharacter_Clip x, TimelineCharacter_Clip y)
	{
		return x.Rect.anchoredPosition.x.CompareTo(y.Rect.anchoredPosition.x);
	}

	/// <summary>
	/// Default minimum duration for a new clip is 0.2.
	/// </summary>
	protected virtual void AddButtonClick()
	{
		AddButtonClick(0.2f);
	}
	protected void AddButtonClick(float miniDuration)
	{
		// A negative or too short free space cancels creation with a message box and leaves the
		// source unchanged.
		var duration = getDialogMaxDuration();
		if (duration < miniDuration)
		{
			MessageBox.Show("无法创建, 没有足够的显示该内容", "通知", null);
			return;
		}
		T createdClip = default(T);
		List<T> source = GetSource();
		if (source.Count > 0)
		{
			// Sorting by start reorders the source list itself, so its last element is the
			// latest-starting clip, and that clip is the template for the copy.
			source.Sort(sortItemsByItemTime);
			int count = source.Count;
			createdClip = duplicateItem(source[count - 1]);
		}
		else
		{
			createdClip = CreateNew();
		}

		// The copy gets a fresh ObjectID instead of the one cloned from its template.
		createdClip.ObjectID = (int)((DateTime.Now.Ticks) % int.MaxValue);//a unique number
		createdClip.start = representTime;
		createdClip.end = representTime + duration;
		source.Add(createdClip);

		// A view for the new clip only exists after a redraw binds it, so selection is looked up
		// after 0.5 seconds and skipped if no view holds it.
		CoroutineHelper.DoInLater(new Action(() =>
		{
			var sel = ds.alreadyDisplay.Find(item => item.Clip == createdClip);
			if (sel != null)
			{
				sel.OnPointerClick();
			}
		}), 0.5f);
		parent.SetDirty();
	}

	protected virtual T CreateNew()
	{
		return new T();
	}
}
