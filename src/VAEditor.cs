/*
 * Runs a runtime 3D scene editor as a Unity MonoBehaviour. Awake registers the instance as a
 * static singleton and creates a private module; most static properties read and write their state
 * through that module. The class connects the Battlehub runtime editor's selection events, tool
 * events and transform-handle events to the program's scene objects. Each Update moves the state
 * flag to running and reads input. On a left click inside the view it raycasts the scene, so
 * repeated clicks cycle through overlapping objects, or it picks the nearest listed component when
 * a target list is set. Static helpers switch between this editor and the 2D editor while saving
 * and restoring the main camera, and a nested RuntimeEditor copies, pastes and deletes the active
 * object.
 */
using Battlehub.RTCommon;
using Battlehub.RTHandles;
using TalbevikCor;
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.Unity;
using Evravel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;
using Object = UnityEngine.Object;

[DefaultExecutionOrder(0)]
public class VAEditor : MonoBehaviour, IMediator
{
    private RuntimeEditor mainEditor;
    /// <summary>
    /// Counter bumped by Add and Remove, so readers can compare a stored value with the current one
    /// to tell that the scene object list changed.
    /// </summary>
    public int EditorVersion;
    private EditorState m_EditorState;
    public MemoryDependencyLibrary buildInLib { get { return m_Lib; } }
    /// <summary>
    /// Created once per component instance and exposed read-only through buildInLib.
    /// </summary>
    private MemoryDependencyLibrary m_Lib = new MemoryDependencyLibrary();
    public IEditor MainEditor { get { return mainEditor; } }
    [SerializeField]
    private TimelineGUIOffset GUIOffset;
    [SerializeField]
    CharacterAnimationClipPropertiesEditWindow characterAnimationClipPropertiesEditWindow;
    [SerializeField]
    private TimelineChannelKeySizeFilter m_ChannelKeySizeFilter;
    [SerializeField]
    private RuntimeSceneComponent m_RuntimeCom;
    [Obsolete("using editorstate instread", true)]
    private bool editorInitFinished;
    /// <summary>
    /// 定长raycast 执行
    /// </summary>

    private static int raycastSelectStopFrame = 0;
    /// <summary>
    /// Per-instance module created in Initial and disposed in OnDestroy; the static accessors below
    /// reach it through Editor.m, so they need Awake to have run on a live instance.
    /// </summary>
    private EditorModule m;
    /// <summary>
    /// 所有场景对象
    /// </summary>
    /// 
    public static List<SceneObjectMono> SceneObjectMonos { get { return Editor.objects; } }
    private List<SceneObjectMono> objects= new List<SceneObjectMono>();
    /// <summary>
    /// Windows checked in registration order by GetFrontPopups; Initial seeds it with three
    /// windows, and RegisterFrontItem appends without duplicates.
    /// </summary>
    List<Component> frontItemList = new List<Component>();
    internal void Add(SceneObjectMono obj)
    {
        objects.Add(obj);
        // The version is bumped on every add, including when the same object is added twice.
        SetEditorDirty();
    }
    internal void Remove(SceneObjectMono obj)
    {
        if (obj != null && objects.Contains(obj))
            objects.Remove(obj);
        // The version is bumped even when the object was not in the list, so callers see a change
        // on every Remove call.
        SetEditorDirty();
    }
    public static void MarkAsQuiting()
    {
        if (Editor != null)
            Editor.m_EditorState = EditorState.quiting;
    }

    internal static bool CAN_QUITAPP()
    {
        return true;
    }
    public DynamicPropertiesDrawer GetMainDynamicPropertiesPanel()
    {
        return EditorUI.GetMainPropertiesPanel();
    }
    public DynamicPropertiesDrawer PropertiesDrawer
    {
        get { return Editor.GetMainDynamicPropertiesPanel(); }
    }
    private void SetEditorDirty()
    {
        EditorVersion++;
    }
    IEnumerator WaitForCheckDrawerInstance()
    {
        yield return new WaitForEndOfFrame();
        EditorInitTask task = new EditorInitTask();
        task.Log = "等待属性面板初始化完成";

        // Polls once per end of frame until the main properties panel exists, because it may be
        // built after this component starts.
        while (GetMainDynamicPropertiesPanel() == null)
        {
            yield return new WaitForEndOfFrame();
        }

        // Installs the default provider only after the panel exists; the task log and isDone then
        // report that the wait is over.
        GetMainDynamicPropertiesPanel().DefaultPropertiesProvider = GetDefaultPropertyPanelDetailsProvider;
        task.Log = "属性面板初始化完成";
        task.isDone = true;
    }
    public CharacterImportWindow CharacterImportWindow;
    private void Awake()
    {
        // Initial must run before the static accessors below are used, because it sets Editor and
        // creates the module they read through.
        m_EditorState = EditorState.initializing;
        Initial();
        Player.isPlaying = false;
        Vision.MovieDirector.Editor.Main();
        Vision.MovieDirector.Editor.RestoreProj();
        Vision.MovieDirector.Editor.History.Clear();
        TalbevikDebug.LogObsoleteMsg("Battlehub.GlobalSetting.onRuntimeAxisSelected = runtimeAxisChanged;");
        Vision.MovieDirector.Editor.PropertyListener.CreateInstance();
    }

    private void Start()
    {
        // Started as a coroutine so Start returns at once while the properties panel is awaited.
        CoroutineHelper.PushCoroutine(WaitForCheckDrawerInstance());
        CreateHotkeyhandler();
        TalbevikDebug.LogObsoleteMsg("RuntimeGrid.RuntimeGridEnable = () => Actived;");
        // mainEditor exists only from Start on; Select and ForceDelete use it, so they depend on
        // Start having run.
        mainEditor = new RuntimeEditor();
        m_EditorState = EditorState.initialized;
        Debug.Log("Editor started");
    }
    /// <summary>
    /// Selection saved by OnPathEditStart and restored by OnPathEditEnd; the two calls are meant to
    /// be paired.
    /// </summary>
    Object[] m_rt_selections;
    internal void OnPathEditStart()
    {
        // Saves the current selection before clearing it and turning selection off, so path
        // editing cannot change what is selected.
        m_rt_selections = RuntimeEditor_BT.Selection.objects;
        RuntimeEditor_BT.Selection.objects = new GameObject[0];
        RuntimeEditor_BT.Selection.Enabled = false;
    }
    internal void OnPathEditEnd()
    {
        RuntimeEditor_BT.Selection.Enabled = true;
        // Restores the saved selection and drops the reference; calling End without a prior Start
        // assigns null to the selection.
        RuntimeEditor_BT.Selection.objects = m_rt_selections;
        m_rt_selections = null;
    }
    internal static VAEditor Editor { get; private set; }
    /// <summary>
    /// Null-safe access to the module: it yields null when no editor instance is registered.
    /// </summary>
    private static EditorModule M { get { return Editor?.m; } }
    private void Traverse(Action<SceneObject> handle)
    {
        var root = Scene.Root;
    }
    /// <summary>
    /// Depth-first, post-order walk: every child subtree is handled before its parent; a null
    /// handler returns before any node is visited.
    /// </summary>
    void traverse(SceneObject obj, Action<SceneObject> handle)
    {
        if (handle == null)
            return;

        foreach (var child in obj.Children)
        {
            traverse(child, handle);
        }
        handle.Invoke(obj);
    }
    internal object GetFrontPopups()
    {
        // The color picker takes priority over every registered window; after it, the first active
        // item in frontItemList is returned, and null means no popup is in front.
        if (ColorPicker.Picker && ColorPicker.Picker.gameObject.activeInHierarchy)
        {
            return ColorPicker.Picker;
        }
        foreach (var item in frontItemList)
        {
            if (item && item.gameObject.activeInHierarchy)
                return item;
        }
        return null;
    }
    public bool CanDelete()
    {
        // Deletion is allowed only when the active selection is a GameObject that carries a
        // SceneObjectMono.
        var go = RuntimeEditor_BT?.Selection?.activeObject as GameObject;
        if (go != null && go.GetComponent<SceneObjectMono>() != null)
        {
            return true;
        }
        return false;
    }
    private void Run()
    {
        // Input state is refreshed first so that the click flags read below belong to this frame.
        UserInputUtility.Run();
        // A raycast selection needs all of these: the pointer inside the scene view rect, a left
        // click with no right click, and CanDoRaycastSelect passing.
        if (PointerInViewRect && !UserInputUtility.RightClick && UserInputUtility.Click && CanDoRaycastSelect())
        {
            DoRayCastSelect();
        }
    }
    private bool CanDoRaycastSelect()
    {
        // Blocks selection while the stop frame lies ahead. For example,
        // StopRaycastSelectForAwhile at frame 100 stores 105, the getter adds 5 to give 110, so
        // frames up to 109 are blocked.
        if (RaycastSelectStopFrame > Time.frameCount)
            return false;
        if (blockHitSelect == true)
            return false;
        if (IVisionWindow.AnyWindowActived)
            return false;
        return true;

    }
    private void Update()
    {
        // The state is set to running on every frame, so EditorReady turns true at the first
        // Update after Start or after re-enabling.
        m_EditorState = EditorState.running;
        Run();
        // ViewCtrl defaults to true in EditorModule; setting it false stops the camera view
        // controller from running each frame.
        if (ViewCtrl)
        {
            ViewController.Run();
        }


    }

    internal static ICanvasLayer FindCanvas(string guid)
    {
        // Returns the first canvas layer whose guid matches exactly, or null when none matches.
        return CanvasLayerUtil.GetAllCanvasLayer().Find(item => string.Equals(item.guid, guid));
    }

    internal static T Find<T>(string targetGuid) where T : VisionGraphicBehaviour
    {
        // A null or empty guid returns default(T) without searching; a match of another type also
        // yields null because of the as-cast.
        if (string.IsNullOrEmpty(targetGuid))
            return default(T);
        return CanvasLayerUtil.GetGraphics().Find(item => string.Equals(item.GUID, targetGuid)) as T;
    }

    private void DisableRightClickMenu()
    {
        Debug.LogError("Dislble right click menu");
    }
    ActivedMenuGUI activedMenu = null;
    private void DrawRightClickMenu()
    {
        // Any menu still open is deactivated first, so only one right-click menu is shown at a
        // time.
        tryClearActivedMenu();
        var menu = VisionEditorMenu.GetMenu();

        activedMenu = ActivedMenuGUI.Create(menu);
        // Positions the menu relative to the screen center (mouse position minus half the screen
        // size), shifted 100 units to the right.
        activedMenu.transform.position = UserInputUtility.MousePosition - (Vector3)Global.CONST.HalfScreenSize + new Vector3(100, 0);


    }

    private void tryClearActivedMenu()
    {
        activedMenu?.Deactive();
    }

    private void Initial()
    {
        // Editor must be assigned before anything else here, because the Scene and
        // RuntimeEditor_BT setters write through Editor.m.
        Editor = this;
        // The module is created before the Scene setter runs, because that setter stores the value
        // in M.Scene.
        m = new EditorModule();
        Scene = new SceneView();
        Vision.MovieDirector.Editor.AssetDatabase.Init();
        ConfigProjectQualities();
        // The Battlehub runtime editor is resolved from its IOC container before its selection and
        // tool events are subscribed below.
        RuntimeEditor_BT = Battlehub.RTCommon.IOC.Resolve<IRTE>();
        frontItemList.Add(CharacterImportWindow);
        frontItemList.Add(CharAnimationsWindow);
        frontItemList.Add(characterAnimationClipPropertiesEditWindow);
        // These subscriptions route Battlehub selection and tool changes into
        // Selection_SelectionChanged and RuntimeEditorToolsChanged for the lifetime of the
        // component.
        RuntimeEditor_BT.Selection.SelectionChanged += Selection_SelectionChanged;
        RuntimeEditor_BT.Tools.ToolChanged += RuntimeEditorToolsChanged;

        if (m_RuntimeCom)
        {
            // A failure while hooking the handle events is logged and swallowed, so the rest of
            // initialization still stands; handles hooked before the failure keep their listeners.
            try
            {
                m_RuntimeCom.PositionHandle.Drop.AddListener(DragPositionEnd);
                m_RuntimeCom.PositionHandle.BeforeDrag.AddListener(DragPositionBegin);
                m_RuntimeCom.RotationHandle.Drop.AddListener(DragRotationEnd);
                m_RuntimeCom.RotationHandle.BeforeDrag.AddListener(DragRotationBegin);
                m_RuntimeCom.ScaleHandle.Drop.AddListener(DragScaleEnd);
                m_RuntimeCom.ScaleHandle.BeforeDrag.AddListener(DragScaleBegin);
            }
            catch (Exception exc) {
                TalbevikDebug.LogError("初始化RuntimeComponent失败");
                TalbevikDebug.LogException(exc);
            }
        }
        else {
            // Without the runtime scene component, drag events never reach this editor, so
            // transform changes from handles are neither marked dirty nor announced.
            Debug.LogError("Missing runtime scene component.");
        }
    }

    private void ConfigProjectQualities()
    {
        // These are global quality settings, so they apply to every camera in the application:
        // shadows out to 120 units, stable-fit projection, very high resolution.
        QualitySettings.shadowDistance = 120;
        QualitySettings.shadowProjection = ShadowProjection.StableFit;
        QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
    }

    /// <summary>
    /// 拖动结束
    /// </summary>
    /// <param name="arg0"></param>
    private void DragPositionEnd(BaseHandle arg0)
    {
        // The transform is marked dirty before the notification is sent, so listeners that react
        // to the end message see an up-to-date dirty flag.
        selectedObjectTransformDirty();
        editorRTHandleMsg("DragPositionEnd");
    }

    /// <summary>
    /// 拖动开始
    /// </summary>
    /// <param name="arg0"></param>
    private void DragPositionBegin(BaseHandle arg0)
    {

        editorRTHandleMsg("DragPositionBegin");

    }

    /// <summary>
    /// 拖动结束
    /// </summary>
    /// <param name="arg0"></param>
    private void DragRotationEnd(BaseHandle arg0)
    {
        selectedObjectTransformDirty();
        editorRTHandleMsg("DragRotationEnd");
    }

    /// <summary>
    /// 拖动开始
    /// </summary>
    /// <param name="arg0"></param>
    private void DragRotationBegin(BaseHandle arg0)
    {
        editorRTHandleMsg("DragRotationBegin");
    }
    /// <summary>
    /// 拖动结束
    /// </summary>
    /// <param name="arg0"></param>
    private void DragScaleEnd(BaseHandle arg0)
    {
        selectedObjectTransformDirty();
        editorRTHandleMsg("DragScaleEnd");
    }

    /// <summary>
    /// 拖动开始
    /// </summary>
    /// <param name="arg0"></param>
    private void DragScaleBegin(BaseHandle arg0)
    {
        editorRTHandleMsg("DragScaleBegin");
    }
    void editorRTHandleMsg(string msg = "none")
    {
        //发送RuntimeHandle开始改变消息
        Notification.instance.SendNotification("runtimeHandleChanged", msg);

    }
    void selectedObjectTransformDirty()
    {
        // Only the active object is marked; when it has no SceneObjectMono, the null-conditional
        // call skips it.
        RuntimeEditor_BT.Selection.activeGameObject.GetComponent<SceneObjectMono>()?.TransformDirty();
    }
    private void Selection_SelectionChanged(Object[] unselectedObjects)
    {
        // The new selection is read before handling deselection, then deselected objects are
        // cleared before the new ones are flagged, so an object present in both ends up selected.
        var selectObjs = RuntimeEditor_BT?.Selection?.objects;
        OnRuntimeEditorDeSelect(unselectedObjects);
        OnRuntimeEditorSelect(selectObjs);
    }

    private void RuntimeEditorToolsChanged()
    {
        // The panel is only synced while this editor is enabled; the View tool leaves the panel as
        // it is, and tools not matched below are ignored as well.
        if (Actived)
        {
            if (RuntimeEditor_BT.Tools.Current == RuntimeTool.View)
                return;
            if (RuntimeEditor_BT.Tools.Current == RuntimeTool.Move)
            {
                EditorToolsPanel.ActiveTool(EditorHandle.Position);
            }
            else if (RuntimeEditor_BT.Tools.Current == RuntimeTool.Rotate)
            {
                EditorToolsPanel.ActiveTool(EditorHandle.Rotation);
            }
            else if (RuntimeEditor_BT.Tools.Current == RuntimeTool.Scale)
            {
                EditorToolsPanel.ActiveTool(EditorHandle.Scale);
            }
            else if (RuntimeEditor_BT.Tools.Current == RuntimeTool.Handles)
            {
                EditorToolsPanel.ActiveTool(EditorHandle.Handle);

            }
        }
    }

    public void OnActiveTools(EditorHandle tool)
    {
        // Inverse of RuntimeEditorToolsChanged: maps a panel tool to the Battlehub tool;
        // EditorHandle.None and any other value leave the current tool unchanged.
        switch (tool)
        {
            case EditorHandle.Handle:
                RuntimeEditor_BT.Tools.Current = RuntimeTool.Handles;
                break;
            case EditorHandle.Position:
                RuntimeEditor_BT.Tools.Current = RuntimeTool.Move;
                break;
            case EditorHandle.Rotation:
                RuntimeEditor_BT.Tools.Current = RuntimeTool.Rotate;
                break;
            case EditorHandle.Scale:
                RuntimeEditor_BT.Tools.Current = RuntimeTool.Scale;
                break;
        }
    }

    private void OnEditorEnabled(bool state = true)
    {

    }

    private static void UpdateEditorToolsPanel()
    {
        // Unlike the event handler, every unmatched tool, including View, maps the panel to
        // EditorHandle.None.
        switch (RuntimeEditor_BT.Tools.Current)
        {
            case RuntimeTool.Move:
                EditorToolsPanel.ActiveTool(EditorHandle.Position);
                break;
            case RuntimeTool.Rotate:
                EditorToolsPanel.ActiveTool(EditorHandle.Rotation);
                break;
            case RuntimeTool.Scale:
                EditorToolsPanel.ActiveTool(EditorHandle.Scale);
                break;
            case RuntimeTool.Handles:
                EditorToolsPanel.ActiveTool(EditorHandle.Handle);
                break;
            default:
                EditorToolsPanel.ActiveTool(EditorHandle.None);
                break;
        }
    }

    private void OnRuntimeEditorDeSelect(Object[] objects)
    {
        // An empty or null deselection only resets the properties panel and returns without
        // touching any object.
        if (objects.IsNullOrEmpty())
        {
            PropertiesDrawer.SetOn();
            return;
        }
        var actorList = new List<SceneObjectMono>();

        for (int i = 0; i < objects.Length; i++)
        {
            // Non-GameObject entries and GameObjects without a SceneObjectMono are skipped.
            var behav = (objects[i] as GameObject)?.GetComponent<SceneObjectMono>();
            if (behav)
            {
                actorList.Add(behav);
            }
        }

        if (actorList.Count > 0)
        {

            for (int i = 0; i < actorList.Count; i++)
            {
                if (actorList[i])
                {
                    actorList[i].OnSelect(false);
                }
            }
        }
    }

    private void OnRuntimeEditorSelect(Object[] objects)
    {
        // An empty or null selection resets the properties panel to its default and stops.
        if (objects.IsNullOrEmpty())
        {
            PropertiesDrawer.SetOn();
            return;
        }
        var actorList = new List<SceneObjectMono>();

        for (int i = 0; i < objects.Length; i++)
        {
            var behav = (objects[i] as GameObject)?.GetComponent<SceneObjectMono>();
            if (behav)
            {
                actorList.Add(behav);
            }
        }

        if (actorList.Count > 0)
        {

            for (int i = 0; i < actorList.Count; i++)
            {
                if (actorList[i])
                {
                    actorList[i].OnSelect(true);
                }
            }

            // A single selected scene object gets type-specific handling, such as showing a
            // character's properties; a multi-selection goes to the array overload.
            if (actorList.Count == 1)
            {
                OnRuntimeEditorSelect(actorList[0]);
            }
            else
            {
                OnRuntimeEditorSelect(actorList.ToArray());
            }
        }
    }


    private void OnRuntimeEditorSelect(SceneObjectMono[] objs)
    {

    }

    private void OnRuntimeEditorSelect(SceneObjectMono obj)
    {
        // Only characters open the properties panel; other single scene objects get no extra
        // handling here.
        if (obj is CharacterBehaviour)
        {
            OnSelectAnCharacter(obj as CharacterBehaviour);
        }

    }

    private void OnSelectAnCharacter(CharacterBehaviour act)
    {
        // Shows the character in the main properties panel; the null-conditional call does nothing
        // when the panel does not exist yet.
        PropertiesDrawer?.SetOn(act);
    }

    private void createCharacter(CharacterBehaviour ctrl)
    {
        TimelineGUIManager.RegisterObject(ctrl);
    }

    /// <summary>
    /// 查询第一个uid 绑定的场景对象
    /// </summary>
    /// <param name="uid">目标唯一标识</param>
    /// <returns>目标场景对象</returns>
    public static SceneObjectMono Find(string uid)
    {
        // Null, empty or whitespace-only ids return null at once; otherwise the first object with
        // an exactly equal guid is returned.
        if (string.IsNullOrWhiteSpace(uid))
            return null;
        return SceneObjectMonos.Find(obj => string.Equals(uid, obj.guid));

    }
    /// <summary>
    /// 查找符合uid的场景对象
    /// </summary>
    /// <param name="uids">对象唯一标识</param>
    /// <returns>场景对象</returns>
    public static IEnumerable<SceneObjectMono> Find(params string[] uids)
    {
        // Lazy filter: it runs when enumerated, each object appears at most once even if its guid
        // is listed twice, and no ids yield an empty sequence.
        return SceneObjectMonos.Where(item => uids.Contains(item.guid));
    }
    private void OnDestroy()
    {

        // Scene is disposed and cleared while the module still exists, because its setter writes
        // through M; the module and the static instance are cleared last.
        Scene?.Dispose();
        Scene = null;

        VisionInstanceManager.EditorInstance.ClearVisionEditorInstance();
        m_EditorState = EditorState.quited;
        M?.Dispose();
        Editor.m = null;
        // After this, Actived is false and EditorStatus reports unknow until another instance runs
        // Awake.
        Editor = null;
    }

    internal static void CreateCharacter(CharacterBehaviour ctrl)
    {
        // The new character's GameObject becomes the whole selection before it is registered with
        // the timeline GUI.
        var selection = Battlehub.RTCommon.IOC.Resolve<IRTE>().Selection;
        selection.objects = new GameObject[] { ctrl.gameObject };
        Editor.createCharacter(ctrl);
    }
    public static RuntimeHandleAxis RT_Axis { get; set; }
    /// <summary>
    /// 场景编辑目标
    /// </summary>
    internal static SceneView Scene
    {
        // Routes to the module, so it throws when no editor instance is registered.
        get { return M.Scene; }
        private set { M.Scene = value; }
    }

    public static bool TrySumSceneBounce(out Vector3 max, out Vector3 min)
    {

        // Starts min and max at the opposite extremes; they stay that way when false is returned
        // because no renderer exists.
        min = Vector3.one * float.MaxValue;
        max = Vector3.one * float.MinValue;

        var renders = GameObject.FindObjectsOfType<Renderer>();
        if (renders == null || renders.Length == 0)
        {
            return false;
        }
        // Seeds the bounds with the first renderer, then merges each renderer's bounds through Add
        // to get one box around everything drawn.
        Bounds bounds = renders[0].bounds;
        for (int i = 0; i < renders.Length; i++)
        {
            bounds = bounds.Add(renders[i].bounds);
        }

        max = bounds.max;
        min = bounds.min;
        return true;
    }

    public static string GetCurrentTimeTxt(ref float managerTime, ref float clickPosition)
    {
        // Converts a click x position to time. For example, with managerTime 3725.5 the result is
        // frame (int)(223530)%60 = 30, second 3725%60 = 5, minute 62%60 = 2, hour 1, giving "位置:
        // 1时:2分:5秒:30".
        managerTime = Player.Pixel2Time * clickPosition - Player.Offset;
        int frame = (int)(managerTime * 60) % 60;
        int second = (int)managerTime % 60;
        int minute = (int)managerTime / 60 % 60;
        int hour = (int)managerTime / 3600 % 60;
        // Frame numbers below 10 are zero-padded to two digits; the other fields are not padded.
        return string.Format("位置: {0}时:{1}分:{2}秒:{3}", hour, minute, second, frame > 9 ? frame.ToString() : "0" + frame);
    }
    /// <summary>
    /// Half of the look-ahead window, in Player.Time units, that CanEditDialog and CanEditAnim
    /// check for upcoming items.
    /// </summary>
    static float capsDuration = 0.25f;
    /// <summary>
    /// Camera pose saved by RecordEditor in Disable and applied by RecoverEditor in Enable.
    /// </summary>
    static TransformSnapshot snap = null;

    /// <summary>
    /// The static constructor subscribes once per application domain, so destruction-flag changes
    /// are observed even before any editor instance exists.
    /// </summary>
    static VAEditor()
    {
        ExposeToEditor._MarkAsDestroyedChanged += ExposeToEditor__MarkAsDestroyedChanged;
        ExposeToEditor._MarkAsDestroyedChanging += ExposeToEditor__MarkAsDestroyedChanging;
    }

    private static void ExposeToEditor__MarkAsDestroyedChanging(ExposeToEditor obj)
    {

    }

    private static void ExposeToEditor__MarkAsDestroyedChanged(ExposeToEditor obj)
    {
        try
        {
            // Objects that are not SceneObjectMono become null after the cast and are ignored; any
            // exception is logged here instead of propagating into the event source.
            onSceneObjectDestroyed(obj as SceneObjectMono);
        }
        catch (Exception exc)
        {
            Debug.LogError("DEL: Unknow Obj " + obj?.name);
            TalbevikDebug.LogError("Expt: ExposeToEditor__MarkAsDestroyedChanging ");
            TalbevikDebug.Exception(exc);
        }
    }

    private static void onSceneObjectDestroyed(SceneObjectMono obj)
    {
        if (obj != null)
            obj.OnDestroyedStatusChange();
    }

    private static void runtimeAxisChanged(RuntimeHandleAxis axis)
    {
        RT_Axis = axis;
    }

    public static Battlehub.RTCommon.IRTE RuntimeEditor_BT
    {
        get { return M.RuntimeEditor_BT; }
        private set { M.RuntimeEditor_BT = value; }
    }
    public IRuntimeUndo Undo { get { return RuntimeEditor_BT.Undo; } }
    /// <summary>
    /// 是否开启了引擎编辑器
    /// </summary>
    public static bool Actived { get { return Editor != null && Editor.enabled; } }
    public static bool EditorReady { get { return EditorStatus == EditorState.running; } }
    public static EditorState EditorStatus
    {
        get
        {
            if (Editor == null)
                return EditorState.unknow;
            return Editor.m_EditorState;
        }
    }
    internal static bool LockBattleHubCameraSync
    {
        get
        {
            TalbevikDebug.LogWarning("?");
            return true;
        }
    }
    private static int RaycastSelectStopFrame
    {
        get { return M.RaycastSelectStopFrame; }
    }

    /// <summary>
    /// The collection is copied into a new list, so later changes to it do not affect raycasting;
    /// null or empty clears the list and returns to scene-wide selection.
    /// </summary>
    internal static void SetRaycastTargets<T>(ICollection<T> collection) where T : Component
    {
        if (collection != null && collection.Count > 0)
            specialHitSource = new List<Component>(collection);
        else specialHitSource = null;

    }

    public static CharacterAnimationsWindow CharAnimationsWindow { get { return CharacterAnimationsWindow.singleton; } }
    private static List<Component> specialHitSource
    {
        get {return M.specialHitSource; }
        set { M.specialHitSource = value; }
    }
    public static bool ViewCtrl { get { return M.ViewCtrl; } set { M.ViewCtrl = value; } }
    private static VisionFileHandlerUtil visionFileUtil { get { return M.visionFileUtil; }set { M.visionFileUtil = value; } }
    public static HotkeyUtil Hotkey { get { return Editor?.m_HotkeyHandler?.HotkeyUtil; } }
    public static EditorDecision blockHitSelect { get { return M.blockHitSelect; } set { M.blockHitSelect = value; } }
    internal static bool DoRayCastSelect()
    {
      
        SceneObjectMono obj=null;
        // With a target list, only those components are hit-tested and the nearest one wins;
        // otherwise the scene-wide search cycles through overlapping objects.
        if (specialHitSource != null && specialHitSource.Count > 0)
        {
            Component com;
            return Editor.doRayCastSelectOnSceneObject4(specialHitSource, out com);
        }
        return Editor.doRayCastSelectOnSceneObject3(out obj);
    }

    private bool doRayCastSelectOnSceneObject4(List<Component> objs, out Component com)
    {
        // Hits are sorted by ascending distance so index 0 is the nearest listed component.
        var list = VisionRaycastHelper.RayCastAll(UserInputUtility.mainCameraToScreenPointRay, objs);
        if (list.Count > 0)
        {
            list.Sort(SortItems);
            com = list[0].item;
            setSelectionObject(com.gameObject);
            if (com is IEditable)
                (com as IEditable).OnSelect();
            return true;
        }
        else
        {
            com = null;
            // A click that hits none of the listed components clears the selection and reports
            // false.
            setSelectionObject(null);
            return false;
        }

    }
    /// <summary>
    /// Same hit test as doRayCastSelectOnSceneObject4, but it only returns the nearest listed
    /// component and never changes the selection; null means no list or no hit.
    /// </summary>
    internal static Object GetPointerHitedObject()
    {
        if (specialHitSource != null && specialHitSource.Count > 0)
        {
            var objs = specialHitSource;

            var list = VisionRaycastHelper.RayCastAll(UserInputUtility.mainCameraToScreenPointRay, objs);
            if (list.Count > 0)
            {
                list.Sort(Editor.SortItems);
                return list[0].item;
            }
        }
        return null;
    }

    /// <summary>
    /// Computes which GameObject a scene-wide click would select next, using the same cycling rule
    /// as doRayCastSelectOnSceneObjectResult, without selecting it.
    /// </summary>
    internal static GameObject test_doRayCastSelectOnSceneObject2()
    {
        var list = VisionRaycastHelper.CastAll(UserInputUtility.mainCameraToScreenPointRay);
        VisionRaycastHelper.OptimizeList(list);

        var currentSelected = RuntimeEditor_BT.Selection.activeGameObject?.GetComponent<SceneObjectMono>();

        var tempList = list;
        if (currentSelected == null)
        {
            if (tempList.Count > 0)
                return tempList[0].item.gameObject;
            return null;
        }

        var index = tempList.Find(item => item.item == currentSelected);
        if (index.item != null)
        {
            var temp = tempList.IndexOf(index);
            if (temp + 1 < tempList.Count)
                return tempList[temp + 1].item.gameObject;
            if (temp == tempList.Count - 1)
                return tempList[0].item.gameObject;
            if (temp < tempList.Count)
                return tempList[temp].item.gameObject;
            throw new Exception("不可能出现的错误..");
        }

        GameObject obj = null;
        if (tempList.Count > 0)
        {
            obj = tempList[0].item.gameObject;
        }
        if (obj != null)
        {
            if (obj == Scene.Root.Root?.gameObject)
            {
                obj = null;
            }
        }
        return obj;
    }

    private bool doRayCastSelectOnSceneObject3(out SceneObjectMono target)
    {
        // The result method returns true on every path that does not throw, so this returns true
        // whether or not something was hit.
        var res= doRayCastSelectOnSceneObjectResult(out target);
        // Select goes through TryEnable, so a click can bring this editor back from the 2D editor;
        // a null target clears the selection.
        Select(target?.gameObject);
        var edit = target as IEditable;
        if (edit == null)
            return res;
        edit.OnSelect();
        return res;

    }

    int SortItems(RayCastResult<Component> x,RayCastResult<Component> y)
    {
        // Orders raycast results from nearest to farthest.
        return x.HitDistance.CompareTo(y.HitDistance);
    }
    private bool doRayCastSelectOnSceneObjectResult(out SceneObjectMono target)
    {
        var list = VisionRaycastHelper.CastAll(UserInputUtility.mainCameraToScreenPointRay);
        VisionRaycastHelper.OptimizeList(list);

        var currentSelected = RuntimeEditor_BT.Selection.activeGameObject?.GetComponent<SceneObjectMono>();



        target = null;

        var tempList = list;
        // With nothing selected, the first hit after OptimizeList is chosen, or null when nothing
        // is hit.
        if (currentSelected == null)
        {
            if (tempList.Count > 0)
            {
                target = tempList[0].item;
            }else
                target = null;
           
            return true;
        }
        else
        {
            // When the current selection is among the hits, the next hit is chosen and the last
            // one wraps to the first. With hits [A, B, C], a selected B gives C, and a selected C
            // gives A.
            var index = tempList.Find(item => item.item==(currentSelected));
            if (index.item!=null)
            {
                var temp= tempList.IndexOf(index);
                if (temp + 1 < tempList.Count)
                {
                    target = tempList[temp + 1].item;
                }
                else if (temp == tempList.Count - 1)
                {
                    target = tempList[0].item;
                }
                else if (temp < tempList.Count)
                {
                    target = tempList[temp].item;
                }
                else
                    throw new Exception("不可能出现的错误..");
                return true;
            }
        }
        // When the current selection is not among the hits, the first hit is chosen, except that
        // the scene's root object becomes null so that a click on it clears the selection.
        target = null;
        if (tempList.Count > 0) {
            target = tempList[0].item;
        }

        if (target?.gameObject != null)
        {
           if (target?.gameObject == Scene.Root.Root?.gameObject)
            {
                target = null;
            }

        }
        return true;
    }
    /// <summary>
    /// Same cycling rule as doRayCastSelectOnSceneObjectResult, but it selects directly through
    /// Select instead of returning the target.
    /// </summary>
    private bool doRayCastSelectOnSceneObject2()
    {
        var list = VisionRaycastHelper.CastAll(UserInputUtility.mainCameraToScreenPointRay);
        VisionRaycastHelper.OptimizeList(list);

        var currentSelected = RuntimeEditor_BT.Selection.activeGameObject?.GetComponent<SceneObjectMono>();



        GameObject obj = null;

        var tempList = list;
        if (currentSelected == null)
        {
            if (tempList.Count > 0)
            {
                Select(tempList[0].item.gameObject);
            }
            else
                Select(null);

            return true;
        }
        else
        {
            var index = tempList.Find(item => item.item == currentSelected);
            if (index.item!=null)
            {
                var temp = tempList.IndexOf(index);
                if (temp + 1 < tempList.Count)
                {
                    Select(tempList[temp + 1].item.gameObject);
                }
                else if (temp == tempList.Count - 1)
                {
                    Select(tempList[0].item.gameObject);
                }
                else if (temp < tempList.Count)
                {
                    Select(tempList[temp].item.gameObject);
                }
                else
                    throw new Exception("不可能出现的错误..");
                return true;
            }
        }
        obj = null;
        if (tempList.Count > 0) {
            obj = tempList[0].item.gameObject;
        }
        if (obj != null)
        {
            if (obj == Scene.Root.Root?.gameObject)
            {
                obj =null;
            }

        }
        Select(obj);
       
        return true;
    }

    /// <summary>
    /// Tests the editor's own object list against bounds padded by 0.1, skipping invisible scene
    /// objects; it returns false only when that list is empty.
    /// </summary>
    private bool doRayCastSelectOnSceneObject()
    {
        bool res = false;
        var list = this.objects;
        if (list.Count > 0)
        {
            var tempList = new List<RayCastResult<SceneObjectMono>>();
            var ray = UserInputUtility.mainCameraToScreenPointRay;

            foreach (var item in list)
            {
                float dist;
                if (item.CalculateBounds(0.1f).IntersectRay(ray, out dist))
                {
                    if (item is invisibleSceneObject)
                        continue;
                    tempList.Add(new RayCastResult<SceneObjectMono>()
                    {
                        item = item,
                        HitDistance = dist,
                    });
                }

            }
            // Sorted nearest first before the cycling rule is applied.
            tempList.Sort(SortRayCastResultByDistance);

            var currentSelected = RuntimeEditor_BT.Selection.activeGameObject?.GetComponent<SceneObjectMono>();
            if (currentSelected == null)
            {
                if (tempList.Count > 0)
                {
                    Select(tempList[0].item.gameObject);
                }
                else
                    Select(null);

                return true;
            }
            else
            {
                var index = tempList.Find(item => item.item == currentSelected);
                if (index.item!=null)
                {
                    var temp = tempList.IndexOf(index);
                    // Here the last hit has no wrap: it falls to the next branch, which selects
                    // the same object again.
                    if (temp + 1 < tempList.Count)
                    {
                        Select(tempList[temp + 1].item.gameObject);
                    }
                    else if (temp < tempList.Count)
                    {
                        Select(tempList[temp].item.gameObject);
                    }
                    else
                        throw new Exception("不可能出现的错误..");
                    return true;
                }
            }
            GameObject obj = null;
            if (tempList.Count > 0) {
                obj = tempList[0].item.gameObject;
            }
            if (obj != null)
            {
                if (obj == Scene.Root.Root?.gameObject)
                {
                    obj = null;
                }
               
            }
            Select(obj);
            res = true;
        }
        return res;


    }
    int SortRayCastResultByDistance(RayCastResult<SceneObjectMono> x, RayCastResult<SceneObjectMono> y)
    {
        return x.HitDistance.CompareTo(y.HitDistance);
    }
    public static void Select(System.Object obj)
    {
        // Any Unity object is treated as a Component and its GameObject is selected; values that
        // are not Unity objects are only logged.
        if (obj is Object)
        {
            Select((obj as Component)?.gameObject);
        }
        else
        {
            TalbevikDebug.LogEditor("Select not and selectable object", TalbevikDebugLogType.Normal_5);
        }
    }
    public static void Select(GameObject obj)
    {
        // Enable runs first, so the 3D editor is active and the 2D editor is off before the
        // selection changes; mainEditor is then handed to the shared editor switch.
        TryEnable();
        setSelectionObject(obj);
        VisionEditor.Editor.SetEditor(Editor.mainEditor);
    }

    internal static void SetActiveGameObject(GameObject go)
    {
        setSelectionObject(go);
    }

    private static void setSelectionObject(GameObject obj)
    {
        RuntimeEditor_BT.Selection.activeObject = obj;
    }
    /// <summary>
    /// 停用编辑器进入标准模式
    /// </summary>
    internal static void Disable()
    {
        // The camera pose is saved before the 2D editor takes over, so Enable can put it back
        // later.
        RecordEditor();
        setSelectionObject(null);
        if (Editor)
            Editor.enabled = false;
        // The 2D editor is enabled only when it is not already active.
        if (!VAEditor2D.Activated)
            VAEditor2D.Enable();
    }
    internal static void TryEnable()
    {
        if (needsToEnableVAEditor())
        {
            Enable();
        }
       
    }
    internal static void Enable()
    {
        if (Editor)
        {
            Editor.enabled = true;
            Editor.OnEditorEnabled(true);
        }
        if (VAEditor2D.Activated)
        {
            VAEditor2D.Disable();
        }
        // Applies the pose saved by RecordEditor; it relies on a previous Disable having saved a
        // snapshot.
        RecoverEditor();
    }
    internal static bool CanEditDialog(SceneObjectMono obj)
    {
        if (obj is CharacterBehaviour)
        {
            // Only unlocked characters can be edited; every other object type returns false.
            if (obj.Locked)
                return false;
            var ctrl = obj as CharacterBehaviour;
            if (ctrl)
            {
                var caps = ctrl.Get<CharacterDialogContent>();
                // Editing is allowed when a dialog covers the current time, or when none crosses
                // the span from now to now + 0.5. For example, at time 3, a dialog that crosses 3
                // to 3.5 blocks editing.
                if (caps.Find(x => x.PointIn(Player.Time.time)) != null)
                    return true;

                if ((caps.Where(x => x.Cross(Player.Time.time, Player.Time.time + 2 * capsDuration))).Count() == 0)
                    return true;
                else
                    return false;
            }
            else return false;
        }
        return false;
    }
    internal static bool CanEditAnim(SceneObjectMono obj)
    {
        if (obj is CharacterBehaviour)
        {
            // Same rule as CanEditDialog, applied to motion clips; non-character objects that are
            // NormalSceneObject3D decide through CanUseAnimate.
            if (obj.Locked)
                return false;
            var ctrl = obj as CharacterBehaviour;
            if (ctrl)
            {
                var caps = ctrl.Get<CharacterMotion>();
                if (caps.Find(x => x.PointIn(Player.Time.time)) != null)
                    return true;

                if ((caps.Where(x => x.Cross(Player.Time.time, Player.Time.time + capsDuration * 2))).Count() == 0)
                    return true;
                else
                    return false;
            }
            else return false;
        }
        if (obj is NormalSceneObject3D)
        {
            return (obj as NormalSceneObject3D).CanUseAnimate();
        }
        return false;
    }
    internal static bool CanEditPath(SceneObjectMono obj)
    {
        if (obj is CharacterBehaviour)
        {
            if (obj.Locked)
                return false;
            var ctrl = obj as CharacterBehaviour;
            if (ctrl)
            {
                var caps = ctrl.TransCtrl;
                // The path decision belongs to the character's transform controller, evaluated at
                // the current play time.
                return caps.CanEditAt(Player.Time.time);
            }
            else return false;
        }
        return false;
    }
    internal static void StopRaycastSelectForAwhile()
    {
        // Stores the current frame plus 5; with the extra 5 added by the module getter, click
        // selection pauses for 10 frames.
        raycastSelectStopFrame = Time.frameCount + 5;
    }


    static bool needsToEnableVAEditor()
    {
        // Enabling is needed when this component is disabled or when the 2D editor is active.
        if (!Editor.enabled)
            return true;
        if (VAEditor2D.Activated)
            return true;
        return false;
    }
    private void OnDisable()
    {
        m_EditorState = EditorState.paused;
    }
    private static void RecordEditor()
    {
        // Only position and rotation are restored later; a snapshot taken from Camera.main is
        // applied back to whichever camera is Camera.main then.
        var cam = Camera.main.transform;
        snap = new TransformSnapshot(cam);
    }
    private static void RecoverEditor()
    {
        var cam = Camera.main.transform;
        cam.position = snap.position;
        cam.rotation = snap.rotation;
    }
    /// <summary>
    /// Installed as a delegate by WaitForCheckDrawerInstance, so the properties panel reads the
    /// global settings each time it asks.
    /// </summary>
    private IPropertiesProvider GetDefaultPropertyPanelDetailsProvider()
    {
        return  Global.EditorSetting.Properties;
    }

    private void CreateHotkeyhandler()
    {
        // The handler lives on a child GameObject, so it is destroyed with this editor; Hotkey and
        // the Send methods need Start to have created it.
        var id = new GameObject("[Hotkey Handler]");
        id.transform.SetParent(transform);
        m_HotkeyHandler = id.AddComponent<HotKeyHandler>();

    }

    internal void RegisterFrontItem(Component com)
    {
        if (!frontItemList.Contains(com))
        {
            frontItemList.Add(com);
        }
    }
    internal void NotifySelect(object reference)
    {

    }

    internal static float GetTimespanByWidth(float width)
    {
        Debug.LogError("获取错误的时间");
        // Timeline width and time are inverses. For example, with TimeScale 2, a width of 150
        // gives 150 × 2 / 100 = 3, and GetWidthByTimespan(3) gives 3 × 100 / 2 = 150.
        return width * Player.TimeScale / 100f;
    }

    internal static float GetWidthByTimespan(float ts)
    {
        Debug.LogError("获取错误的宽度");
        return ts * 100f / Player.TimeScale;
    }

    internal static float GetPointerWidth()
    {
        // Mouse x relative to the timeline area. For example, with the mouse at 400 and a GUI
        // offset of 10, the result is 400 − 250 + 10 = 160.
        return UserInputUtility.MousePositionv2.x - 250f + Editor.GUIOffset.Offset;
    }

    internal static void PreparePlay()
    {
        // Selection is cleared before playback begins.
        RuntimeEditor_BT.Selection.objects = null;
        Debug.LogError("VAEdutor prepare play");
    }

    internal static void PausePlay()
    {
        Debug.LogError("VAEdutor pause play");
    }

    internal static void StopPlay()
    {
        Debug.LogError("VAEdutor stop play");
    }

    void onDoubleClick(PointerMessage message)
    {
        if (message == null)
            return;
        var r = message.hasAlreadyDone;
    }

    public string[] listNotificationInterests()
    {
        // "double click" is the only notification this mediator declares interest in.
        List<String> list = new List<string>{ "double click" };

        return list.ToArray();
    }

    public void HandleNotification(TalbevikCor.MVC.Patterns.Notification notification)
    {
        var name = notification.name;
        if (name == "double click")
        {
            // Data that is not a PointerMessage becomes null and is ignored by onDoubleClick.
            onDoubleClick(notification.data as PointerMessage);
        }
    }

    public string mediatorName { get; set; } = "VisionM Editor";

    public void SendNotification(string name, object data)
    {
        
    }

    private HotKeyHandler m_HotkeyHandler;
    public void ForceDelete(SceneObjectMono behaviour)
    {
        // Deletes through the nested editor's history path even when the object is locked, unlike
        // RuntimeEditor.Delete().
        mainEditor.Delete(behaviour);
    }
    bool CanCopy(UnityEngine.Object[] obj)
    {
        return true;
    }
    public void SendHotKey(HK_CMD cmd)
    {
        m_HotkeyHandler.SEND_CMD(cmd);
    }

    public void SendPasteCmd()
    {
        m_HotkeyHandler.SEND_CMD(HK_CMD.cmd_paste);
    }

    public void SendCopyCmd()
    {
        m_HotkeyHandler.SEND_CMD(HK_CMD.cmd_copy);
    }
    public void SendDeleteCmd()
    {
        m_HotkeyHandler.SEND_CMD(HK_CMD.cmd_delete);
    }

    public void OnCreateVisionFile(VisionFile vf)
    {
        
    }

    /// <summary>
    /// Holds the per-instance editor state behind the static accessors of VAEditor; it lives from
    /// Initial to OnDestroy.
    /// </summary>
    private class EditorModule : IDisposable
    {
        public List<Component> specialHitSource;
        internal EditorDecision blockHitSelect;
        internal SceneView Scene { get; set; }
        public IRTE RuntimeEditor_BT { get; set; }
        public int RaycastSelectStopFrame
        {
            // Adds 5 frames to the stored stop frame, on top of the 5 already added by
            // StopRaycastSelectForAwhile.
            get { return VAEditor.raycastSelectStopFrame + 5; }
        }
        public float TotalGUIOffset
        {
            get
            {
                // Returns −1 when no editor instance is registered.
                if (!VAEditor.Editor)
                    return -1;
                return VAEditor.Editor.GUIOffset.Offset;
            }
        }
        public void Dispose()
        {

        }
        public bool ViewCtrl { get; set; } = true;
        public VisionFileHandlerUtil visionFileUtil { get; set; } = new VisionFileHandlerUtil();
    }

    /// <summary>
    /// Editor entry registered through Select; copy, paste and delete act on the Battlehub active
    /// object.
    /// </summary>
    public class RuntimeEditor : editorbase
    {
        /// <summary>
        /// Remembers the last copied behaviour; Paste replays its OnPaste, and the same object can
        /// be pasted many times.
        /// </summary>
        IEditable markAsCopied;
        public RuntimeEditor()
        {
            EditorName = "3D 编辑器 (Runtime Editor 3D - VAEditor.RuntimeEditor)";
        }
        public override int EditorIndex { get; set; }

        public override bool Copy()
        {
            // Only objects carrying a SceneObjectBehaviour can be copied; the implicit Unity bool
            // conversion makes the return value true when one is found.
            var behaviour = VAEditor.RuntimeEditor_BT.Selection.activeGameObject?.GetComponent<SceneObjectBehaviour>();
            if (behaviour)
            {
                markAsCopied = behaviour;
                markAsCopied.OnCopy();
            }
            return behaviour;
        }

        public override bool Paste()
        {
            if (markAsCopied != null)
            {
                markAsCopied.OnPaste();
            }
            // Returns false whether or not a paste was sent to the remembered object.
            return false;
        }


        public override bool Delete()
        {
            var obj = VAEditor.RuntimeEditor_BT?.Selection?.activeObject;
            if (!obj)
                return false;

            GameObject go = obj as GameObject;
            if (go != null)
            {
                var component = go.GetComponent<SceneObjectMono>();
                if (component != null)
                {
                    // Locked objects are kept and only a warning is logged; unlocked ones are
                    // deleted through the history and the selection is cleared.
                    if (!component.Locked)
                    {
                        Delete(component);
                        VAEditor.RuntimeEditor_BT.Selection.activeObject = null;
                        return true;
                    }
                    else
                    {
                        Debug.LogWarning("Unable Delete this object");
                    }

                }
            }
            return false;
        }

        internal void Delete(SceneObjectMono obj)
        {
            // Goes through the scene history rather than destroying the object directly.
            Vision.MovieDirector.Editor.History.Delete(obj);
        }

        protected override void onSetActived()
        {

        }

        protected override void onSetDeactived()
        {

        }
    }

    /// <summary>
    /// True while the pointer lies inside the screen rect mapped to the main scene camera; Run uses
    /// it to gate click selection.
    /// </summary>
    public static bool PointerInViewRect { get { return SceneMainRectToCamera.PointerInScreenRect; } }

}
