/*
 * Edits a timeline clip's start and end through two number fields. Each change writes the clip,
 * normalizes the range and asks the clip's timeline to redraw it. SetProperty must run first,
 * because it sets the reference and finds ActiveTimeline by the clip's TimelineID.
 */
using UnityEngine;

public class GaldaNixDrawer_ClipRange : TalbevikCor.PropertyDrawer<GaldaNix_ClipRange>
{
	private ClipRange clip => base.reference.refenceClip;
	[SerializeField] private GaldaNixDrawer_NumberField timeStart;
	[SerializeField] private GaldaNixDrawer_NumberField timeEnd;
	public TimeLineGUISample ActiveTimeline {get;private set;}
	private void Start()
	{
		timeStart.OnValueChanged.AddListener(OnStartTimeChanged);
		timeEnd.OnValueChanged.AddListener(OnEndTimeChanged);
	}
	private void OnEndTimeChanged(float arg0)
	{
		clip.end = arg0;
		OnUpdateClipTime();
	}
	private void OnStartTimeChanged(float arg0)
	{
		clip.start = arg0;
		OnUpdateClipTime();
	}
	private void OnUpdateClipTime()
	{
		// Equal times push end 0.1 past start and return before the redraw; reversed times such as
		// 5 and 2 are swapped to 2 and 5.
		if(clip.start == clip.end)
		{
			clip.end = clip.start+0.1f;
			return;
		}
		else if(clip.start > clip.end)
		{
			var temp = clip.end;
			clip.end = clip.start;
			clip.start = temp;
		}

		ActiveTimeline.RedrawContent(clip);
	}
	public override void SetProperty(GaldaNix_ClipRange property)
	{
		base.reference = property;
		ActiveTimeline = TimelineGUIManager.FindTimeline(clip.TimelineID);

		timeEnd.Value= clip.end;
		timeStart.Value = clip.start;

	}
}
