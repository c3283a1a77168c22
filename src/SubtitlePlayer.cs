/*
 * Displays the subtitle that covers the player's current time and routes subtitle edits back to a
 * VisionFileSrt read from the editor cache. Seek looks up the covering subtitle and pushes it into
 * the TMPro child, or the UGUI child in the other branch. SetString, Add, Delete and
 * OnSubtitleChange write changes, mark the subtitle timeline dirty and Flush the file. The
 * singleton resolves through VisionInstanceManager, then FindObjectOfType, and otherwise builds a
 * new player under the 2D root, whose Init creates the area and both display children. The nested
 * Properties class feeds the properties panel and records the covering subtitle in lastCross, so
 * timeline redraws only refresh the panel when that subtitle changes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TalbevikCor.MVC;
using TalbevikCor.MVC.Patterns;
using TalbevikCor.MVC.Interfaces;
using UnityEngine.Events;

public class SubtitlePlayer : MonoBehaviour, IMediator, IPlayableObject, IPointerEnterHandler, IPointerExitHandler {

    /// <summary>
    /// Built in Start by GenerateProperties and handed to the panel by DrawProperties, so it is
    /// null until Start has run.
    /// </summary>
    IPropertiesProvider subtitleGlobalProperty;

    /// <summary>
    /// Subtitle found by the most recent GetProperties call, or null if none covered the time; it
    /// is compared by reference.
    /// </summary>
    Subtitle lastCross;
    /// <summary>
    /// Set and cleared by the panel callbacks in Properties; OnReferenceTimelineRedraw does nothing
    /// while this is false.
    /// </summary>
    bool isPropertiesPanelActived;

    /// <summary>
    /// Requested edit state for both display children; Update pushes it whenever it differs from
    /// m_UpdatedSubtitleInteractable.
    /// </summary>
    public static bool SubtitleInteractable;
    public SubtitleMDUGUI UGUI;
    public SubtitleTMPro TMPRo;

    #region provider property things
    /// <summary>
    /// The constructor reads singleton.TMPRo.StyleControl, so the TMPro child must already exist
    /// when GenerateProperties runs.
    /// </summary>
    class Properties : IPropertiesProvider {

        GaldaNix_Button createNewButton;
        GaldaNix_Button editCurrentButton;

        GaldaNix_TextDetail fontDetails;
        public virtual string PannelIdentity => "_vision_srt_player_subtitle";

        public Properties() {
            createNewButton = new GaldaNix_Button(SubtitlePlayer.singleton.CreateNewSubtitleClick) {
                FieldName = "拓展",
                ButtonText = "创建一个字幕"
            };
            editCurrentButton = new GaldaNix_Button(SubtitlePlayer.singleton.EditCurrentSubtitleThisTime) {
                FieldName = "拓展",
                ButtonText = "编辑字幕"
            };
            fontDetails = new GaldaNix_TextDetail(SubtitlePlayer.singleton.TMPRo.StyleControl);
        }

        /// <summary>
        /// Offers an edit button when a subtitle covers the current time, and a create button when
        /// none does, always followed by the font details; e.g. time 3.0 inside a 2–4 s subtitle
        /// gives [edit, font]. As a side effect it stores the covering subtitle in lastCross.
        /// </summary>
        public IProperty[] GetProperties() {
            var list = new List<IProperty>();
            var crossClip = SubtitlePlayer.singleton.CrossClip();
            SubtitlePlayer.singleton.lastCross = crossClip;
            if (crossClip != null) {
                list.Add(editCurrentButton);
            } else {
                list.Add(createNewButton);
            }
            list.Add(fontDetails);
            return list.ToArray();
        }

        public void OnPropertiesPanelActive() {
            SubtitlePlayer.singleton.isPropertiesPanelActived = true;
        }

        public void OnPropertiesPanelDeactive() {
            SubtitlePlayer.singleton.isPropertiesPanelActived = false;
        }
    }

    #endregion

    void GenerateProperties() {
        subtitleGlobalProperty = new Properties();
    }

    /// <summary>
    /// Returns the first subtitle in list order whose PointIn accepts the current player time, or
    /// null.
    /// </summary>
    Subtitle CrossClip() {
        return srtfile.GetSubtitle(Player.Time.time);
    }

    void CreateNewSubtitleClick() {
        Timeline_Subtitle.singleton?.CreateNewSubtitleClicked();
    }

    void EditCurrentSubtitleThisTime() {
        // Uses the subtitle saved by the last GetProperties call rather than looking it up again,
        // so the button edits what the panel showed.
        Timeline_Subtitle.singleton?.SendClick(this.lastCross);
    }

    /// <summary>
    /// Only lastCross is compared, and only GetProperties updates it; the panel is redrawn only
    /// when a different subtitle object (or none) now covers the time.
    /// </summary>
    void watchCrossedClipChangesRedrawProperties() {
        var crossClip = singleton.CrossClip();
        if (crossClip != lastCross) {
            DrawProperties();
        }
    }

    internal static void OnReferenceTimelineRedraw() {
        if (singleton.isPropertiesPanelActived) {
            singleton.watchCrossedClipChangesRedrawProperties();
        }
    }

    public string mediatorName { get; set; } = nameof(SubtitlePlayer);

    /// <summary>
    /// Each access queries the instance manager first; if nothing is registered it falls back to a
    /// scene search and then to creating a new player, so reading this can create a GameObject.
    /// </summary>
    public static SubtitlePlayer singleton {
        get {
            var t = VisionInstanceManager.EditorInstance.GetEditorInstance<SubtitlePlayer>();
            if (!t) {
                t = GetSubtitlePlayer();
            }
            return t;
        }
    }

    public static VisionFileSrt Srt {
        get {
            return singleton?.srtfile;
        }
    }

    public static VisionFileSrtSetting SrtSetting {
        get {
            return singleton?.srtSetting;
        }
    }

    /// <summary>
    /// Not stored: every access asks the cache for its first VisionFileSrt, so a replaced file is
    /// picked up at once.
    /// </summary>
    VisionFileSrt srtfile {
        get {
            return Vision.MovieDirector.Editor.cache.GetFirst<VisionFileSrt>();
        }
    }
    VisionFileSrtSetting srtSetting {
        get {
            return Vision.MovieDirector.Editor.cache.GetFirst<VisionFileSrtSetting>();
        }
    }

    internal Vision.MovieDirector.HierarchyItem GetHierarchyItem() {
        return null;
    }

    /// <summary>
    /// Registers this player so the singleton getter finds it; OnDestroy removes it again.
    /// </summary>
    void Awake() {
        VisionInstanceManager.EditorInstance.AddEditorInstance(this);
    }

    /// <summary>
    /// CheckLocalSRTFile runs first so that the subtitle file exists in the cache before anything
    /// reads it. Properties are built afterwards, once the display children exist. Registering with
    /// Player last lets Seek be driven from then on.
    /// </summary>
    void Start() {
        CheckLocalSRTFile();
        UsingSubtitle(srtSetting.isAdvance);
        GenerateProperties();
        Player.RegisterObject(this);
    }

    /// <summary>
    /// Last state actually applied to the children; it is only updated when the TMPro child exists.
    /// </summary>
    internal static bool m_UpdatedSubtitleInteractable;
    void Update() {
        if (m_UpdatedSubtitleInteractable != SubtitleInteractable) {
            UpdateInteractableState();
        }
    }

    private void OnDestroy() {
        VisionInstanceManager.EditorInstance.RemoveEditorInstance(this);
    }

    /// <summary>
    /// Builds the display hierarchy under this transform: an [Area] child that holds a UGUI and a
    /// TMPro subtitle object.
    /// </summary>
    internal void Init() {
        this.Awake();

        this.transform.localScale = Vector3.one;
        this.transform.localRotation = Quaternion.identity;
        this.transform.localPosition = Vector3.zero;

        // The area stretches across the parent's bottom edge: anchors (0,0)–(1,0) with y offsets
        // 30 to 90 give a full-width strip 60 units high, 30 units above the bottom.
        var area = new GameObject("[Area]", typeof(RectTransform));
        area.transform.SetParent(this.transform);
        area.transform.localPosition = Vector3.zero;
        area.transform.localRotation = Quaternion.identity;
        area.transform.localScale = Vector3.one;

        var viewrt = area.transform as RectTransform;
        viewrt.localScale = Vector3.one;
        viewrt.localPosition = Vector3.zero;
        viewrt.anchorMin = Vector2.zero;
        viewrt.anchorMax = Vector2.right;
        viewrt.offsetMax = new Vector2(0, 90);
        viewrt.offsetMin = new Vector2(0, 30);
        // The sliced frame ignores raycasts and starts hidden; OnPointerEnter and OnPointerExit
        // toggle it through areaGraphic.
        var img = viewrt.gameObject.AddComponent<Image>();
        img.raycastTarget = false;
        img.sprite = Global.Data.GetSpriteByName("rect_a2");
        img.type = Image.Type.Sliced;
        areaGraphic = img;
        areaGraphic.enabled = false;
        // Both children are created under the area; UsingSubtitle decides which one is active.
        UGUI = CreateSrtChild<SubtitleMDUGUI, InputField, Text>("[SRT_UGUI]", "[SRT_UGUI_TEXTCOMPONENT]", area.transform);
        TMPRo = CreateSrtChild<SubtitleTMPro, TMPro.TMP_InputField, TMPro.TextMeshProUGUI>("[SRT_TMPRo]", "[SRT_TMPRo_TEXTCOMPONENT]", area.transform);
        UpdateInteractableState();
    }

    /// <summary>
    /// Each child is updated only if it exists; if TMPRo is missing, the applied state is not
    /// recorded and Update calls this again every frame.
    /// </summary>
    void UpdateInteractableState() {
        if (UGUI) {
            UGUI.SetInteractable(SubtitleInteractable);
        }
        if (TMPRo) {
            TMPRo.SetInteractable(SubtitleInteractable);
            m_UpdatedSubtitleInteractable = SubtitleInteractable;
        }
    }

    /// <summary>
    /// Moves every subtitle that ends after the old end by the same amount the end grows. For
    /// example, old end 5 and new end 6 give an offset of 1, so a 7–9 s subtitle becomes 8–10 s.
    /// The reference itself ends exactly at 5, is not matched by the strict comparison, and only
    /// gets its end set to 6.
    /// </summary>
    internal static void SetNewEndFor(Subtitle reference, float newEnd) {
        var oldEnd = reference.end;
        var offset = newEnd - oldEnd;
        MoveSubtitleAfter(oldEnd, offset);
        reference.end = newEnd;
    }

    /// <summary>
    /// Strictly greater, so a subtitle ending exactly at the given time stays in place.
    /// </summary>
    public static void MoveSubtitleAfter(float end, float changes) {
        MoveSubtitles(SubtitlePlayer.singleton.srtfile.list.FindAll(r => r.end > end), changes);
    }

    /// <summary>
    /// Adds the offset to both start and end, so each duration is kept; results are not clamped.
    /// </summary>
    public static void MoveSubtitles(List<Subtitle> subtitles, float posoffset) {
        foreach (var para in subtitles) {
            para.start += posoffset;
            para.end += posoffset;
        }
    }

    /// <summary>
    /// The span is always 1.2 s, so t = 4 gives a 4–5.2 s subtitle. If a subtitle already covers t,
    /// SetString only replaces its text and keeps its times. The seek to t + 0.01 moves the
    /// playhead just past t so the display reads the new entry.
    /// </summary>
    public Subtitle TryAddSubtitleAt(float t, string txt = "请输入字幕") {
        var span = testGetsubtitleTime(txt);
        var one = srtfile.SetString(t, t + span, txt);
        Player.ManualSeek(t + 0.01f);
        return one;
    }

    /// <summary>
    /// Flush also sorts, drops empty entries and renumbers, so an edit that clears the text removes
    /// the subtitle.
    /// </summary>
    public void OnSubtitleChange() {
        Timeline_Subtitle.singleton?.SetDirty();
        srtfile.Flush();
    }

    float testGetsubtitleTime(string txt) {
        return 1.2f;
    }

    /// <summary>
    /// Creates the T1 display and T2 input on one object and the T3 text on a child. INIT runs last
    /// because implementations look up the input and text with GetComponentInChildren.
    /// </summary>
    T1 CreateSrtChild<T1, T2, T3>(string name1,
        string name2,
        Transform parent) where T1 : SubtitleSampleObject where T2 : Component where T3 : Component {
        var obj = new GameObject(name1, typeof(RectTransform));
        obj.transform.SetParent(parent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
        var srt = obj.AddComponent<T1>();
        var input = obj.AddComponent<T2>();

        GameObject texto = new GameObject(name2, typeof(RectTransform));
        var txt = texto.AddComponent<T3>();
        texto.transform.SetParent(obj.transform);
        texto.transform.localPosition = Vector3.zero;
        texto.transform.localScale = Vector3.one;
        texto.transform.localRotation = Quaternion.identity;
        srt.INIT();
        return srt;
    }

    internal void SetStyle(Font referenceFont, ResourceContentFontPreset reference) {
        TMPRo.SetFontAsset(referenceFont, reference);
        srtSetting.SetTMProPreset(reference);
        TalbevikDebug.LogEditor("<color=red>属性面板更新字幕样式</color>");
    }

    /// <summary>
    /// Flushes right after adding, so a subtitle with empty content is dropped again immediately.
    /// </summary>
    internal void Add(Subtitle para) {
        Debug.LogWarning("Add");
        srtfile.Add(para);
        Timeline_Subtitle.singleton.SetDirty();
        srtfile.Flush();
    }

    /// <summary>
    /// After removal the properties panel is reopened with no provider.
    /// </summary>
    internal void Delete(Subtitle para) {
        srtfile.Remove(para);
        Timeline_Subtitle.singleton.SetDirty();
        srtfile.Flush();
        VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn();
    }

    [Obsolete("", true)]
    internal void Play(VisionFileSrt source) {
        
    }

    /// <summary>
    /// Edits the subtitle under the current time, or creates a 1 s one starting there if none
    /// covers it, then notifies the timeline and saves.
    /// </summary>
    internal void SetString(string subtitle) {
        srtfile.SetString(Player.Time.time, subtitle);
        TalbevikCor.MVC.Core.Facade.instance.SendNotification("mark-as-dirty-", "timeline_subtitle");
        srtfile.Flush();
    }

    /// <summary>
    /// Rescans the cache root's files with GetFiles(true) before GetOrCreate, so a subtitle.json
    /// already on disk is found instead of a new one being made.
    /// </summary>
    void CheckLocalSRTFile() {
        var bac = Vision.MovieDirector.Editor.cache;
        bac.Root.GetFiles(true);
        bac.GetOrCreate<VisionFileSrt>(VisionFileSrt.SRTConfigFileName);
    }

    internal void DrawProperties() {
        TalbevikDebug.LogEditor("Display Subtitle Properties", TalbevikDebugLogType.Normal_5);
        VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn(subtitleGlobalProperty);
    }

    /// <summary>
    /// Returns the file's own list, so changes to it change the data that Flush writes.
    /// </summary>
    internal List<Subtitle> GetParms() {
        return srtfile.list;
    }

    /// <summary>
    /// Only children that are active in the hierarchy enter edit mode.
    /// </summary>
    internal void EnableSubtitleEdit() {
        if (UGUI.gameObject.activeInHierarchy) {
            UGUI.EnableEdit();
        }
        if (TMPRo.gameObject.activeInHierarchy) {
            TMPRo.EnableEdit();
        }
    }

    /// <summary>
    /// 配置操作
    /// </summary>
    [Obsolete("VisionFileSrtSetting", true)]
    public static class Setting {
        private static string configName = "srt.setting";

        private static Config config;

        /// <summary>
        /// Loads the config from the cache root path when the file exists; otherwise writes
        /// defaults (advanced on, offset 0, lower-centre anchor).
        /// </summary>
        static Setting() {
            var path = string.Format("{0}\\{1}", Vision.MovieDirector.Editor.cache.Root.Path, configName);

            if (File.Exists(path)) {
                config = LitJson.JsonMapper.ToObject<Config>(File.ReadAllText(path));
                TalbevikDebug.LogWarning("Loaded SRT Setting.");
            } else {
                config = new Config() {
                    isAdvance = true,
                    PositionY = 0f,
                    Anchor = (int)TextAnchor.LowerCenter
                };
                File.WriteAllText(path, LitJson.JsonMapper.ToJson(config));
            }
        }

        [Serializable]
        class Config {
            public bool isAdvance;
            public float PositionY;
            public int Anchor;

            public VisionTextStyleData TMProStyle;
        }

        public static float offsetY {
            get {
                return config.PositionY;
            }
            set {
                config.PositionY = value;
                Flush();
            }
        }

        public static TextAnchor anchor {
            get {
                return (TextAnchor)config.Anchor;
            }
            set {
                config.Anchor = (int)value;
            }
        }

        public static bool IsAdvance {
            get {
                return isAdvance;
            }
            set {
                isAdvance = value;
                UsingSubtitle(value);
            }
        }
        static bool isAdvance { get; set; } = true;

        /// <summary>
        /// Captures the TMPro text material into the config, when there is one, before writing the
        /// JSON.
        /// </summary>
        static void Flush() {
            var mat = SubtitlePlayer.singleton.TMPRo.GetTxtComponent()?.fontMaterial;
            if (mat != null) {
                config.TMProStyle = new VisionTextStyleData(mat);
            }
            var path = string.Format("{0}\\{1}", Vision.MovieDirector.Editor.cache.Root.Path, configName);

            File.WriteAllText(path, LitJson.JsonMapper.ToJson(config));
        }

        internal static void SetTMProPreset(ResourceContentFontPreset reference) {
            config.TMProStyle = new VisionTextStyleData();
        }
    }

    /// <summary>
    /// isAdvanceSubtitleText always returns true, so only the TMPro branch runs; sub is null
    /// between subtitles, which clears the shown text.
    /// </summary>
    public void Seek(float time) {
        var sub = srtfile.GetSubtitle(time);
        if (isAdvanceSubtitleText()) {//if using advance
            UGUI.Disable();
            TMPRo.Enable();
            TMPRo.SetParagraph(sub);
        } else {//using normal
            UGUI.Enable();
            TMPRo.Disable();
            UGUI.SetParagraph(sub);
        }
    }

    bool isAdvanceSubtitleText() {
        return true;//all TMPRO 
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true when either active child is currently
    /// editing its field.
    /// </summary>
    internal bool blockAreaMove() {
        return UGUI.gameObject.activeInHierarchy && UGUI.isFieldEditing || TMPRo.gameObject.activeInHierarchy && TMPRo.isFieldEditing;
    }

    /// <summary>
    /// The argument is overwritten with true, so the UGUI child is always hidden and the TMPro
    /// child shown, whatever the setting says.
    /// </summary>
    private static void UsingSubtitle(bool value) {
        value = true;
        singleton.UGUI.gameObject.SetActive(!value);
        singleton.TMPRo.gameObject.SetActive(value);
    }

    /// <summary>
    /// Declares no interests, matching the empty HandleNotification below.
    /// </summary>
    public string[] listNotificationInterests() {
        return new string[] { };
    }

    public void HandleNotification(Notification notification) {

    }

    /// <summary>
    /// Forwards to the editor's notification hub rather than the MVC facade used in SetString.
    /// </summary>
    public void SendNotification(string name, object data = null) {
        Vision.MovieDirector.Editor.Notifications.SendNotification(name, data);
    }

    public void Prepare() {
    }

    public void QuitPlay() {
    }

    public static SubtitlePlayer GetInstance() {
        return singleton;
    }

    static SubtitlePlayer GetSubtitlePlayer() {
        var edit = FindObjectOfType<SubtitlePlayer>();
        if (!edit)
        {
            edit = CreateAnSrtPlayer();
        }

        return edit;
    }

    /// <summary>
    /// Builds a full-stretch player under the 2D root, makes sure the subtitle file exists, then
    /// runs Init to build the children.
    /// </summary>
    private static SubtitlePlayer CreateAnSrtPlayer() {
        //找到主Canvas
        var root2d = VAEditor.Scene.Root2D;
        var item = new GameObject("[SRT PLAYER]", typeof(RectTransform));
        item.transform.SetParent(root2d.Root.transform);
        item.transform.localRotation = Quaternion.identity;

        var comp = item.AddComponent<SubtitlePlayer>();

        comp.CheckLocalSRTFile();

        var rect = item.transform as RectTransform;
        rect.anchorMax = Vector2.one;
        rect.anchorMin = Vector2.zero;
        rect.offsetMax = rect.offsetMin = Vector2.zero;

        comp.Init();
        return comp;
    }

    #region drag sample version
    /// <summary>
    /// After Init, child 0 is the [Area] object.
    /// </summary>
    RectTransform GetDisplayedRect() {
        return transform.GetChild(0) as RectTransform;
    }
    #endregion


    /// <summary>
    /// Assigned in Init; the pointer handlers below dereference it, so they require Init to have
    /// run.
    /// </summary>
    Graphic areaGraphic;

    public void OnPointerExit(PointerEventData eventData) {
        areaGraphic.enabled = false;
    }

    public void OnPointerEnter(PointerEventData eventData) {
        areaGraphic.enabled = true;
    }
}
