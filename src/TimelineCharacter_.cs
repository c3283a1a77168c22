/*
 * Base track component that owns a pool of clip views (ds) and routes pointer clicks to them.
 * SendEveryClickMessage records which view is hovered at that moment, and the later click or
 * double-click calls go to that stored view. Recycle removes a clip from the data through
 * RemoveClip and returns its view to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class TimelineCharacter_ : MonoBehaviour
{
	[SerializeField]
	protected TimelineCharacter parent;

	[Serializable]
	protected class DataStruct : UIPanelDataStruct<TimelineCharacter_Clip>
	{
		/// <summary>
		/// Every view counts as visible for the pool.
		/// </summary>
		protected override Func<TimelineCharacter_Clip, bool> checkInVisibleMethod
		{
			get
			{
				return obj => true;
			}
		}
	}
	/// <summary>
	/// Reuse the content object
	/// </summary>
	[SerializeField]
	protected DataStruct ds;
	internal abstract void Redraw(CharacterBehaviour ctrl);

	internal virtual void Clear()
	{
		ds.prefab.gameObject.SetActive(false);
		ds.ClearAlreadyDisplay();
	}


	public ICollection<TimelineCharacter_Clip> getClips()
	{
		return ds.alreadyDisplay;
	}


	/// <summary>
	/// Has to run before SendClickMessage or SendDoubleClickMessage; it stores the first hovered
	/// view, or null when none is hovered.
	/// </summary>
	public void SendEveryClickMessage()
	{
		var clips = getClips();
		if (clips != null && clips.Count > 0)
		{
			foreach (var clip in clips)
			{
				if (clip.State.isHovered)
				{
					onClickHoveredItem = clip;
					return;
				}
			}
		}
		onClickHoveredItem = null;
	}

	public void SendClickMessage()
	{
		onClickHoveredItem?.OnPointerClick();
		if(onClickHoveredItem)	print(onClickHoveredItem?.name + " is hovered");
	}

	public void SendDoubleClickMessage()
	{
		onClickHoveredItem?.OnDoubleClick();
	}

	TimelineCharacter_Clip onClickHoveredItem;

	/// <summary>
	/// The order matters: the data clip is removed first, then the view leaves the displayed list,
	/// is deactivated and pushed to the free stack.
	/// </summary>
	internal virtual void Recycle(TimelineCharacter_Clip clip)
	{
		RemoveClip(clip.Clip);
		ds.alreadyDisplay.Remove(clip);
		clip.Recycle();
		ds.freeToUse.Push(clip);

		// Seeks to the current time again after the removal.
		Player.Seek(Player.Time.time);
	}

	protected virtual void RemoveClip(ClipRange clip)
	{
		Debug.LogError("Remove me(" + name + ")");
	}
}
