/*
 * Shows one content clip as a pooled bar on a content track. SetItem binds the clip and its
 * properties provider, and picks a type name that selects the color and icon. It also sets the
 * action run when editing begins. The properties panel gets the provider's fields, or plain
 * start-time and duration fields as a fallback. Delete goes back through the parent track, so
 * SetParent must be called first, and Recycle clears the provider before the view is reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimelineContentClip : TimelineEditorable_Clip
{
	public ContentRange reference { get; set; }
	public string referenceType { get; set; }
	public override ClipRange Clip => reference;

	public override bool CanResize => false;

	[SerializeField]
	private ColorConfig[] Colors;
	[SerializeField]
	private Image Icon;
	[SerializeField]
	private Text txt;

	System.Action onItemBeginEdit;

	private GaldaNix_float StartTime;

	private GaldaNix_float Duration ;

	IPropertiesProvider propertiesProvider;
	[System.Serializable]
	private struct ColorConfig
	{
		public string Name;
		public Color color;
		public Sprite Icon;
	}
	TimelineContent parent;

	protected override void Start()
	{
		base.Start();
		// Routes the base edit event to the per-type action chosen in SetItem.
		this.OnBeginEdit = new System.Action(this.OnEditorBeginEditThisClip);
	}

	internal void SetItem(ContentRange clip,IPropertiesProvider com)
	{
		reference = clip;
		txt.text = clip.GetDisplayText();
		base.SetClip(clip);
		propertiesProvider = com;
		if(clip is ParticleClip)
		{
			onSetParticleClip();
		}
		else if(clip is SoundClip)
		{
			onSetSoundClip();
		}
		else if(clip is RawImageClip)
		{
			onSetImageClip();
		}
		else if(clip is TextClip)
		{
			onSetTextClip();
		}
		// Runs last because it looks up the color entry by the referenceType set above.
		this.RegenColor();
	}

	private void onSetParticleClip()
	{
		referenceType = nameof(ParticleClip);
		onItemBeginEdit = () =>
		{
			// Selects the particle's GameObject, or null when the provider is not an SFXBehaviour.
			VAEditor.Select((propertiesProvider as SFXBehaviour)?.gameObject);
		};
	}

	private void onSetSoundClip()
	{
		// Matches the Colors entry name for audio; the same string names audio in DrawContent.
		referenceType = "localaudioclip";
        onItemBeginEdit = () =>
		{
		};
	}

	private void onSetImageClip()
	{
		referenceType = nameof(RawImageClip);
		onItemBeginEdit = () =>
		{
			Debug.LogWarning("ImageClipEdit click");
		};
    }

	private void onSetTextClip()
	{
		referenceType = nameof(TextClip);
		onItemBeginEdit = () =>
		{
			Debug.LogWarning("Text Clip Edit click");
		};
    }

	internal void SetParent(TimelineContent timelineContent)
	{
		parent = timelineContent;
	}

	protected override void ClearDirty()
	{
		TalbevikDebug.LogWarning("Clear Dirty TimelineContent");
	}

	private void OnEditorBeginEditThisClip()
	{
		onItemBeginEdit?.Invoke();
	}
	public override void Recycle()
	{
		base.Recycle();
		// Cleared so a reused view does not show the previous clip's properties.
		propertiesProvider = null;
	}

	public override IProperty[] GetProperties()
	{
		// A bound behaviour supplies its own fields. Only without one are the shared start and
		// duration fields built, once, and then reused.
		if(propertiesProvider!=null)
		{
			return propertiesProvider.GetProperties();
		}
		#region timeline basic properties
		CheckBaseProperties();
        #endregion
        return new IProperty[]
		{
			StartTime,
			Duration
		};
	}

	private IProperty getAngleProperties()
	{
		GaldaNix_float propAngle = new GaldaNix_float()
		{
			FieldName="角度",
			Get=()=> Rect.localEulerAngles.z,
			Set=val=>{ base.Rect.localEulerAngles = new Vector3(0f,0f,val); }
		};
		// Rotation about z is held between 0 and 360.
		propAngle.MaxValue = 360f;
		propAngle.MinValue = 0f;
		propAngle.OnValueChanged += LocalEulerAngleChanged;
		return propAngle;
	}
	void LocalEulerAngleChanged()
	{
		print("角度改变了");
	}

	[System.Obsolete]
	private bool tryGetRectTransformPorperty(out IProperty property)
	{
		property = null;
		var behaviour = VAEditor2D.FindBehaviourBy(Clip as GraphicClip);
		if (behaviour)
		{
			property = new GaldaNix_RectTransform(behaviour.Rect)
			{
				OnValueChanged = onRectPropertyChanged
			};
			return true;
		}
		return false;
	}
	[System.Obsolete("有些内容不一定都是现实再屏幕上的, 所以不一定有RectTransform, 用TryGetxxxx 替代", true)]
	private IProperty getRectTransformProperty()
	{
		var behaviour = VAEditor2D.FindBehaviourBy(Clip as GraphicClip);
		if(behaviour)
		{
			return new GaldaNix_RectTransform(behaviour.Rect)
			{
				OnValueChanged = onRectPropertyChanged
			};
		}
		throw new System.Exception("NULL Graphic Behaviour was found.");
	}
	public override void Delete()
	{
		parent.Delete(this);
	}
	private void CheckBaseProperties()
	{
		if (StartTime == null)
		{
			// Both fields range from 0 to 65535 and mark the view dirty on change.
			StartTime = new GaldaNix_float()
			{
				FieldName = "开始时间",
				Get = getStartTime,
				Set = setStartTime,
				MaxValue = 65535f,
				MinValue=0,
				OnValueChanged = onPropertyStartTimeChanged
			};
		}
		if (Duration == null)
		{
			Duration = new GaldaNix_float()
			{
				FieldName = "时长",
				Get = getDuration,
				Set = setDuration,
				MaxValue = 65535f,
				MinValue = 0,
				OnValueChanged = onPropertyDurationChanged
			};
		}
	}

	private void onRectPropertyChanged()
	{
		SingleInstance2DEditorEditorRect.singleton.SourceRectPositionChange();
	}

	private float getDuration()
	{
		return Clip.end - Clip.start;
	}

	private void setDuration(float obj)
	{
		// The start stays fixed: with start 2, a duration of 3 moves the end to 5.
		Clip.end = Clip.start + obj;
	}

	protected override void onClick()
	{
		// Seeks a little past the start, by 1% of the duration capped at 0.01. A clip 5 long seeks
		// to start plus 0.01, and one 0.5 long seeks to start plus 0.005.
		float time = this.Clip.end - this.Clip.start;
		time *= 0.01f;
		time = time > 0.01 ? 0.01f : time;
		Player.ManualSeek(this.Clip.start +time);
		base.onClick();
	}
	protected virtual void onPropertyDurationChanged()
	{
		this.SetDirty();
	}
	protected virtual void onPropertyStartTimeChanged()
	{
		this.SetDirty();
	}

	private void setStartTime(float obj)
	{
		// Only the start moves, so the duration changes: a clip from 2 to 5 given start 3 has
		// duration 2.
		this.Clip.start = obj;
	}

	private float getStartTime()
	{
		return this.Clip.start;
	}

	private void RegenColor()
	{
		ColorConfig cfg = new ColorConfig
		{
			color = Color.gray,
			Icon = null,
			Name = "未知对象"
		};
		// The first entry whose name equals referenceType wins. With no match, the clip is gray
		// with no icon.
		for (int i = 0; i < this.Colors.Length; i++)
		{
			if (this.Colors[i].Name.Equals(referenceType))
			{
				cfg = this.Colors[i];
				break;
			}
		}
		Icon.sprite = cfg.Icon;
		SetColor(cfg.color);
		txt.text = reference.GetDisplayText();
	}

	public void Refresh()
	{
		this.SetClip(reference);
	}
}
