/*
 * Keeps the content track of a timeline editor. A JSON-backed container file holds the particle
 * and audio behaviours on one track, and a view component draws only the clips that fall inside
 * the player's visible time range. Changes mark the view dirty, and Update later rebuilds it
 * outside playback: it computes the visible clips, returns views that are no longer needed to a
 * pool, and draws the rest. Deleting the last clip removes both the file and the track. A small
 * range type tests time overlap, both for visibility and for free-space checks.
 */
using TalbevikCor.MVC.Core;
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;
using System.Collections.Generic;
using UnityEngine;
using TalbevikCor.Unity;

/// <summary>
/// Persists one track's behaviours as ClipData, a pair of clip arrays, under a name built from the
/// prefix and the track index.
/// </summary>
public class ContentContainerFile : Vision.MovieDirector.VisionFileJsonSerialized
{

	public const string prefix = "tl_content_";
	public int ContainerIndex{get;private set;}

	public override bool MarkAsDirty => false;

	public ContentContainerFile():base()
	{
		Extension = ".json";
	}

	public ContentContainerFile(int index):this()
	{
		// This constructor registers the instance in the editor cache root, so instances made by
		// GetFile and by the lazy File property join that set.
		Name = prefix + index;
		ContainerIndex = index;
		Vision.MovieDirector.Editor.cache.Root.Add(this);

	}

	/// <summary>
	/// Holds only what ReadFile parsed. The behaviour lists are not filled from it, and GetData
	/// hands it to callers.
	/// </summary>
	private object creationData=null;
	internal class ClipData
	{
		public SoundClip[] Sounds;
		public ParticleClip[] Particles;
	}

	public List<SFXBehaviour> particles = new List<SFXBehaviour>();
	public List<VisionAudioBehaviour> audios=new List<VisionAudioBehaviour>();

	/// <summary>
	/// A particle may add several dependencies and an audio adds one. Null or empty entries are
	/// dropped, but duplicates are kept.
	/// </summary>
	public override List<string> ListDependence()
	{
		List<string> dependences = new List<string>();
		foreach (var item in particles)
		{
			dependences.AddRange(item.ListDependence());
		}
		foreach (var item in audios)
		{
			dependences.Add(item.GetDependence());
		}
		dependences.RemoveAll(s => string.IsNullOrEmpty(s));
		return dependences;
	}

	public override void ReadFile(string filename)
	{
		string json = System.IO.File.ReadAllText(filename);
		onReadFromJson(json);
		// Name and Extension are taken from the path after parsing, replacing the index-based name
		// that the constructor set.
		Name = System.IO.Path.GetFileNameWithoutExtension(filename);
		Extension = System.IO.Path.GetExtension(filename);
	}
	protected override void onReadFromJson(string json)
	{
		var cd = LitJson.JsonMapper.ToObject<ContentContainerFile.ClipData>(json);
		creationData = cd;
	}

	internal ContentContainerFile.ClipData GetData()
	{
		return creationData as ContentContainerFile.ClipData;
	}

	/// <summary>
	/// Builds the same ClipData as Flush but writes it to the given stream, and without per-item
	/// error handling.
	/// </summary>
	public override void CopyThisTo(System.IO.Stream s)
	{
		ClipData data = new ClipData()
		{
			Sounds = new SoundClip[audios.Count],
			Particles = new ParticleClip[particles.Count]
		};
		for (int i = 0; i < audios.Count; i++)
		{
			data.Sounds[i] = audios[i].GetClip();
		}
		for (int i = 0; i < particles.Count; i++)
		{
			data.Particles[i] = particles[i].GetClip();
		}
		CopyObjectTo(data, s);
	}

	internal void Delete(ContentRange clip)
	{
		if (clip is SoundClip)
		{
			// The object cast makes this a reference comparison, so only the behaviour owning this
			// exact clip instance matches.
			var audio = audios.Find(com => ((object)clip) == com.GetClip());
			// Unity's bool conversion treats a missing or destroyed component as false, so nothing
			// is removed in that case.
			if (audio)
			{
				audios.Remove(audio);
				VAEditor.Editor.ForceDelete(audio);
			}
		}
		else if (clip is ParticleClip)
		{
			var particle = particles.Find(com => ((object)clip) == com.GetClip());
			if (particle)
			{
				particles.Remove(particle);
				VAEditor.Editor.ForceDelete(particle);
			}
		}
	}

	public override void Flush(WorkCache.SaveWorkCacheAsync saveWorkCacheAsync=null)
	{
		// Resets the name from the index, undoing any name that ReadFile took from a file path.
		Name = prefix + ContainerIndex;
		var data =new ClipData()
		{
			Sounds=new SoundClip[audios.Count],
			Particles=new ParticleClip[particles.Count]
		};
		for (int i = 0; i < audios.Count; i++)
		{
			// A failing GetClip is logged and leaves a null slot, so one bad behaviour does not
			// stop the write.
			try
			{
				data.Sounds[i] = audios[i].GetClip();
			}
			catch(System.Exception e)
			{
				TalbevikDebug.LogException(e);
			}
		}
		for (int i = 0; i < particles.Count; i++)
		{
			try {
				data.Particles[i] = particles[i].GetClip();
			}
			catch (System.Exception e)
			{
				TalbevikDebug.LogException(e);
			}
		}
		var contont=VisionHelper.ToJson(data, false);
		System.IO.File.WriteAllText(this.Path, contont);
	}

	public static ContentContainerFile GetFile(string fileName)
	{
		// For "tl_content_3.json" the extension is stripped, the 11-character prefix is cut, and
		// "3" parses to index 3. A rest that is not an integer gives a warning and null.
		if (int.TryParse(System.IO.Path.GetFileNameWithoutExtension(fileName).Remove(0, prefix.Length),out int index))
		{
			var cf = new ContentContainerFile(index);
			cf.ReadFile(fileName);
			return cf;
		}
		TalbevikDebug.LogWarning("Unable Gen ContentContainerFile");
		return null;
	}
}

public static class ContentPropertiesFactory
{
	public static IProperty GetProperty()
	{
		return null;
	}
}

public class TimelineContent : TimeLineGUISample, IMediator, IPlayableObject
{
	public int TimelineIndex { get; set; }=-1;
	/// <summary>
	/// Created lazily from TimelineIndex on first use, which also registers it in the cache. Asign
	/// replaces it.
	/// </summary>
	private ContentContainerFile File {
		get {
			if (m_File == null)
			{
				m_File = new ContentContainerFile(TimelineIndex);
			}
			return m_File;
		}
	}
	[SerializeField]
	private DataStruct ds;
	[System.Serializable]
	private class DataStruct : UIPanelDataStruct<TimelineContentClip>
	{		
			protected override System.Func<TimelineContentClip, bool> checkInVisibleMethod => (obj=>
			{
				return true;
			});
	}

	/// <summary>
	/// Per-type lists of clips to show, rebuilt on each redraw. ClearNotNeedToDisplayed strips the
	/// clips already on screen, so only new ones get drawn.
	/// </summary>
	private Dictionary<contentTypies, List<ContentRange>> needsToDisplayed=new Dictionary<contentTypies, List<ContentRange>>();
	ContentContainerFile m_File;

	/// <summary>
	/// Set by SetDirty and cleared only by DirtyCheck, which then rebuilds the views.
	/// </summary>
	bool isDirty;

	private void Start()
	{
		ds.prefab.gameObject.SetActive(false);
		// An unset id of 0 takes a fresh one from the manager. The mediator name built from it
		// must stay unchanged, since OnDestroy unregisters by that name.
		if (timelineID == 0)
		{
			timelineID = TimelineGUIManager.GetTimeTickIndex();
		}
		mediatorName = string.Format("TimelineContent_{0}", timelineID);
		Facade.instance.RegisterMediator(this);
	}

	private void OnDestroy()
	{
		Facade.instance.RemoveMediator(mediatorName);
	}

	private void Update()
	{
		DirtyCheck();
	}

	#region Dirty check
	private void DirtyCheck()
	{
		// Redraws when dirty, or on every 24th frame (frames 48, 72, and so on) while no key is
		// held. During playback it returns early and leaves isDirty set, so the redraw happens
		// once playback stops.
		if (isDirty || (UnityEngine.Time.frameCount % 24 == 0 && !Input.anyKey))
		{
			if (Player.isPlaying)
			{
				return;
			}
			isDirty = false;
			ClearDirty();
		}
	}	
	
	internal override void Flush()
	{
		File.Flush();
	}

	#endregion 

	#region 刷新集群
	/// <summary>
	/// 给特定内容片段的显示刷新图标
	/// </summary>
	public override void RedrawContent(ClipRange clip)
	{
		// Only a view already bound to this exact clip is refreshed. Otherwise the whole track is
		// flagged for a rebuild.
		foreach (var item in ds.alreadyDisplay)
		{
			if ((object)item.reference == clip)
			{
				print("draw child item");
				item.Refresh();
				return;
			}
		}
		Debug.LogWarning("Unable find item with. " + clip.ObjectID);
		SetDirty();
	}

	public void Asign(ContentContainerFile file)
	{
		m_File = file;
		SetDirty();
	}
	public void Refresh()
	{
		SetDirty();
	}
	#endregion
	/// <summary>
	/// Searches the file's behaviour lists rather than the views, so clips that are off screen
	/// still count.
	/// </summary>
	internal bool ContainsClip(ContentRange clip)
	{
		if (clip == null)
		{
			return false;
		}
		if(clip is ParticleClip)
		{
			return File.particles.Find(c => c.GetClip() == clip) != null;
		}
		else if (clip is SoundClip)
		{
			return File.audios.Find(c => c.GetClip() == clip) != null;
		}
		return false;
	}

	internal bool ContainsParticle(SFXBehaviour com)
	{
		return File.particles.Contains(com);
	}

	/// <summary>
	/// Editing stops before the behaviour leaves the list. The behaviour itself is not destroyed
	/// here, unlike in File.Delete.
	/// </summary>
	internal void DeleteAndRemove(SFXBehaviour sfx)
	{
		ContentEditor.Singleton.UnEdit();
		File.particles.Remove(sfx);
		SetDirty();
	}

	protected override ICollection<TimelineEditorable_Clip> getKnownClips()
	{
		// Returns a copy, so callers cannot change the displayed list.
		return new List<TimelineEditorable_Clip>(ds.alreadyDisplay);
	}

	private enum contentTypies
	{
		unknow,
		particle,
		audio,
		image,
		text
	}
	/// <summary>
	/// Gathers, per type, the file's clips whose time range overlaps the player's visible range.
	/// </summary>
	private void CalculateNeedToDisplayObjects()
	{
		if(needsToDisplayed==null)
		{
			needsToDisplayed = new Dictionary<contentTypies, List<ContentRange>>();
		}
		needsToDisplayed.Clear();
		var vts = Player.GetScreenTimeRange();
		range rNeed = new range() { e = vts.max, s = vts.min };
		// All four keys are made to exist even though only particles and audio are filled, because
		// the next two methods index every type directly.
		if (!needsToDisplayed.ContainsKey(contentTypies.particle))
		{
			needsToDisplayed.Add(contentTypies.particle, new List<ContentRange>());
		}
		if (!needsToDisplayed.ContainsKey(contentTypies.audio))
		{
			needsToDisplayed.Add(contentTypies.audio, new List<ContentRange>());
		}
		if (!needsToDisplayed.ContainsKey(contentTypies.image))
		{
			needsToDisplayed.Add(contentTypies.image, new List<ContentRange>());
		}
		if (!needsToDisplayed.ContainsKey(contentTypies.text))
		{
			needsToDisplayed.Add(contentTypies.text, new List<ContentRange>());
		}
		foreach (var item in File.particles)
		{
			var clip = item.GetClip();
			// Overlap is inclusive: a clip from 5 to 8 is still drawn when the screen range is 8
			// to 20.
			if (range.Cross(rNeed, clip))
			{
				needsToDisplayed[contentTypies.particle].Add(clip);
			}
		}
		foreach (var item in File.audios)
		{
			var clip = item.GetClip();
			if (range.Cross(rNeed, clip))
			{
				needsToDisplayed[contentTypies.audio].Add(clip);
			}
		}
	}

	private TimelineContentClip DrawClip(ContentRange clip, IPropertiesProvider com)
	{
		var instance = ds.GetT();
		instance.SetParent(this);
		ds.alreadyDisplay.Add(instance);
		instance.Prepare();
		instance.SetItem(clip,com);
		return instance;
	}

	/// <summary>
	/// Keeps the views whose clip is still needed and drops those clips from the to-draw lists.
	/// Every other view is recycled into the pool.
	/// </summary>
	private void ClearNotNeedToDisplayed()
	{
		List<TimelineContentClip> needsToUpdate = new List<TimelineContentClip>();
		// Besides answering RemoveAll, the predicate records each matched view in needsToUpdate as
		// a side effect.
		System.Predicate<ContentRange> presents = clip =>
		{
			foreach(var constained in ds.alreadyDisplay)
			{
				if(constained.Clip == clip)
				{
					needsToUpdate.Add(constained);
					return true;
				}
			}
			return false;
		};
		needsToDisplayed[contentTypies.particle].RemoveAll(presents);
		needsToDisplayed[contentTypies.audio].RemoveAll(presents);
		needsToDisplayed[contentTypies.image].RemoveAll(presents);
		needsToDisplayed[contentTypies.text].RemoveAll(presents);

		foreach (var item in ds.alreadyDisplay)
		{
			if (!needsToUpdate.Contains(item))
			{
				item.Recycle();
				ds.freeToUse.Push(item);
			}
		}
		// Removal waits until after the pooling loop, since alreadyDisplay cannot change while it
		// is being iterated.
		System.Predicate<TimelineContentClip> pred = item => !needsToUpdate.Contains(item);
		ds.alreadyDisplay.RemoveAll(pred);
	}

	private void DrawStillNeedtoDisplayed()
	{
		var particles = needsToDisplayed[contentTypies.particle];
		var audios = needsToDisplayed[contentTypies.audio];
		var images = needsToDisplayed[contentTypies.image];
		var texts = needsToDisplayed[contentTypies.text];
		foreach (var item in particles)
		{
			// The owning behaviour, found by clip identity, becomes the view's properties
			// provider. The track's Interactable flag is passed on to the view.
			DrawClip(item,File.particles.Find(i=>i.GetClip()==item)).Interactable = Interactable;
		}
		foreach (var item in audios)
		{
			DrawClip(item,File.audios.Find(i=>i.GetClip()==item)).Interactable=Interactable;
		}
	}

	/// <summary>
	/// Emptiness is judged by the clips held in the file, so clips off screen keep the track.
	/// </summary>
	internal void Delete(TimelineContentClip clip)
	{
		// The view goes back to the pool before the file deletes the clip's behaviour.
		clip.Recycle();
		ds.alreadyDisplay.Remove(clip);
		ds.freeToUse.Push(clip);
		File.Delete(clip.Clip as ContentRange);
		if (isEmptyTimeline())
		{
			DeleteThisTimeline();
		}
		else
		{
			Refresh();
		}
		VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn();
	}

	private bool isEmptyTimeline()
	{
		return File.particles.Count == 0 && File.audios.Count == 0;
	}
	private void DeleteThisTimeline()
	{
		//如果一条里面的所有素材都被删除了, 处理整条轨的时间
		Vision.MovieDirector.Editor.cache.Root.Remove(File);
		TimelineGUIManager.Remove(this);
		Player.Seek(Player.Time.time);
	}


	private void DeleteTimelineIfIsEmpty()
	{
		if (ds.alreadyDisplay.Count == 0)
		{
			DeleteThisTimeline();
		}
	}

	#region 删除timeline之内的control
	private UndoRedoCallback redoDeleteClip(TimelineContentClip clip)
	{
		return record =>
		{
			File.Delete(clip.Clip as ContentRange);
			clip.Recycle();
			ds.freeToUse.Push(clip);
			Refresh();
			return true;

		};
	}

	private EraseReferenceCallback eraseDelete(TimelineContentClip clip)
	{
		return (record, oldobj, newobj) =>
		{
			return true;//不怎么推荐这个方法直接返回true 这样可能会造成引用残留
		};
	}
	
	private UndoRedoCallback undoDelete(TimelineContentClip clip)
	{
		var item = clip.Clip as ContentRange;
		return record =>
		{
			isFreeWithTime(item.start, item.end);
			TalbevikDebug.NotImplementedException();
			File.Delete(clip.Clip as ContentRange);
			clip.Recycle();
			ds.freeToUse.Push(clip);
			Refresh();
			return true;

		};
	}
	
	private PurgeCallback purgeDelete(TimelineContentClip clip)
	{
		return record =>
		{
		};
	}
	#endregion
	/// <summary>
	/// Records the view hovered when the pointer is pressed. The single-click and double-click
	/// handlers then act on that view, or do nothing if none was hovered.
	/// </summary>
	public override void SendEveryClickMessage()
	{
		foreach (var item in ds.alreadyDisplay)
		{
			if (item.State.isHovered)
			{
				onClickHoveredClip = item;
				return;
			}
		}
		onClickHoveredClip = null;
	}

	public override void SendSingleClickMessage()
	{
		onClickHoveredClip?.OnPointerClick();
	}
	public override void SendDoubleClickMessage()
	{
		onClickHoveredClip?.OnDoubleClick();
	}
	/// <summary>
	/// Order matters: the needed set is computed first, then views no longer needed refill the
	/// pool, then only new clips get views, and finally every view re-reads its clip.
	/// </summary>
	private void ClearDirty()
	{

		CalculateNeedToDisplayObjects();
		ClearNotNeedToDisplayed();
		DrawStillNeedtoDisplayed();
		foreach (var item in ds.alreadyDisplay)
		{
			item.Refresh();
		}
	}

	internal void AddParticle(SFXBehaviourParticleSystem com)
	{
		Debug.LogWarning("Add pf file");
		File.particles.Add(com);
		SetDirty();
	}

	private void SetDirty()
	{
		isDirty = true;
	}

	#region haldle_notification
	public string mediatorName { get; set; }

	public void HandleNotification(Notification notification)
	{
		switch (notification.name)
		{
			// A changed ruler offset only moves the existing views. Every other notification,
			// including unknown names, forces a full rebuild.
			case "ChangeTimeRulerScale": SetDirty(); break;
			case "event-Force refresh time line": SetDirty(); break;
			case "TimelineOffsetChanged": UpdateChildren(); break;
			default:SetDirty();break;
		}
	}
	private void UpdateChildren()
	{
		foreach(var item in ds.alreadyDisplay)
		{
			item.Refresh();
		}
	}

	TimelineContentClip onClickHoveredClip;
	public string[] listNotificationInterests()
	{
		return new string[]
		{
			"event-Force refresh time line",
			"ChangeTimeRulerScale",
			"TimelineOffsetChanged"
		};
	}
	#endregion
	internal void AddAudio(AudioBehaviourLocalAudio com)
	{
		// There is no SetDirty here, so the clip appears on the next periodic pass of DirtyCheck
		// or on the next other change.
		File.audios.Add(com);
	}

	#region 重写播放方法
	public void Prepare()
	{
	}
	public void QuitPlay()
	{
	}
	public void Seek(float time)
	{
	}
	///控制和播放器通信
	public void SendNotification(string name,object data)
	{
		Vision.MovieDirector.Editor.Notifications.SendNotification(name, data);
	}

    #endregion
	/// <summary>
	/// Checks that no particle or audio clip on this track overlaps the span. Touching endpoints
	/// count as overlap, so 2 to 5 is not free next to a clip ending at 2.
	/// </summary>
	internal bool isFreeWithTime(float startTime, float endTime)
	{
		range r = new range(startTime,endTime);
		var particels = File.particles;
		var count = particels.Count;
		for(int i=0;i<count;i++)
		{
			
			if(range.Cross(particels[i].GetClip(),r))
			{
				return false;
			}
		}
		var audios = File.audios;
		count=audios.Count;
		for (int i = 0; i < count; i++)
		{
			if (range.Cross(audios[i].GetClip(), r))
			{
				return false;
			}
		}
		return true;

	}
	internal bool isFreeWith(float position, float size)
	{
		// Takes pixels: position 100 and size 50 give the span 100 to 150, and each end is then
		// scaled by Pixel2Time into time.
		float end=position+size;
		position *= Player.Pixel2Time;
		end *= Player.Pixel2Time;
		return isFreeWithTime(position, end);
	}

	#region 内容片段时域管理
	private struct range
	{
		public float s;
		public float e;
		public range(float a,float b)
		{
			// Endpoints are swapped as needed so s is never greater than e, which pointIn relies
			// on.
			if(a>b)
			{
				e = a;
				s = b;
			}
			else
			{
				e = b;
				s = a;
			}
		}
		private bool pointIn(float p)
		{
			return p >= s && p <= e;
		}
		private bool rangeIn(range r)
		{
			return pointIn(r.e) || pointIn(r.s);
		}
		/// <summary>
		/// Two ranges overlap when either holds an endpoint of the other. Checking both ways
		/// catches one range lying wholly inside the other, such as 3 to 4 inside 0 to 10.
		/// </summary>
		public static bool Cross(range ra,range rb)
		{
			return ra.rangeIn(rb) || rb.rangeIn(ra);
		}
		public static implicit operator range(ContentRange rng)
		{
			// Arguments are passed end first, and the constructor reorders them anyway.
			return new range(rng.end, rng.start);
		}
	}
	#endregion

	#region DrawContent
	internal void DrawContent(string type, object target)
	{
		switch (type)
		{
			case "ParticleSystem":
				var com = target as SFXBehaviourParticleSystem;
				if (com == null)
				{
					Debug.LogError("content timeline could not draw empty");
					return;
				}
				// Stamps the clip with this track's id before adding it.
				com.Clip.TimelineID = timelineID;
				File.particles.Add(com);
				SetDirty();
				break;
			case "localaudioclip":
				var sfx = target as AudioBehaviourLocalAudio;
				sfx.reference.TimelineID = timelineID;
				File.audios.Add(sfx);
				SetDirty();
				break;
		}
		// The file is saved after every call, even for a type the switch does not handle.
		File.Flush();
	}
	#endregion
}
public abstract class ContentRange : ClipRange
{
	internal abstract string GetDisplayText();
}

public class TimelineClipManager : MonoUISingleton<TimelineClipManager>
{
	internal static void TryAddParticleIntoScene(ResourceContentParticle clip)
	{
	}

	/// <summary>
	/// Reuses any PlayerParticle already in the scene, or else creates one on a new GameObject.
	/// </summary>
	internal static PlayerParticle CreateOrFindParticlePlayer()
	{
		var player = UnityEngine.Object.FindObjectOfType<PlayerParticle>();
		if (player == null)
		{
			player = new UnityEngine.GameObject("[particle player]").AddComponent<PlayerParticle>();
		}
		return player;
	}

	public void AddParticleIntoScene()
	{
	}
}
