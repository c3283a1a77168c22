/*
 * Keeps a timeline of camera keyframes ("flags"). Each flag holds a time, a type (Flash or
 * Roaming), a note and a main-camera pose, and the list is stored as a JSON array through
 * CameraConfigFile. On Start the component loads the config, builds one scene model per flag
 * through createFlagBind and Bind, and registers for notifications and with the Player. Adding or
 * deleting a flag changes the config list, the scene models and the file, then SetDirty schedules
 * a Refresh on the next Update, which pools timeline UI items for the flags in view. During
 * playback, or while editor follow is on, Seek finds the flags around the time and either snaps
 * Camera.main or interpolates it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;
using System.Linq;
using TalbevikCor.MVC.Patterns;
using TalbevikCor.MVC.Interfaces;
using Vision.MovieDirector;
using System.Collections.Generic;
using System;
using System.IO;
/// <summary>
/// 时间线中摄像机的控制 （包括 闪现点和漫游点）
/// </summary>
public class Timeline_Camera : MonoBehaviour,IMediator,IPlayableObject {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Static members reach the instance through it, and
    /// those that use it without ?. need a live instance.
    /// </summary>
    static Timeline_Camera singleton;
    static Material grayMaterial;
    /// <summary>
    /// Null when no instance exists, which is why Clear uses ?. on it.
    /// </summary>
    static internal List<Timeline_CameraFlagVisibleModel> CamModels {
        get{ return singleton?.m_KnownCams;}
    }
    List<Timeline_CameraFlagVisibleModel> m_KnownCams = new List<Timeline_CameraFlagVisibleModel>();
    /// <summary>
    /// Filled in Start. If any entry's value is true, Seek returns at once and the camera is not
    /// moved.
    /// </summary>
    List<EditorDecision> m_BlockCameraTraceDecisions = new List<EditorDecision>();
    /// <summary>
    /// Builds one shared material from a named shader on first use and caches it. If the shader is
    /// missing it logs, returns null, and the next call tries again.
    /// </summary>
    static internal Material GetTraceImageMat() {
        if (grayMaterial == null) {
            var name = "Vision3D/GreyImageMaskable";
            var shader = Global.Data.GetNamedAssets<Shader>(name);
            if (shader != null) {
                grayMaterial = new Material(shader);
                grayMaterial.SetFloat("_Level", 1.2f);

            }
            else {
                Debug.LogError("Shader " + name + " cant loaded.");
            }
        }
        return grayMaterial;
    }

    #region configs
    /// <summary>
    /// JSON-backed store for the flag list. Flush writes only the flags array, so
    /// EditorCameraFollow and defaultPositionWasSet are never saved to disk.
    /// </summary>
    internal class CameraConfigFile : VisionFileJsonSerialized {

        bool markAsDirty = false;
        public override bool MarkAsDirty => markAsDirty;
        public List<FlagsDetail> flags;
        public bool EditorCameraFollow { get; set; }
        /// <summary>
        /// Set whenever a file is read, and also by editorSceneWasLoaded. This means the first
        /// flag's pose is replaced by a loaded scene's pose at most once per config instance.
        /// </summary>
        internal bool defaultPositionWasSet = false;

        /// <summary>
        /// With no file present, it places the main camera at (3,3,3) looking at the origin, seeds
        /// one Flash flag at time 0 with that pose, and writes the file at once. Otherwise it reads
        /// the file and falls back to an empty list if reading throws.
        /// </summary>
        public CameraConfigFile() {
            Name = FileName;
            Extension = fileType;
            // Path is built from parent, so parent must be set before File.Exists(Path) runs.
            if (parent == null) {
                parent = Editor.cache.Root;
            }
            if (!File.Exists(Path)) {
                flags = new List<FlagsDetail>();
                // Moves the live main camera as a side effect, so the seed flag records this pose.
                Camera.main.transform.position = Vector3.one * 3;
                Camera.main.transform.LookAt(Vector3.zero);
                FlagsDetail detail = new FlagsDetail() {
                    notice = "First Location， Can not move ",
                    time = 0,
                    type = CameraFlag.Flash,
                    position = Camera.main.transform.position,
                    rotation = Camera.main.transform.rotation
                };
                flags.Add(detail);
                Flush();
            }
            else {
                try {
                    ReadFile(Path);

                } catch {
                    UnityEngine.Debug.LogError("Cannot Read file " + Path);
                    flags = new List<FlagsDetail>();
                }
            }
        }
        /// <summary>
        /// Reads from the given path. If that file does not exist, ReadFile does nothing and flags
        /// stays null.
        /// </summary>
        public CameraConfigFile(string filename) {
            Name = System.IO.Path.GetFileNameWithoutExtension(filename);
            Extension = System.IO.Path.GetExtension(filename);
            ReadFile(filename);
        }
        public override List<string> ListDependence() {
            return new List<string>();
        }

        public override void CopyThisTo(System.IO.Stream s) {
            CopyObjectTo(flags, s);
        }

        public override void ReadFile(string filename) {
            if (System.IO.File.Exists(filename)) {
                string raw = System.IO.File.ReadAllText(filename);
                onReadFromJson(raw);
            }
        }

        protected override void onReadFromJson(string json) {
            defaultPositionWasSet = true;
            // The JSON must be an array of FlagsDetail, and it replaces the whole list.
            flags = new List<Timeline_Camera.FlagsDetail>(JsonMapper.ToObject<Timeline_Camera.FlagsDetail[]>(json));
        }

        /// <summary>
        /// Reports completion to sca before writing, because the write that follows is synchronous.
        /// An exception from the write reaches the caller.
        /// </summary>
        public override void Flush(WorkCache.SaveWorkCacheAsync sca = null) {
            if (sca != null) {
                sca.finished = true;
                sca.hasError = false;
                sca.message = "";
            }

            var json = VisionHelper.ToJson(flags.ToArray(), false);
            System.IO.File.WriteAllText(Path, json);
        }
    }
    #endregion

    CameraConfigFile m_Config;
    /// <summary>
    /// Empties only the model list; scene objects and the maps dictionary are left as they are.
    /// </summary>
    internal static void Clear() {
        CamModels?.Clear();
    }
    internal static void SetConfig(CameraConfigFile file) {
        singleton.m_Config = file;
    }
    /// <summary>
    /// Reads through m_Config, so it can only be used after ReadLocalConfig or SetConfig has
    /// supplied one.
    /// </summary>
    bool isSetDefaultPosition {
        get {
            return this.m_Config.defaultPositionWasSet;
        }
    }

    const string fileName = "CameraGroups";
    const string fileType = ".json";

    /// <summary>
    /// Gives "CameraGroups.json", the key used to find the config in the editor cache.
    /// </summary>
    static string FileName => fileName + ".json";

    //--->内部类
    public class FlagsDetail {
        /// <summary>
        /// Flags are compared by reference in maps, Contains and Remove, so the same FlagsDetail
        /// object must stay in the config list.
        /// </summary>
        public float time;
        public CameraFlag type;
        public string notice;
        public Vector3 position;
        public Quaternion rotation;
    }
    [Serializable]
    struct AnimationCurveDetails {
        public string Name;
        public AnimationCurve curve;
    }
    [System.Serializable]
    class DataStruct : UIPanelDataStruct<Timeline_CameraFlag> {

        /// <summary>
        /// Visibility test for pooled panel items; it accepts every flag.
        /// </summary>
        protected override Func<Timeline_CameraFlag, bool> checkInVisibleMethod
        {
            get
            {
                return (obj) => {
                    return true;
                };
            }
        }
    }

    [SerializeField] AnimationCurveDetails[] Curves;              // 曲线管理器
    [SerializeField] UnityEngine.UI.Toggle disableCameraFollow;     // 不需要相机跟随
    [SerializeField] DataStruct ds;                                 // 获取和设置
    [SerializeField] internal Timeline_CameraFlagTracer previewPrefab;                       // 编辑模式中的路径预览. 这是一个预制件
    [SerializeField] Button foldBtn;                                // 是否折叠按钮
    /// <summary>
    /// Set by SetDirty. Update clears it and runs Refresh once per frame, however many changes came
    /// in.
    /// </summary>
    bool isDirty;                                   // 是否需要刷新UI
    /// <summary>
    /// Raised only while CameraTypeStateChanged sets the toggle from code.
    /// </summary>
    bool preventEvent;                                       // 临时切断事件源
    [SerializeField] LineRenderer cameraRouteLineRenderer;          // 路径渲染
    TimelineGUIBackground background;                       // 时间线 可交互GUI的背景(用于当相机了正在跟随时 禁用该GUI的交互件)
    /// <summary>
    /// With the next field, remembers the last seen editor and player state so Update reacts only
    /// when one of them changes.
    /// </summary>
    bool lastUpdatedFrameEditorState;
    private bool lastUpdatedFramePlayerState;

    internal bool isFold = false;            // 折叠


    //---->场景显示

    private void Awake() {
        // Registers the instance before any Start runs.
        singleton = this;
    }
    public string mediatorName { get; set; } = "Timeline_Camera";
    float marktime;
    void Start() {

        this.m_BlockCameraTraceDecisions.Clear();
        // The decision reads Player.blockCameraTrace each time it is checked, so Seek always sees
        // the current value.
        this.m_BlockCameraTraceDecisions.Add(new EditorDecisionCustomProperties(() => Player.blockCameraTrace));

        background = GetComponent<TimelineGUIBackground>();

        // The templates stay hidden; only clones made from them are shown.
        ds.prefab.gameObject.SetActive(false);
        previewPrefab.gameObject.SetActive(false);
        // Loads the flags and creates a scene model for each one before the first Refresh.
        ReadLocalConfig();
        SetDirty();
        Vision.MovieDirector.Notification.instance.RegisterMediator(this);
        disableCameraFollow.onValueChanged.AddListener(disableCameraFollowValueChanged);
        // Registers as a playable object, which the player drives through Seek.
        Player.RegisterObject(this);
        if (!cameraRouteLineRenderer) {
            cameraRouteLineRenderer = createRenderer();
        }
        foldBtn.onClick.AddListener(foldButtonClicked);
        // Applies the starting folded height and refreshes any items already shown.
        foldDetailChanged();
    }

    private void OnDestroy() {
        singleton = null;
    }
    /// <summary>
    /// Handles pending dirty work first, then updates the path display if the editor-active or
    /// playing state changed since the last frame.
    /// </summary>
    void Update() {
        if (isDirty) {
            isDirty = false;
            Refresh();
            UpdatePreviewPathInfo();
        }

        if (checkEditorState()) {

            lastUpdatedFrameEditorState = VAEditor.Actived;
            UpdatePreviewPathInfo();
        }
    }

    /// <summary>
    /// Returns true only on a frame where either state differs from the stored one. It stores both,
    /// so later calls return false until another change.
    /// </summary>
    private bool checkEditorState() {
        if (lastUpdatedFrameEditorState != VAEditor.Actived || lastUpdatedFramePlayerState != Player.isPlaying) {

            lastUpdatedFramePlayerState = Player.isPlaying;
            lastUpdatedFrameEditorState = VAEditor.Actived;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scene models are shown only while neither the editor nor the player is active, and only the
    /// model equal to activedModule is marked selected. Otherwise every model is hidden and the
    /// route line is turned off.
    /// </summary>
    void UpdatePreviewPathInfo() {
        if (!VAEditor.Actived && !Player.isPlaying) {
            //显示相关的
            foreach (var cam in m_KnownCams) {
                cam.Show();
                if (ReferenceEquals(activedModule, cam)) {
                    cam.MarkAsSelected();
                }
                else {
                    cam.MarkAsDeselected();
                }
            }

            cameraRouteLineRenderer.enabled = false;
            if (cameraRouteLineRenderer.enabled) {
                //显示路径信息
                Vector3[] points = GetPoints(m_KnownCams);
                cameraRouteLineRenderer.positionCount = points.Length;
                cameraRouteLineRenderer.SetPositions(points);
            }
        }
        else {
            //隐藏相关的
            cameraRouteLineRenderer.enabled = false;
            foreach (var cam in m_KnownCams) {
                cam.Hide();
            }
            //隐藏路径信息
        }
    }

    #region quick creat
    /// <summary>
    /// Takes the player's current time, moves it to a free slot among the existing flags, then adds
    /// a Roaming flag there.
    /// </summary>
    void createFlagAtThisTime() {
        //大于关键帧 跳转关键帧
        //小于关键帧 跳转帧前
        //大于末关键帧 同末关键帧

        marktime = Player.Time.time;
        checkMarkTimeForKnowFlags();
        CreateRoamingNode();
        SetDirty();
    }

    /// <summary>
    /// Works on a time-sorted copy of the flags. The first loop sets lastIndex to the last flag
    /// with time &lt;= marktime (0 if there is none) and records whether another flag follows it.
    /// </summary>
    void checkMarkTimeForKnowFlags() {
        const float minNeeds = 0.2f;

        var src = new List<FlagsDetail>(m_Config.flags);

        src.Sort(SortFlagByKeyframeTime);

        //timePickerPosition 在最大和最小时间内
        int lastIndex = 0;
        bool hasNext = false;
        for (int i = 0; i < src.Count; i++) {
            if (src[i].time > marktime) {
                break;
            }
            lastIndex = i;
            hasNext = i + 1 < src.Count;
        }
        // Past the last flag, marktime must be at least 0.2 after it. For example, with a single
        // flag at 0, a marktime of 0.1 becomes 0.2, while 5 stays 5.
        if (!hasNext) {
            var flagatlast = src[lastIndex];
            if (marktime >= flagatlast.time + minNeeds) {
                return;
            }
            marktime = flagatlast.time + minNeeds;
            return;
        }
        else {
            // Walks forward to the first pair more than 0.4 apart and clamps marktime into that
            // pair shrunk by 0.2 at each end. With flags at 0, 0.3 and 2 and a marktime of 0.1,
            // the first pair is too narrow, and the pair (0.3, 2) clamps it into [0.5, 1.8],
            // giving 0.5. If no pair fits, marktime becomes the last flag's time plus 0.2.
            for (int i = lastIndex; i < src.Count; i++) {
                hasNext = i + 1 < src.Count;
                if (hasNext) {
                    float lastTime = src[i].time;
                    float nextTime = src[i + 1].time;
                    var difference = nextTime - lastTime;
                    if (difference > 2 * minNeeds) {//存在留白
                        lastTime += minNeeds;
                        nextTime -= minNeeds;
                        marktime = Mathf.Clamp(marktime, lastTime, nextTime);
                        return;
                    }
                }
                else {
                    marktime = src[i].time + minNeeds;
                    return;
                }
            }
            return;
        }
    }


    /// <summary>
    /// Passes the pointer hover state to the 2D editor's quick-create mode.
    /// </summary>
    public void Ev_HoverStateChanged(bool value) {
        VAEditor2D.SetQuickCreateState(value);
    }
    #endregion

    /// <summary>
    /// Only schedules a UI refresh on the instance.
    /// </summary>
    internal static void SetFlagDirty(FlagsDetail source) {
        singleton.SetDirty();
    }

    /// <summary>
    /// Position in the config list, which follows insertion order rather than time; -1 when the
    /// flag is absent.
    /// </summary>
    internal static int IndexOf(FlagsDetail detail) {
        return singleton.m_Config.flags.IndexOf(detail);
    }

    void CheckMarkTimeForKnownFlags() {
        const float minNeeds = 0.2f;

        var src = new List<FlagsDetail>(m_Config.flags);

        src.Sort(SortFlagByKeyframeTime);

        FlagsDetail lastFlag = null, nextFlag = null;
        for (int i = 0; i < src.Count; i++) {
            if (src[i].time > marktime) {
                if (i + 1 >= src.Count) {
                    break;
                }
                nextFlag = src[i + 1];
                break;
            }
            lastFlag = src[i];
        }
        if (lastFlag != null) {
            if (marktime - lastFlag.time >= minNeeds) {
                return;
            }
            else if (nextFlag != null && nextFlag.time - minNeeds >= marktime) {
                marktime = lastFlag.time + minNeeds;
                return;
            }
        }
        var minTime = marktime - minNeeds;
        src.RemoveAll(item => item.time < minTime);

        var lastC = src.Count;
        if (lastC>0) {
            for (int i = 0; i < lastC; i++) {
                if (lastC - 1 > i) {
                    if (src[i + 1].time - src[i].time >= 2 * minNeeds) {
                        marktime = src[i].time + minNeeds;
                    }
                }
                else {
                    marktime = src[i].time + minNeeds;
                }
            }
        }
    }
    /// <summary>
    /// Sorts ascending by time. List.Sort is not stable, so flags with equal times may swap places.
    /// </summary>
    int SortFlagByKeyframeTime(FlagsDetail x, FlagsDetail y) {
        return x.time.CompareTo(y.time);
    }
    #region Actions

    void foldButtonClicked() {
        this.isFold = !isFold;
        foldDetailChanged();
    }

    /// <summary>
    /// Uses a height of 31 when folded and 76 when open, then refreshes the shown items so they lay
    /// out for the new height.
    /// </summary>
    void foldDetailChanged() {
        var trans = transform as RectTransform;
        var p = trans.sizeDelta;
        p.y = this.isFold ? 31 : 76;
        trans.sizeDelta = p;
        var dsd = ds.alreadyDisplay;
        if (dsd != null) {
            foreach (var each in dsd) {
                each.Refresh();
            }
        }
    }
    /// <summary>
    /// Sorts the given list in place by flag time (here it is m_KnownCams itself), then returns the
    /// model positions in that order.
    /// </summary>
    Vector3[] GetPoints(List<Timeline_CameraFlagVisibleModel> m_KnownCams) {
        m_KnownCams.Sort(sortCamsByTime);
        var vs = new Vector3[m_KnownCams.Count];
        for (int i = 0; i < vs.Length; i++) {
            var c = m_KnownCams[i];
            vs[i] = c.transform.position;
        }
        return vs;
    }

    int sortCamsByTime(Timeline_CameraFlagVisibleModel x, Timeline_CameraFlagVisibleModel y) {
        return x.Source.time.CompareTo(y.Source.time);
    }

    LineRenderer createRenderer() {
        TalbevikDebug.NotImplementedException();
        return null;
    }
    /// <summary>
    /// The toggle being on means follow is off, so EditorCameraFollow stores the inverse. Because
    /// value is then set to false, the background and every item are made interactable and _Grey is
    /// set to 1, whatever the toggle shows.
    /// </summary>
    void disableCameraFollowValueChanged(bool value) {
        this.m_Config.EditorCameraFollow = !value;
        value = false;
        
        background.SetInteractable(!value);

        GetTraceImageMat().SetFloat("_Grey", value ? 0 : 1);

        foreach (var each in ds.alreadyDisplay) {
            ((IInteractable)each)?.SetInteractable(!value);
        }
        if (preventEvent)
            return;
    }

    #endregion
    /// <summary>
    /// 标记为需要刷新
    /// </summary>
    void SetDirty() {
        isDirty = true;
    }

    /// <summary>
    /// Called when a scene has loaded; it does nothing when no instance exists.
    /// </summary>
    internal static void checkInitialTransformSnap(Vector3 position, Quaternion rotation) {
        singleton?.editorSceneWasLoaded(position, rotation);
    }

    /// <summary>
    /// Acts only while no file has been read and no earlier call has run. With more than one flag
    /// it only sets the mark. With none it adds a Flash flag at time 0, and with one it overwrites
    /// that flag's pose with the scene pose. Nothing is saved here.
    /// </summary>
    void editorSceneWasLoaded(Vector3 position, Quaternion rotation) {
        if (isSetDefaultPosition) {
            return;
        }
        this.m_Config.defaultPositionWasSet = true;
        var srcFlags=m_Config.flags;
        if (srcFlags.Count>1) {
            return;
        }
        if (srcFlags.Count==0) {
            srcFlags.Add(new FlagsDetail { notice = "initial position", position = position, rotation = rotation ,time=0,type=CameraFlag.Flash});
        }
        var flg = srcFlags[0];
        flg.position = position;
        flg.rotation = rotation;
        // FlagsDetail is a class, so flg is the same object already in slot 0.
        m_Config.flags[0] = flg;
    }
    
    /// <summary>
    /// The toggle listener runs synchronously inside the isOn setter, so preventEvent is true while
    /// it runs.
    /// </summary>
    internal void CameraTypeStateChanged(bool visible) {
        preventEvent = true;
        disableCameraFollow.isOn = !visible;
        preventEvent = false;
    }

    List<FlagsDetail> computeNeedsToDisplayFlags() {
        float start = -Player.Offset;
        // The visible time span runs from -Player.Offset to the screen width minus 125 pixels,
        // times the time scale. For example, a width of 1125 and a scale of 0.01 give an end of
        // 10. A flag is kept when start <= time < end.
        float end = (Screen.width - 125) * Player.TimeFiexScale;
        return m_Config.flags.FindAll((go) => (start <= go.time && end > go.time));//查询处于这个范围的flags, 并且以此刷新
    }

    /// <summary>
    /// Sends shown items whose flag is no longer wanted back to the pool, and removes from
    /// needstoDraw each flag that already has an item. On return the list holds only flags that
    /// still need an item.
    /// </summary>
    void CompareDrawableItems(List<FlagsDetail> needstoDraw) {

        var notNeeded = new List<Timeline_CameraFlag>();
        foreach (var dis in ds.alreadyDisplay) {
            //在新的测试里寻找对应标志没找到的 可以复用
            if (!needstoDraw.Contains(dis.Detail)) {
                //回收
                notNeeded.Add(dis);
            }
            else {
                needstoDraw.Remove(dis.Detail);
            }
        }
        // Removal happens after the loop over alreadyDisplay, so that collection is not changed
        // while it is being enumerated.
        foreach (var item in notNeeded) {
            ds.alreadyDisplay.Remove(item);
            ds.freeToUse.Push(item);
            item.Recycle();
        }
    }

    /// <summary>
    /// Takes or reuses an item for each newly visible flag and binds it, then sorts all items by
    /// time and moves them to the end in that order so sibling order matches time. Finally it
    /// updates every scene model's position.
    /// </summary>
    void Refresh() {//刷新
        var needstoDraw = computeNeedsToDisplayFlags();
        CompareDrawableItems(needstoDraw);
        for (int i = 0; i < needstoDraw.Count; i++) {
            var target = needstoDraw[i];
            Timeline_CameraFlag orborrowed = ds.GetT();
            ds.alreadyDisplay.Add(orborrowed);
            orborrowed.Prepare();
            orborrowed.SetReference(target, this);//这个可以浪费
            // The flag at time 0 is the starting pose, so its item is locked.
            orborrowed.SetLock(target.time == 0);
        }
        //刷新位置
        ds.alreadyDisplay.Sort(sortItByKeyFrameTime);
        foreach (var dis in ds.alreadyDisplay) {
            dis.Refresh();
            dis.transform.SetAsLastSibling();
        }
        foreach (var cams in m_KnownCams) {
            cams.UpdatePosition();//自动刷新位置
        }
    }

    int sortItByKeyFrameTime(Timeline_CameraFlag x, Timeline_CameraFlag y) {
        return x.Detail.time.CompareTo(y.Detail.time);
    }

    /// <summary>
    /// 读取本地的设置.
    /// </summary>
    void ReadLocalConfig() {
        // Keeps a config already given through SetConfig; otherwise gets it from the editor cache
        // by file name.
        if (m_Config == null) {
            m_Config = Editor.cache.GetOrCreate<CameraConfigFile>(FileName);
        }
        foreach (var item in m_Config.flags) {
            createFlagBind(item).UpdatePosition();
        }
    }

    /// <summary>
    /// Clones the named prefab under the scene root and leaves the clone inactive. It then adds a
    /// model component bound to the flag and registers it in m_KnownCams and maps; maps.Add throws
    /// if the same flag object is bound twice.
    /// </summary>
    internal Timeline_CameraFlagVisibleModel createFlagBind(FlagsDetail detail) {
        GameObject temp = Global.Data.GetNamedPrefab("visibleCameraModule");
        temp.gameObject.SetActive(false);
        GameObject clone = GameObject.Instantiate(temp);
        clone.gameObject.SetActive(true);
        clone.name = "_cam_prev_" + this.name;
        clone.transform.SetParent(VAEditor.Scene.Root.Root.transform);
        clone.gameObject.SetActive(false);
        var cam = clone.AddComponent<Timeline_CameraFlagVisibleModel>();
        cam.bind(detail);
        Bind(detail, cam);
        return cam;
    }

    #region popmenu
    /// <summary>
    /// A value of 1 opens the context menu at the pointer time; any other value clears the
    /// selection.
    /// </summary>
    public void Ev___DrawMenu(int v) {
        if (v == 1) {
            VisionPopupMenu.DrawMenu(GetMenuData(), true);
        }
        else {
            tryCancelSelectIf();
        }
    }
    void tryCancelSelectIf() {
        DeselectModule();
        CamerasGroupEditor.Rev_Off();
    }

    /// <summary>
    /// Stores the pointer time in marktime, which the menu actions read later.
    /// </summary>
    popupmenudata[] GetMenuData() {
        marktime = Player.PointerRepresentTime;
        return new popupmenudata[]{
            new popupmenudata(){action=PrintDetails,sortIndex=0,sprite=null,txt="时间： "+marktime.ToString("F")},
            new popupmenudata(){action=CraeteFlushNode,sortIndex=1,sprite=null,txt="创建 闪现节点"},
            new popupmenudata(){action=CreateRoamingNode,sortIndex=2,sprite=null,txt="创建 漫游节点"}
        };
    }

    void PrintDetails() {

    }
    void CraeteFlushNode() {
        QuickCreateFlushPoint(marktime);
    }

    /// <summary>
    /// Flag values other than Flash and Roaming are ignored.
    /// </summary>
    internal static void QuickCreatePoint(float markTime, CameraFlag flag) {
        switch (flag) {
            case CameraFlag.Flash:
            QuickCreateFlushPoint(markTime);
                break;
            case CameraFlag.Roaming:
            QuickCreateRoamingPoint(markTime);
                break;
        }
    }

    /// <summary>
    /// Builds a Flash flag from the current camera pose, then changes its type to Roaming.
    /// </summary>
    internal static void QuickCreateRoamingPoint(float markTime) {

        var d = CreateFlushAt(markTime);
        d.type = CameraFlag.Roaming;
        d.notice = "漫游节点";

        AddFlag(d);
    }

    internal static void QuickCreateFlushPoint(float marktime) {
        AddFlag(CreateFlushAt(marktime));
    }

    /// <summary>
    /// Each add writes the whole file immediately and schedules a refresh. It needs a live
    /// instance.
    /// </summary>
    internal static void AddFlag(FlagsDetail detail) {
        singleton.m_Config.flags.Add(detail);
        singleton.createFlagBind(detail).UpdatePosition();
        Timeline_Camera.SaveConfig();
        singleton.SetDirty();
    }
    /// <summary>
    /// Captures the main camera's current pose but does not add the flag.
    /// </summary>
    internal static FlagsDetail CreateFlushAt(float time) {
        return new FlagsDetail() {
            time = time,
            type = CameraFlag.Flash,
            notice = "闪现节点",
            position = Camera.main.transform.position,
            rotation = Camera.main.transform.rotation
        };
    }
    #endregion

    internal static void SetVisible(bool visible = true) {
        if (singleton) {
            singleton.gameObject.SetActive(visible);
        }
    }
    //---->交互事件
    internal static void Flush() {
        SaveConfig();
    }

    /// <summary>
    /// Throws when there is no instance or no config.
    /// </summary>
    public static void SaveConfig() {
        singleton.m_Config.Flush();
    }
    /// <summary>
    /// The scene model and its drawer entry are removed inside a try that shows any error in a
    /// message box. The flag is still removed from the config, pooled and saved even if that part
    /// fails.
    /// </summary>
    internal void Delete(Timeline_CameraFlag flag) {
        try {
            var src = flag.Detail;
            var camm = maps[src];
            SingleInstance2DCameraFlagIndexDrawer.Singleton.Delete(camm);
            maps.Remove(src);
            m_KnownCams.Remove(camm);
            Destroy(camm.gameObject);
        }
        catch (System.Exception e) {
            TalbevikCor.WindowsForm.MessageBox.ShowOnTopMost("错误:" + e.Message);
        }
        m_Config.flags.Remove(flag.Detail);
        if (ds.alreadyDisplay.Contains(flag)) {
            ds.alreadyDisplay.Remove(flag);
        }
        ds.freeToUse.Push(flag);
        flag.Recycle();
        SetDirty();
        m_Config.Flush();
    }


    /// <summary>
    /// Uses marktime as it is; createFlagAtThisTime adjusts it first.
    /// </summary>
    void CreateRoamingNode() {

        var p = new FlagsDetail() {
            time = marktime,
            type = CameraFlag.Roaming,
            notice = "漫游节点",
            position = UnityEngine.Camera.main.transform.position,
            rotation = UnityEngine.Camera.main.transform.rotation
        };
        this.m_Config.flags.Add(p);
        createFlagBind(p).UpdatePosition();
        m_Config.Flush();
        SetDirty();
    }

    /// <summary>
    /// Every name except runtimeHandleChanged only schedules a refresh.
    /// </summary>
    public string[] listNotificationInterests() {
        return new string[] { "TimeDetailChange" , "TimeDetailChanged", "TimelineChanged", "ChangeMaxTime", "TimelineOffsetChanged", "ChangeTimeRulerScale", "runtimeHandleChanged" };
    }

    /// <summary>
    /// For runtimeHandleChanged with a selection and string data, a value ending in "end" (in any
    /// case) flushes the selected model; other values are logged. Without a selection or string
    /// data nothing happens.
    /// </summary>
    public void HandleNotification(TalbevikCor.MVC.Patterns.Notification notification) {
        var name = notification.name;
        if(name== "runtimeHandleChanged") {
            if(activedModule && notification.data is string) {
                var data = notification.data as string;
                data = data.ToLower();
                if(data.EndsWith("end")) {
                    activedModule.Flush();
                }
                else {
                    Debug.LogWarning(data);
                }
                return;
            }
        }
        else {
            SetDirty();
        }
    }

    public void SendNotification(string name, object data) {
    }
    /// <summary>
    /// Shared across instances; only SelectModule and DeselectModule assign it.
    /// </summary>
    static Timeline_CameraFlagVisibleModel activedModule;
    /// <summary>
    /// Pose of the selected model at the moment it was selected, which onResetObjectsClicked
    /// restores.
    /// </summary>
    static TransformSnap onSelectSnap;

    /// <summary>
    /// Links each flag object to its scene model. A missing key throws in Delete and SetActiveFlag,
    /// and both catch it.
    /// </summary>
    Dictionary<FlagsDetail, Timeline_CameraFlagVisibleModel> maps = new Dictionary<FlagsDetail, Timeline_CameraFlagVisibleModel>();

    /// <summary>
    /// Returns null when the flag has no model.
    /// </summary>
    public Timeline_CameraFlagVisibleModel Get(Timeline_CameraFlag flag) {
        return maps.ContainsKey(flag.Detail) ? maps[flag.Detail] : null;
    }

    public void Bind(FlagsDetail flag, Timeline_CameraFlagVisibleModel camm) {
        m_KnownCams.Add(camm);
        maps.Add(flag, camm);
    }

    /// <summary>
    /// Outside playback, the camera follows only when EditorCameraFollow is set.
    /// </summary>
    bool CanAnimateCamera() {
        return Player.isPlaying || m_Config.EditorCameraFollow;
    }
    bool somethingBlockCamera() {
        foreach (var obj in m_BlockCameraTraceDecisions) {
            if (obj.value) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Checks the block decisions first, then the play or follow state. It moves the camera unless
    /// a role path is being edited, and with follow on it then updates the view controller's
    /// destination.
    /// </summary>
    public void Seek(float time) {
        if (somethingBlockCamera()) {
            return;
        }
        if (!CanAnimateCamera()) {
            return;
        }
        // Comparing with true treats a missing path editor the same as one that is not editing.
        if (Editor3D_RolePath.Singleton?.Editing != true) {
            UpdateCameraPosition(time);
        }

        if (m_Config.EditorCameraFollow) {
            ViewController.UpdateDestinate();
        }
    }

    /// <summary>
    /// A linear scan, so the list does not need to be sorted. lastFlag is the latest flag with time
    /// &lt;= t (a later list entry wins a tie), and nextFlag is the earliest with time &gt; t. The
    /// camera snaps to lastFlag unless nextFlag is Roaming.
    /// </summary>
    private void UpdateCameraPosition(float time) {
        var src = m_Config.flags;
        FlagsDetail lastFlag = null, nextFlag = null;
        for (int i = 0; i < src.Count; i++) {
            FlagsDetail gd = src[i];
            if (gd.time <= time) {
                if (lastFlag == null) {
                    lastFlag = gd;
                }
                else if (lastFlag.time <= gd.time) {
                    lastFlag = gd;
                }
            }
            else {
                if (nextFlag == null) {
                    nextFlag = gd;
                }
                else if (nextFlag.time > gd.time) {
                    nextFlag = gd;
                }
            }
        }
        if (nextFlag == null || nextFlag.type == CameraFlag.Flash) {
            //此刻闪现
            if (lastFlag != null) {
                ApplyPositionDetails(lastFlag.position, lastFlag.rotation);
            }
            else {
                print("<color=red>error. can not find any flag from time line camera m_Config</color>");
            }
        }
        else if (nextFlag.type == CameraFlag.Roaming) {
            //如果是漫游的 就再下一个点进行移动
            var gap = nextFlag.time - lastFlag.time;
            if (gap == 0) {
                return;
            }
            // For example, with lastFlag at 2 and (0,0,0) and a Roaming nextFlag at 4 and (4,0,0),
            // a time of 3 gives lerp 0.5 and a position of (2,0,0). Clamp01 keeps the factor in
            // [0,1].
            var lerp = Mathf.Clamp01((time - lastFlag.time) / gap);
            var position = Vector3.Lerp(lastFlag.position, nextFlag.position, lerp);
            var rotation = Quaternion.Lerp(lastFlag.rotation, nextFlag.rotation, lerp);
            ApplyPositionDetails(position, rotation);
        }
        else {
            Debug.LogWarning("Unknow error");
        }

    }

    /// <summary>
    /// Selects the scene model behind a timeline item. A missing mapping or instance is logged
    /// rather than thrown.
    /// </summary>
    internal static void SetActiveFlag(Timeline_CameraFlag flag) {
        try {
            SelectModule(singleton.maps[flag.Detail]);
        }
        catch (Exception e) {
            TalbevikDebug.LogError("Error:tlcam.setActiveFlag");
            TalbevikDebug.LogException(e);
        }
    }

    /// <summary>
    /// Writes straight to the main camera's transform.
    /// </summary>
    void ApplyPositionDetails(Vector3 position, Quaternion rotation) {
        var trans = Camera.main.transform;
        trans.position = position;
        trans.rotation = rotation;
    }

    /// <summary>
    /// Copies the main camera's pose onto the selected model and flushes it, so a model must be
    /// selected.
    /// </summary>
    void onApplySelectedObjectsClicked() {
        var cam = Camera.main;
        if (cam) {
            activedModule.transform.position = cam.transform.position;
            activedModule.transform.rotation = cam.transform.rotation;
            activedModule.Flush();
        }
    }

    /// <summary>
    /// Restores the pose captured at selection time without flushing it.
    /// </summary>
    void onResetObjectsClicked() {
        activedModule.transform.position = onSelectSnap.position;
        activedModule.transform.rotation = onSelectSnap.rotation;
    }
    #region IPlayableObject
    public void Seek(int frame) {
    }

    public void Prepare() {
    }

    public void QuitPlay() {
    }
    #endregion

    /// <summary>
    /// Changes the selected flag's type in place and refreshes at once instead of waiting for
    /// Update.
    /// </summary>
    internal static void SetCurrentActiveModuleState(CameraFlag type) {
        if (activedModule) {
            activedModule.Source.type = type;
            singleton.Refresh();
        }
    }

    internal static void SendApply() {
        singleton.onApplySelectedObjectsClicked();
    }

    /// <summary>
    /// Uses UnityEngine.Object's bool conversion, which is false when the module is null or
    /// destroyed.
    /// </summary>
    internal static bool hasActiveModule {
        get => activedModule;
    }

    /// <summary>
    /// Deselects first so the previous model is flushed and unmarked. It then sets the runtime
    /// editor selection, binds the group editor and snapshots the new pose.
    /// </summary>
    internal static void SelectModule(Timeline_CameraFlagVisibleModel module) {
        DeselectModule();

        activedModule = module;
        VAEditor.RuntimeEditor_BT.Selection.activeGameObject = module.gameObject;

        CamerasGroupEditor.Rev_On();
        CamerasGroupEditor.Bind(module);
        onSelectSnap = new TransformSnap() {
            position = module.transform.position,
            rotation = module.transform.rotation
        };
        activedModule.MarkAsSelected();
    }

    /// <summary>
    /// Before clearing the selection, flushes whichever selected GameObject carries a model
    /// component, so its pending edits are written out.
    /// </summary>
    internal static void DeselectModule() {
        activedModule?.MarkAsDeselected();
        VAEditor.RuntimeEditor_BT.Selection.activeGameObject?.GetComponent<Timeline_CameraFlagVisibleModel>()?.Flush();
        VAEditor.RuntimeEditor_BT.Selection.activeGameObject = null;
        activedModule = null;
        CamerasGroupEditor.Rev_Off();
    }
}
