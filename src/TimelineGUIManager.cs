/*
 * Singleton that owns the timeline rows of the editor GUI. It keeps two registries: an instance
 * dictionary from timeline ID to every registered row, and a static list of content timelines
 * indexed by creation order. Rows are instantiated from named prefab entries that Awake
 * deactivates, so each creation path must activate its copy. One second after Start it builds rows
 * and characters from the editor's cached files, then waits for the editor to be ready before
 * seeking to zero and reporting ready. Each frame it forwards click input to every interactable
 * row.
 */
using TalbevikCor.FIO;
using TalbevikCor.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vision;
using Vision.MovieDirector;
using static VisionHelper;

public class TimelineGUIManager : MonoBehaviour
{
    [SerializeField]
    TimelineCreatePrefabs[] Prefabs;

    [Serializable]
    struct TimelineCreatePrefabs
    {
        public String Name;
        public TimeLineGUISample Sample;
    }

    TimelineGUIAutoNavi autoNavi;
    TimelineGUIFilter guiFilter;
    /// <summary>
    /// Every registered row keyed by its timelineID. Static helpers that use single without a null
    /// check throw NullReferenceException when no manager exists.
    /// </summary>
    Dictionary<int, TimeLineGUISample> m_TLMaps = new Dictionary<int, TimeLineGUISample>();

    private static String N_TimelineCharacter = "TimelineCharacter";
    private static String N_TimelineContent = "TimelineContent";
    private static String N_TimelineSubtitleAudio = "TimelineSubtitleAudio";
    private static String N_TimelineCanvasLayer = "TimelineCanvasLayer";

    /// <summary>
    /// Static, so it outlives an instance; Init replaces it in Awake and Clear empties it on
    /// destroy.
    /// </summary>
    static List<TimelineContent> ContentTimelines = new List<TimelineContent>();
    static TimelineGUIManager single;

    /// <summary>
    /// Set while OnInstantiateInit walks the cached files and cleared after the loop.
    /// </summary>
    internal static bool TIMELINE_INSTANTIATE_ING { get; private set; }

    private void Awake()
    {
        // Gives each new manager an empty content list.
        Init();
        single = this;

        foreach (var p in Prefabs)
        {
            // Templates stay hidden; copies of an inactive object start inactive too, hence the
            // explicit SetActive(true) after each Instantiate below.
            p.Sample.gameObject.SetActive(false);
        }
        autoNavi = GetComponent<TimelineGUIAutoNavi>();
        // A fresh filter component is added on every Awake rather than read from the scene.
        guiFilter =  gameObject.AddComponent<TimelineGUIFilter>();
    }

    private void Start()
    {
        CoroutineHelper.DoInLater(OnInstantiateInit, 1f);
    }

    private void OnDestroy()
    {
        try
        {

            // Exceptions from clearing are swallowed so single is still reset.
            Clear();
        }
        catch (Exception e)
        {

        }
        single = null;
    }

    private void Update()
    {
        // The three flags are checked separately; when more than one is set, messages go out in
        // this order.
        if (UserInputUtility.Click)
        {
            doEveryThingsWhileSingleClick();
        }
        if (UserInputUtility.SingleClick)
        {
            doThingsWhileSingleClick();
        }
        if (UserInputUtility.DoubleClick)
        {
            doThingsWhileDoubleClick();
        }
    }

    private void setFocus(GameObject go)
    {
        var layoutFocus = go.GetComponent<AutoHeightLayoutClips>();
        // autoNavi comes from GetComponent in Awake, so focusing needs a TimelineGUIAutoNavi on
        // the manager's object whenever the target has layout clips.
        if (layoutFocus) autoNavi.FocusTo(layoutFocus);
    }

    private void doThingsWhileDoubleClick()
    {
        EnumerateTimelines(t =>
        {
            t.SendDoubleClickMessage();
        });
    }

    private void doThingsWhileSingleClick()
    {
        EnumerateTimelines(t =>
        {
            t.SendSingleClickMessage();
        });
    }

    private void doEveryThingsWhileSingleClick()
    {
        EnumerateTimelines(t =>
        {
            t.SendEveryClickMessage();
        });
    }

    private void EnumerateTimelines (Action<TimeLineGUISample> callback)
    {
        // Works on an array copy, so a callback may register or unregister rows without breaking
        // dictionary enumeration.
        var mapTimelines = GetAllTimeline();


        for (int i = 0; i < mapTimelines.Length; i++)
        {
            try
            {
                var tlSample = mapTimelines[i];
                // Locked rows never receive click messages.
                if (!tlSample.Interactable) continue;
                // Any exception from one row is caught so the remaining rows still get the
                // message.
                callback?.Invoke(tlSample);

            }
            catch (Exception e)
            {

            }
        }
    }

    #region Timeline Matched Character

    public static TimeLineGUISample[] GetAllTimeline()
    {
        // The array follows the dictionary's enumeration order.
        TimeLineGUISample[] result = new TimeLineGUISample[single.m_TLMaps.Count];
        single.m_TLMaps.Values.CopyTo(result, 0);

        return result;
    }

    private void TryCreateTimeline(CharacterBehaviour ctrl)
    {
        // Returns silently when no prefab entry is named TimelineCharacter.
        var timelinePrefab = GetTimeLinePrefab(N_TimelineCharacter) as TimelineCharacter;
        if (timelinePrefab != null)
        {
            var tl = Instantiate(timelinePrefab, transform);
            
            // GetTimeTickIndex gives an ID that the map does not hold yet.
            tl.timelineID = GetTimeTickIndex();
            tl.gameObject.SetActive(true);
            tl.SetController(ctrl);
            // Adds directly, so an existing key would throw instead of being logged as
            // RegisterTimeline does.
            m_TLMaps.Add(tl.timelineID, tl);
        }
    }
    #endregion

    #region Instantiate with Time

    private void OnInstantiateInit()
    {
        TIMELINE_INSTANTIATE_ING = true;

        // Type checks run in order: camera config, character, then any other VisionFile through
        // the handler registry.
        var files = Vision.MovieDirector.Editor.cache.Root.GetFiles(false);
        foreach (var item in files)
        {
            if (item == null)
            {
                continue;
            }
            if (item is Timeline_Camera.CameraConfigFile)
            {
                Handle(item as Timeline_Camera.CameraConfigFile);
                continue;
            }
            if (item is VisionFileCharacter)
            {
                Handle(item as VisionFileCharacter);
                continue;
            }

            #region Common VisionFile
            var visionfile = item as VisionFile;
            // Files the registry reports as already handled are skipped.
            if (VisionFileHandlerUtil.lastInstance.isAlreadyHandled(visionfile))
            {
                continue;
            }

            // The handler is chosen by the item's runtime type; files with no handler are skipped.
            var hander = VisionFileHandlerUtil.lastInstance?.GetHandler(item.GetType());
            if (hander == null)
            {
                continue;
            }

            hander.Handle(visionfile);
            #endregion
        }

        TIMELINE_INSTANTIATE_ING = false;

        Player.Seek(0);
        CoroutineHelper.PushCoroutine(waitEditorReadySeekBeginTime());
    }

    IEnumerator waitEditorReadySeekBeginTime()
    {
        // Waits one frame, then polls at each end of frame until VAEditor.EditorReady, and seeks
        // to zero twice more: after one more frame end and again one second later.
        yield return null;
        while (!VAEditor.EditorReady)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        Player.Seek(0);

        yield return new WaitForSeconds(1f);
        Player.Seek(0);

        // The background music check is yielded inside the coroutine before the runtime editor is
        // told it is ready.
        yield return backgroundMusicUtility.CheckOrReloadBackgroundMusicsAsync();

        Vision.MovieDirector.Editor.RuntimeEditor.EditorReady();
    }

    private void Handle(VisionFileCharacter file)
    {
        // Prefers the repository character with the same reference hash; the file's own source
        // content is only the fallback.
        var role = GetMatchedRoleFrom(file);

        if (role == null)
        {
            // A direct cast, so source content of another type throws InvalidCastException; a null
            // source or content gives null.
            role = (ResourceContentCharacter)file.GetSource()?.GetContent();
        }

        if (role == null)
        {
            // With no asset from either place, the character is skipped after logging its hash.
            Debug.LogError("can not load character asset " + file.GetReferenceHash());
            return;
        }

        GameObject go; CharacterBehaviour ctrl;
        InstantiateRole(file, role, out go, out ctrl);
        ctrl.TellReferenceData(role);

        VAEditor.CreateCharacter(ctrl);
    }

    void InstantiateRole(VisionFileCharacter file, ResourceContentCharacter role, out GameObject obj, out CharacterBehaviour ctrl)
    {
        AssetDeployer.InstantiateRole(file, role, out obj, out ctrl);
    }

    static ResourceContentCharacter GetMatchedRoleFrom(VisionFileCharacter file)
    {
        var characters = Vision.MovieDirector.Editor.Resource.repo.GetCharacters();
        ResourceContentCharacter matchedRole = null;
        foreach (var chara in characters)
        {
            // First character whose hash equals the file's reference hash exactly; null when none
            // matches.
            if (String.Equals(file.GetReferenceHash(), chara.hash))
            {
                matchedRole = chara;
                break;
            }
        }

        return matchedRole;
    }

    internal static Timeline_SubtitleAudio CreateNewSubtitleAudioChannel()
    {
        var timelinePrefab = single.GetTimeLinePrefab(N_TimelineSubtitleAudio) as Timeline_SubtitleAudio;
        if (timelinePrefab != null)
        {
            var tl = Instantiate(timelinePrefab, single.transform);
            tl.timelineID = GetTimeTickIndex();
            tl.gameObject.SetActive(true);

            // RegisterTimeline logs, rather than throws, if the ID were already present.
            RegisterTimeline(tl);
            return tl;
        }
        Debug.LogError($"{N_TimelineSubtitleAudio} NOT FOUNDED");
        return null;
    }

    public static TimeLineGUISample FindTimeline(Predicate<TimeLineGUISample> match)
    {
        // Enumerable.First throws InvalidOperationException when no row matches.
        return single.m_TLMaps.Values.First(a => match(a));
    }

    public static TimeLineGUISample FindTimeline(int timelineID)
    {
        var nms = new List<TimeLineGUISample>(single.m_TLMaps.Values);
        // Scans values by their timelineID field and returns null when none matches.
        return nms.Find(tl => tl.timelineID == timelineID);
    }

    private void Handle(Timeline_Camera.CameraConfigFile value)
    {
        Timeline_Camera.SetConfig(value);
    }

    private TimeLineGUISample GetTimeLinePrefab(String tn)
    {
        if (String.IsNullOrEmpty(tn)) return null;
        for (int i = 0; i < Prefabs.Length; i++)
        {
            if (String.Equals(tn, Prefabs[i].Name))
            {
                return Prefabs[i].Sample;
            }
        }
        return null;
    }


    #endregion
    /// <summary>
    /// Unity's bool conversion: false before Awake and after the manager is destroyed.
    /// </summary>
    public static bool IsReady { get => single; }

    #region Timeline RectTransform Calculation

    private void makeVisible(bool visible = true)
    {
        foreach (var tl in m_TLMaps)
        {
            // Only registered rows change; the hidden prefab templates stay inactive.
            tl.Value.gameObject.SetActive(visible);
        }
    }

    #endregion

    #region Timeline Callback

    private static void Clear()
    {
        ContentTimelines.Clear();
    }

    private static void Init()
    {
        ContentTimelines = new List<TimelineContent>();

    }

    private TimelineContent GetTimelineContent()
    {
        return GetTimeLinePrefab(N_TimelineContent) as TimelineContent;
    }

    #endregion

    internal static void Remove(TimelineContent tl)
    {
        // Only the content list is updated here; the ID map is not touched.
        if (ContentTimelines.Contains(tl))
        {
            ContentTimelines.Remove(tl);
        }
        // Unity destroys the object at the end of the frame, not immediately.
        UnityEngine.Object.Destroy(tl.gameObject);
    }

    public static T CreateTimeline<T>() where T : TimeLineGUISample
    {
        var prefab = GetTimelinePrefab<T>();
        // A missing prefab makes Instantiate throw ArgumentException. The copy is neither
        // registered nor given a new timelineID here.
        var obj = UnityEngine.Object.Instantiate(prefab, single.transform);
        // Drops the "(Clone)" suffix Unity appends.
        obj.name = prefab.name;
        obj.gameObject.SetActive(true);
        return obj;
    }

    public static T GetTimelinePrefab<T>() where T : TimeLineGUISample
    {
        var seekPrefab = typeof(T).Name;
        // Null when no manager exists, no entry has T's class name, or that entry is not a T.
        return single?.GetTimeLinePrefab(seekPrefab) as T;
    }

    internal static void CreateTimelineFor(ICanvasLayer canvasLayer)
    {
        var tl = UnityEngine.Object.Instantiate(single.GetTimeLinePrefab(N_TimelineCanvasLayer), single.transform) as Timeline_Canvaslayer;
        tl.timelineID = GetTimeTickIndex();
        // The layer learns its ID before the row is registered under the same ID.
        canvasLayer.SetTimelineIndex(tl.timelineID);
        tl.SetActive(canvasLayer);
        RegisterTimeline(tl.timelineID, tl);
    }

    internal static TimelineContent FindTimeline(SFXBehaviour obj)
    {
        // First content timeline containing the effect, or null.
        return ContentTimelines.Find(tl => tl.ContainsParticle(obj));
    }

    internal static TimelineContent FindTimeline(ContentRange clip)
    {
        return ContentTimelines.Find(tl => tl.ContainsClip(clip));
    }

    internal static void SetFocus(Component go)
    {
        SetFocus(go.gameObject);
    }

    internal static void SetFocus(GameObject go)
    {
        single?.setFocus(go);
    }

    public static void MakeVisible(bool visible = true)
    {
        single?.makeVisible(visible);
    }

    internal static void RegisterObject(CharacterBehaviour timelineprovider)
    {
        // Does nothing when no manager exists.
        if (single)
        {
            single.TryCreateTimeline(timelineprovider);
        }
    }

    internal static void RegisterTimeline(TimeLineGUISample timeline)
    {
        RegisterTimeline(timeline.timelineID, timeline);

    }
    internal static void RegisterTimeline(int id, TimeLineGUISample timeline)
    {

        if (!single.m_TLMaps.ContainsKey(id))
        {
            // A duplicate ID is logged and the first row stays registered.
            single.m_TLMaps.Add(id, timeline);
            return;
        }

        TalbevikDebug.LogException(new Exception(string.Format("TimelineGUI aldreayContains timeline@{0}", id)));
    }

    internal static void UnRegisterTimeline(TimeLineGUISample timeline)
    {
        UnRegisterTimeline(timeline.timelineID);
    }

    internal static void UnRegisterTimeline(int id)
    {
        // No manager means nothing to remove; an unknown ID is logged below.
        if (!single)
        {
            return;
        }
        if (single.m_TLMaps.ContainsKey(id))
        {
            single.m_TLMaps.Remove(id);
            return;
        }

        TalbevikDebug.LogException(new Exception(string.Format("TimelineGUI NOT EXIST timeline@{0}", id)));

    }

    internal static TimelineContent TryGetTimeline(int index, float p, float size)
    {
        // Example: with two content timelines (indices 0 and 1), asking for index 5 creates a new
        // one whose TimelineIndex is 2, not 5.
        foreach (var tl in ContentTimelines)
        {
            if (tl.TimelineIndex == index)
            {
                return tl;
            }
        }
        return CreateNewTimeline();
    }

    internal static TimelineContent TryGetTimelineByFreeTime(float starttime, float endtime)
    {
        // Reuses the first existing row whose isFreeWithTime accepts the range; a new row keeps
        // the Interactable value of its prefab.
        for (int i = 0; i < ContentTimelines.Count; i++)
        {
            if (ContentTimelines[i].isFreeWithTime(starttime, endtime))
            {
                return ContentTimelines[i];
            }
        }
        return CreateNewTimeline();
    }

    public static TimelineContent CreateNewTimeline()
    {
        var contentTimeline = single?.GetTimelineContent();
        if (contentTimeline == null)
        {
            // Thrown when no manager exists or no TimelineContent prefab is found.
            throw new Exception("TimelineContent的预制对象不能为空或者不能获取");
        }
        // The name is set on the prefab, and the copy inherits it plus "(Clone)"; string
        // concatenation runs left to right, so with 2 timelines it ends in "21".
        contentTimeline.name = "FlexContentContainer (timeline)" + ContentTimelines.Count + 1;
        var newtl = Instantiate(contentTimeline, single.transform);
        // Indices follow creation order: the first row is 0, the next 1, and so on.
        newtl.TimelineIndex = ContentTimelines.Count;
        // Loops until the ID is neither 0 nor already in the map.
        while (newtl.timelineID == 0 || single.m_TLMaps.ContainsKey(newtl.timelineID))
        {
            newtl.timelineID = GetTimeTickIndex();
        }
        single.m_TLMaps.Add(newtl.timelineID, newtl);
        newtl.gameObject.SetActive(true);
        // Registered in both the ID map and the content list before being returned.
        ContentTimelines.Add(newtl);

        return newtl;
    }

    /// <summary>
    /// One shared generator created with the type, so repeated calls within one tick still differ.
    /// </summary>
    private static readonly System.Random s_TickRandom = new System.Random();

    internal static int GetTimeTickIndex()
    {
        // Adds a random int to the tick count; the int cast discards the high bits, so the result
        // can be negative or zero, and it is drawn again while the map already holds it.
        int id;
        do
        {
            // Example: a remainder of 3,000,000,000 plus a draw of 0 exceeds int.MaxValue and
            // wraps to -1,294,967,296.
            id = (int)((DateTime.Now.Ticks % uint.MaxValue) + s_TickRandom.Next());
        }
        while (single != null && single.m_TLMaps.ContainsKey(id));
        return id;
    }

    internal static TimelineContent TryGetTimelineByFreeFieldTime(float start, float end)
    {
        for (int i = 0; i < ContentTimelines.Count; i++)
        {
            if (ContentTimelines[i].isFreeWithTime(start, end))
            {
                return ContentTimelines[i];
            }
        }
        var tltn = CreateNewTimeline();
        // Setting Interactable runs the full refresh, so the new row accepts input even if its
        // prefab was locked.
        tltn.Interactable = true;
        return tltn;

    }

    internal static TimelineContent TryGetTimelineByFreeField(float position, float size)
    {
        for (int i = 0; i < ContentTimelines.Count; i++)
        {
            // Same as the time-based lookup, but tests a position and size with isFreeWith.
            if (ContentTimelines[i].isFreeWith(position, size))
            {
                return ContentTimelines[i];
            }
        }
        var tltn = CreateNewTimeline();
        tltn.Interactable = true;
        return tltn;
    }

    internal static void SetFilter(Predicate<TimeLineGUISample> predicate, bool containsStatic)
    {
        // No-op when no manager exists.
        single?.guiFilter?.SetFilter(predicate, containsStatic);
    }
}
