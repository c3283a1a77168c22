/*
 * Runs the 2D screen-layer editing mode as a singleton MonoBehaviour. While enabled, each frame it
 * drives input and view updates and switches the 3D VAEditor off, so only one mode is active. It
 * tracks the selected graphic in a static field and shows it with the shared EditorRect. It turns
 * clicks and double clicks into editing an existing text item or creating a new one. As an
 * IMediator it reacts to "SwitchCameraMode", "click" and "double click" notifications once Init
 * has registered it in Start. It also builds timed text and image clips, soft-deletes graphics
 * through undo records, and defines the clip data types and the context menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;
using UnityEngine.EventSystems;
using Vision;
using Battlehub.RTCommon;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Linq;

public partial class VAEditor2D : MonoBehaviour , IMediator
{
    /// <summary>
    /// Prefab table read in onDoubleClick, where the "text" entry is instantiated for each new text
    /// item.
    /// </summary>
    [SerializeField]
    PrefabCollection Prefabs;
    /// <summary>
    /// 场景编辑区.
    /// </summary>
    SingleInstance2DEditorEditorRect EditorRect => SingleInstance2DEditorEditorRect.singleton;
    public ScreenAreaTextEditor TextEditor => ScreenAreaTextEditor.instance;
    /// <summary>
    /// Editor Object
    /// </summary>
    private UnityEngine.Object lastActivePath;
    /// <summary>
    /// Handed to VisionEditor.Editor.SetEditor whenever the selection changes, so generic copy,
    /// delete and paste commands reach this 2D editor.
    /// </summary>
    private _Editor Editor;

    /// <summary>
    /// Assigned in Awake; the static helpers below dereference it, so they assume this component
    /// has already awoken.
    /// </summary>
    public static VAEditor2D singleton { get; private set; }
    /// <summary>
    /// Backed by the static m_activeObject, so the selected graphic (or null) is shared by all
    /// callers.
    /// </summary>
    public static UnityEngine.Object activeObject 
    { 
        get { return m_activeObject; }
        set { m_activeObject = value; } 
    }
    private void Awake()
    {
        // Set before Start runs Init, which registers this instance and reads VAEditor.Scene.
        singleton = this;

        Editor = new _Editor();
    }

    /// <summary>
    /// Init reads VAEditor.Scene.Root2D; running it in Start rather than Awake means every object's
    /// Awake has already run.
    /// </summary>
    void Start()
    {
        Init();
    }

    /// <summary>
    /// Unity calls Update only while the component is enabled, and Disable sets enabled to false,
    /// so this per-frame work stops when 2D mode is off.
    /// </summary>
    void Update()
    {
        Run();
        RunEditorProve();
    }

    public static void Run()
    {
        UserInputUtility.Run();
        // Checked every frame, so the 3D editor is switched off again if something turns it on
        // while 2D mode is running.
        if (VAEditor.Actived)
        {
            VAEditor.Disable();
        }

        ViewController.Run();
    }

    /// <summary>
    /// Adapter passed to the generic editor host; of its commands, only Delete does any work.
    /// </summary>
    private class _Editor : editorbase
    {
        public override string EditorName { get; set; } = "VAEditor2D";

        public _Editor()
        {
            EditorName = "VAEditor2D";
        }

        public override bool Copy()
        {
            TalbevikDebug.NotImplementedException();
            return false;
        }

        public override bool Delete()
        {
            // Acts only when the selection is a VisionGraphicBehaviour; content editing is closed
            // before the item deletes itself. Returns true in every case.
            if (activeObject && activeObject is VisionGraphicBehaviour)
            {
                ContentEditor.Singleton.UnEdit();
                (activeObject as VisionGraphicBehaviour).Delete();
            }
            return true;
        }

        public override bool Paste()
        {
            TalbevikDebug.NotImplementedException();
            return false;
        }
    }

    /// <summary>
    /// Limits raycast targets to the CharacterBehaviour instances among the scene objects, then
    /// previews the path of the character under the pointer; the "as" cast gives null when the hit
    /// is anything else.
    /// </summary>
    private static void drawAgentPreview()
    {
        var objs = VAEditor.SceneObjectMonos;
        var charas = new List<CharacterBehaviour>();
        foreach (var item in objs)
        {
            if (item is CharacterBehaviour) charas.Add(item as CharacterBehaviour);
        }
        VAEditor.SetRaycastTargets<CharacterBehaviour>(charas);

        Ray ray = UserInputUtility.mainCameraToScreenPointRay;

        var target = VAEditor.GetPointerHitedObject() as CharacterBehaviour;
        PathPreview.ActivePath(target, false);
    }
    /// <summary>
    /// 射线定位剧组标记命中实例
    /// </summary>
    internal static void DoRayCastSelect()
    {
        // Camera flag models take precedence: when at least one is hit, the nearest is selected
        // and character preview is skipped.
        var results =
            VisionRaycastHelper.RayCastAll<Timeline_CameraFlagVisibleModel>(UserInputUtility.mainCameraToScreenPointRay, Timeline_Camera.CamModels);
        if (results != null && results.Count > 0)
        {
            // Sorts by ascending hit distance, so results[0] is the closest hit.
            results.Sort(sortItemByDistance);
            Timeline_Camera.SelectModule(results[0].item);
        }
        else
        {
            drawAgentPreview();

            // The camera module is only deselected when no transform-handle axis is engaged, so
            // clicking on a gizmo keeps the current selection.
            if (VAEditor.RT_Axis == Battlehub.RTHandles.RuntimeHandleAxis.None)
            {
                Timeline_Camera.DeselectModule();
            }
        }

    }
    /// <summary>
    /// Ascending comparator; hits at 7.0 and 2.5 sort as 2.5, then 7.0.
    /// </summary>
    static int sortItemByDistance(RayCastResult<Timeline_CameraFlagVisibleModel> x, RayCastResult<Timeline_CameraFlagVisibleModel> y) => x.HitDistance.CompareTo(y.HitDistance);
    /// <summary>
    /// Font name written into every clip made by CreateBaseTextClip.
    /// </summary>
    public static string GetDefaultFontName() => "Arial";

    /// <summary>
    /// For 1.9.4
    /// </summary>
    [Obsolete("", true)]
    internal static void SelectBy(GraphicClip clip)
    {
        var item = FindBehaviourBy(clip);
        if (item) Select(item);
        else throw new Exception("Graphic item find not behaviour");
    }

    [Obsolete("请勿使用", true)]
    public static VisionGraphicBehaviour FindBehaviourBy(GraphicClip clip)
    {
        return null;
    }

    internal static void TrySelectNull()
    {
        // Turns the mode on but leaves nothing selected: the rect is hidden, the double-click
        // handler is dropped and the editor adapter is still registered.
        singleton.enabled = true;
        EditorStatusChanged();
        singleton.EditorRect.Disable();
        activeObject = null;
        onDoubleClickAction = null;
        VisionEditor.Editor.SetEditor(singleton?.Editor);
    }
    internal static void Select(VisionGraphicBehaviour graphic)
    {
        // Does nothing until Init has finished; each successful call also runs Enable and so
        // switches to render mode.
        if (!EditorReady) return;
        Enable();

        // let match item bind the action.
        if (graphic == null)
        {
            // With nothing selected, a double click does nothing.
            onDoubleClickAction = null;
        }
        else
        {
            // A double click now goes to the selected graphic's own handler, and the properties
            // panel is pointed at that graphic.
            onDoubleClickAction = graphic.OnDoubleClicked;
            VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn(graphic);
        }
        VisionEditor.Editor.SetEditor(singleton?.Editor);
        activeObject = graphic;

        // The selection rect is only shown around a graphic that is active in the hierarchy.
        if (graphic == null || !graphic.gameObject.activeInHierarchy)
        {
            singleton.EditorRect.Disable();
        }
        else
        {
            singleton.EditorRect.Enable(graphic.Rect);
        }
    }
    public static void OnClickRev(string itemName = "")
    {
        // A second click counts as a double click when it comes within the spacing constant of the
        // stored time. With a spacing of 0.3, a click at 10.0 stores 10.0 and a click at 10.2
        // triggers the double click. The stored time is not refreshed on a double click, so any
        // further click inside the window also counts.
        if (lastClickTime + Global.CONST.__SINGLE_DOUBLE_CLICK_TIMESPACING > Time.time)
        {
            OnDoubleClick();
        }
        else
        {
            lastClickTime = Time.time;
        }
    }
    private static void OnDoubleClick()
    {
        onDoubleClickAction?.Invoke();
    }
    internal static void OnBeginDrag(VisionGraphicBehaviour item, PointerEventData eventData)
    {
        // Selecting first makes EditorRect wrap the dragged item before it receives the drag
        // start.
        Select(item);
        singleton.EditorRect.OnBeginDrag(eventData);
    }
    internal static void OnDrag(PointerEventData eventData)
    {
        singleton.EditorRect.OnDrag(eventData);
    }
    internal static void OnEndDrag(PointerEventData eventData)
    {
        singleton.EditorRect.OnEndDrag(eventData);
    }
    public static void SetRenderMode()
    {
        // Switches to 2D rendering: the component is enabled, the 3D editor is turned off and the
        // rectangle tool is chosen. The player is re-seeked to its current time, content editing
        // is cleared, the camera menu is shown and the quick-create button is hidden.
        singleton.enabled = true;
        VAEditor.Disable();
        singleton.OnEditor2DEnabled();
        EditorStatusChanged();
        Player.ManualSeek(Player.Time.time);
        ContentEditor.SetEdit(null);
        CameraEditorBehaviour.SetMenuState(true);
        Timeline_CameraQuickInstanceButton.GetInstance()?.SetActive(false);
    }
    public static void Enable()
    {
        // Also folds the editor layout, on top of what SetRenderMode does.
        SetRenderMode();
        EditorUI.SetLayoutFold(true);
    }
    /// <summary>
    /// 关闭当前的编辑器.
    /// </summary>
    public static void Disable()
    {
        // Select(null) goes through Enable when the editor is ready, so the steps that follow must
        // stay after it: they hide the rect, disable the component and bring the 3D editor back.
        Select(null);
        PathPreview.ActivePath(null, false);
        singleton.EditorRect.Disable();
        singleton.enabled = false;
        // Enables the 3D editor only if it is not already active.
        if (!VAEditor.Actived) VAEditor.TryEnable();
        EditorStatusChanged();
        CamerasGroupEditor.Rev_Off();
        CameraEditorBehaviour.SetMenuState(false);
        EditorUI.SetLayoutFold(false);
        Timeline_CameraQuickInstanceButton.GetInstance()?.SetActive(false);
    }

    internal static void SetQuickCreateState(bool value)
    {
        // The quick-create button can only be shown while 2D mode is active; otherwise the call is
        // ignored.
        if (Activated)
        {
            Timeline_CameraQuickInstanceButton.GetInstance()?.SetActive(value);
        }
    }

    private static void EditorStatusChanged()
    {
        // Relies on canvasGroup, which is assigned in Init. It then reports the current enabled
        // state to the Timeline_Camera in the scene, if there is one.
        canvasGroup.gameObject.SetActive(true);
        FindObjectOfType<Timeline_Camera>()?.CameraTypeStateChanged(singleton.enabled);
    }

    public void OnActiveTools(EditorHandle tool)
    {
    }

    /// <summary>
    /// 设置当前VAEditor2D的编辑器是否已经准备就绪 ,及此模块是处于开启状态.
    /// </summary>
    public static bool EditorReady => singleton && singleton.editorInitFinished;

    /// <summary>
    /// Disable all interactable features.
    /// </summary>
    private static void DisableInteratable()
    {
        // Unity null check; the call does nothing before Init has cached the canvas group.
        if (canvasGroup)
        {
            canvasGroup.interactable = false;
        }
    }
    /// <summary>
    /// Get the scale of the current viewing window
    /// </summary>
    public static float GetScale()
    {
        return 0.25f;
    }
    /// <summary>
    /// Enable Interactable.
    /// </summary>
    private static void EnableInteratable()
    {
        if (canvasGroup)
        {
            canvasGroup.interactable = true;
        }
    }
}
/// <summary>
/// VAEditor2D[Movie Director Editor Api]
/// </summary>
public partial class VAEditor2D
{
    public string mediatorName { get; set; } = "2d-editor";
    /// <summary>
    /// Static backing store for activeObject, shared by all static selection helpers.
    /// </summary>
    private static UnityEngine.Object m_activeObject;
    /// <summary>
    /// 绑定的剧组的消息.
    /// </summary>
    public void HandleNotification(Notification notification)
    {
        // Dispatches on the notification name; each case must also appear in
        // listNotificationInterests to be delivered.
        switch (notification.name)
        {
            case "SwitchCameraMode":
                
                    var obj = notification.data;
                    // The payload may be a Toggle or a bool, and any other payload is ignored. The
                    // Toggle path also clears the runtime editor's selection.
                    if (obj is UnityEngine.UI.Toggle)
                    {
                        var tog = notification.data as UnityEngine.UI.Toggle;
                        // Unity null check, so a destroyed toggle switches nothing.
                        if (tog)
                        {
                            if (tog.isOn) Enable();
                            else Disable();
                        }
                        VAEditor.RuntimeEditor_BT.Selection.objects = new UnityEngine.Object[] { };
                    }
                    else if (obj is bool)
                    {
                        var value = (bool)obj;
                        if (value) Enable();
                        else Disable();
                    }
                    break;

            case "double click":
                {
                    onDoubleClick(notification.data as PointerMessage);

                    break;
                }
            case "click":
                {
                    onClick(notification.data as PointerMessage);
                    break;
                }

        }
    }





    /// <summary>
    /// Raycasts all UI under the pointer and keeps only hits that carry a SceneObjectScreen. The
    /// first item that ActWith accepts marks the message as handled, so later handlers skip it.
    /// </summary>
    private void onClick(PointerMessage message)
    {
        print("2d click " + message);
        if (message == null) return;
        // A message that another handler has already handled is left alone.
        if (message.hasAlreadyDone) return;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(message.data, results);
        List<SceneObjectScreen> objs = results.ConvertAll(item => item.gameObject.GetComponent<SceneObjectScreen>());
        objs.RemoveAll(i => i == null);


        if (objs.Count > 0)
        {
            // The comparison is negated, so items sort by descending sibling index and the one
            // drawn on top is tried first; indices 1, 4, 2 become 4, 2, 1.
            objs.Sort((a, b) => -a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));

            for (int i = 0; i < objs.Count; i++)
            {
                var o = objs[i];
                if (ActWith(o))
                {
                    message.hasAlreadyDone = true;
                    break;
                }
            };
        }

    }

    /// <summary>
    /// Sets the item's selection flag only; the static selection state is not updated.
    /// </summary>
    private void SelectAnItem(SceneObjectScreen obj)
    {
        obj.IsSelected = true;
    }

    /// <summary>
    /// call by runtime editor when the text created
    /// </summary>
    private void OnCreateGraphicItem(VisionGraphicBehaviour behaviour)
    {
        // Selects the new graphic, then seeks the player to the clip start so the item is visible
        // at that time.
        Select(behaviour);
        var clip = behaviour.referenceClip;
        Player.ManualSeek(clip.start);
    }


    private void onDoubleClick(PointerMessage message)
    {
        if (message == null) return;
        if (message.hasAlreadyDone) return;
        // Unlike onClick, the message is marked as handled at once, even if nothing under the
        // pointer reacts.
        message.hasAlreadyDone = true;
        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(message.data, results);
        List<SceneObjectScreen> objs = results.ConvertAll(item => item.gameObject.GetComponent<SceneObjectScreen>());
        objs.RemoveAll(i => i == null);

        if (objs.Count > 0)
        {
            objs.Sort((a, b) => -a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));

            for (int i = 0; i < objs.Count; i++)
            {
                var o = objs[i];
                // If a text item is under the pointer it is opened for editing and no new text is
                // created.
                if (ActWith(o))
                    return;
            };
        }






        PointerEventData pressData = message.data;
        float left_width = Global.Param.Get<float>("left_panel_width");
        float bottom_height = Global.Param.Get<float>("bottom_panel_height");
        RectTransform layout_rect = Global.Param.Get<RectTransform>("layout_rect");
        RectTransform layout_rect_in = Global.Param.Get<RectTransform>("layout_rect_in");

        // Converts the press position into editor-area coordinates. The origin is the left panel
        // width and bottom panel height, plus half the outer/inner layout size difference. For
        // example, left 200, bottom 150 and sizes 1000x600 and 960x560 give origin (220,170), so a
        // press at (500,400) becomes (280,230).
        var layoutrect_out_in_diff = layout_rect.sizeDelta - layout_rect_in.sizeDelta;
        Vector2 realOriginPoint = new Vector2(left_width, bottom_height);
        realOriginPoint += layoutrect_out_in_diff / 2;

        var pos = pressData.pressPosition - realOriginPoint;
        // The new text spans one second from the current player time; a timeline with that range
        // free is looked up before the object is created.
        float length = 1;
        float start = Player.Time.time;
        var timelineContent = TimelineGUIManager.TryGetTimelineByFreeTime(start, start + length);

        // with instance a text element
        var prefab = Prefabs.GetPrefab("text");
        // The new text item is parented under the 2D scene root.
        var newObj = Instantiate(prefab, VAEditor.Scene.Root2D.Root.transform);
        // in order to make it unique
        newObj.name = $"{prefab.name}-{newObj.transform.GetSiblingIndex()}";
        newObj.gameObject.SetActive(true);
        var text = newObj.GetComponent<TextItem>();

        text.Rect.anchoredPosition = pos;
        var hh = text.Rect.rect.size.y;
        // Moves the text 2 units left and half its rect height down from the press point.
        text.Rect.anchoredPosition -= new Vector2(2, hh / 2);

        text.SetText(@"请输出文本");
        // Opens the placeholder text for editing right away.
        text.EnableEdit(true);

        // Adds the new text to the timeline found above, with an empty label.
        timelineContent.DrawContent("", text);
    }

    /// <summary>
    /// Only TextItem is handled; returning false lets the caller try the next item under the
    /// pointer.
    /// </summary>
    private bool ActWith(SceneObjectScreen obj)
    {
        if (obj is TextItem)
        {
            (obj as TextItem).EnableEdit(true);
            return true;
        }
        return false;

    }

    private void OnEditor2DEnabled()
    {
        // The rectangle selection tool is activated each time 2D mode is switched on.
        EditorToolsPanel.ActiveTool(EditorHandle.RectangleSelection);
    }

    public string[] listNotificationInterests()
    {
        // These names must match the cases in HandleNotification.
        return new string[] {
            "SwitchCameraMode",

            "double click",
            "click",

        };
    }
    public void SendNotification(string name, object data = null)
    {
        // Forwards to the shared notification hub that this mediator is registered with.
        Vision.MovieDirector.Editor.Notifications.SendNotification(name, data);
    }
    /// <summary>
    /// Before you start, make sure that all the character objects involved in the VAEditor and the camera objects are initialized.
    /// </summary>
    private void Init()
    {
        // Clears the selection, registers for notifications and caches the 2D root's CanvasGroup.
        // The ready flag is set last, so Select stays inert until everything else is in place.
        ClearSelections();

        Vision.MovieDirector.Editor.Notifications.RegisterMediator(this);

        canvasGroup = VAEditor.Scene.Root2D.Root.GetComponent<CanvasGroup>();

        editorInitFinished = true;
    }


    public void ClearSelections()
    {
        Vision.MovieDirector.Selection.Clear();
    }
    private void OnDestroy()
    {
        // Clears the shared selection so no screen objects stay selected after this component is
        // destroyed.
        ClearSelections();
    }

    /// <summary>
    /// Delete was the VisionGraphicBehaviour
    /// </summary>
    /// <param name="item"></param>
    public void Delete(VisionGraphicBehaviour item)
    {
        // Soft delete recorded for undo. undoCallback hides the object and marks it destroyed, and
        // redoCallback reverses that. After the record is closed, undoCallback is called directly
        // to carry out the deletion.
        var undo = VAEditor.Editor.Undo;
        undo.BeginRecord();
        UndoRedoCallback undoCallback = (record) =>
        {
            item.gameObject.SetActive(false);
            item.SetMarkAsDestroyed(true);
            return true;
        };
        UndoRedoCallback redoCallback = (record) =>
        {
            item.gameObject.SetActive(true);
            item.SetMarkAsDestroyed(false);
            return true;
        };
        // The GameObject is only destroyed at purge time if it is still marked, so an item that
        // has been restored survives.
        PurgeCallback purgeCallback = (record) =>
        {
            // Delete
            if (item.MarkAsDestroyed)
            {
                Destroy(item.gameObject);
            }
        };

        EraseReferenceCallback eraseReferenceCallback = (record, oldobj, newobj) =>
        {
            Debug.LogError("eraseReferenceCallback was called.");
            return true;
        };
        undo.CreateRecord(item, null, null, undoCallback, redoCallback, purgeCallback, eraseReferenceCallback);
        undo.EndRecord();

        //Delete this item;
        undoCallback(null);
    }

}



/// <summary>
/// VAEditor2D 的Movie Editor 控制器的扩展/补丁组件.
/// </summary>
public partial class VAEditor2D
{
    /// <summary>
    /// True only when the singleton exists and the component is enabled; this gates
    /// SetQuickCreateState.
    /// </summary>
    public static bool Activated => singleton != null && singleton.enabled;

    /// <summary>
    /// Time of the last click counted as a single click, compared in OnClickRev.
    /// </summary>
    private static float lastClickTime;
    /// <summary>
    /// Assigned in Select and invoked when a double click is detected.
    /// </summary>
    private static Action onDoubleClickAction;

    /// <summary>
    /// ToArray returns a fresh array, so callers get a snapshot they can change without affecting
    /// the shared selection.
    /// </summary>
    internal static SceneObjectScreen[] CurrentSelected => Vision.MovieDirector.Selection.ScreenObjects.ToArray();

    internal SceneObjectScreen[] GetCurrentSelected()
    {
        return CurrentSelected;
    }

    /// <summary>
    /// Called every frame from Update.
    /// </summary>
    private void RunEditorProve()
    {
    }

    [Obsolete("")]
    internal static void CreateText(PointerEventData eventData)
    {
        // Only logs a warning; double click does not create text through this method.
        Debug.LogWarning("暂时无法通过双击创建一个文本内容.");
    }

    /// <summary>
    /// 此方法过时了.
    /// </summary>
    [Obsolete("不在通过此方式创建文本", true)]
    internal static VisionTextBehaviour CreateText(string text = "请输入文本")
    {
        var txt = GraphicSystemManager.CreateTextToActiveCanvas();
        var clip = CreateBaseTextClip(text);
        txt.SetText(clip);
        singleton.DrawText(txt);
        return txt;
    }

    internal static TextClip CreateBaseTextClip(string text = "请输入文本")
    {
        // Default text: size 18 in the default font, with the default style string.
        VisionTextData textdata = new VisionTextData()
        {
            Text = text,
            FontSize = 18,
            FontRefer = GetDefaultFontName(),
        };
        textdata.Style = VisionTextStyleData.ReadDefaultStyleString();
        TextClip textClip = new TextClip()
        {
            data = new VisionGraphicData(),
            ExtraData = textdata,
            ExistTime = 1f,
        };
        // The clip starts at the current player time and ends ExistTime later; for example, time
        // 12.0 gives a range of 12.0 to 13.0.
        textClip.data.Size = new Vector2(200, 45);
        textClip.start = Player.Time.time;
        textClip.end = textClip.start + textClip.ExistTime;
        return textClip;
    }
    /// <summary>
    /// 此方法已经过时.
    /// </summary>
    [Obsolete("不在通过此方式创建文本", true)]
    internal void DrawText(VisionTextBehaviour txt)
    {
        var clip = txt.referenceClip as TextClip;
        var timelineContent = TimelineGUIManager.TryGetTimelineByFreeField(clip.start * Player.TimeFiexScale, clip.ExistTime * Player.TimeFiexScale);
        timelineContent.DrawContent("textclip", txt);
    }
    internal void CreateImage(TelvarelAssetInfo reference)
    {
        // Both overloads pull a title and URL from their request type and share the private
        // CreateImage.
        var title = reference.name;
        var url = reference.url;
        CreateImage(title, url);
    }
    internal void CreateImage(GraphicAssetsRequest reference)
    {
        var title = reference.title;
        var url = reference.url;
        CreateImage(title, url);
    }
    private static void CreateImage(string title, string url)
    {
        // Everything in the callback runs when the download finishes, so the clip starts at the
        // player time at that moment, not when the request was made.
        DownloadCenter.AsyncDownloadImage(url, (imgdat) =>
        {
            // Create an image game object in the Operation editor
            VisionImageBehaviour image = GraphicSystemManager.CreateImageToActiveCanvas();

            // Initial value for  RawImageClip
            RawImageClip clip = new RawImageClip()
            {
                ExtraData = imgdat,
                data = new VisionGraphicData(),
                ExistTime = 1f,
            };
            clip.data = new VisionGraphicData();
            // Starts from the image's original pixel size, then scales it down to fit the editor
            // area.
            clip.data.Size = imgdat.OriginSize;
            clip.data.Name = title;
            // Runs while the image still has the parent it got at creation, since SetParent is
            // called further down.
            clampSize(clip.data, image);

            clip.start = Player.Time.time;
            clip.end = clip.start + clip.ExistTime;
            image.SetData(clip);
            image.SetParent(CanvasLayerEditor.ActiveCanvas);
        }
        , out var task);
    }

    private static void clampSize(VisionGraphicData data, VisionGraphicBehaviour graphic)
    {
        // Graphic editor size
        var editorpanel = (graphic.transform.parent as RectTransform).rect.size;
        // The limit is a third of the parent rect. Width is checked first: with a 900x600 parent
        // the limit is about 300x200, so a 600x300 image scales by about 0.5 to roughly 300x150,
        // keeping its aspect ratio.
        editorpanel *= 0.333f;
        if (data.Size.x > editorpanel.x)
        {
            var scale = editorpanel.x / data.Size.x;
            data.Size *= scale;
        }
        else if (data.Size.y > editorpanel.y)
        {
            var scale = editorpanel.y / data.Size.y;
            data.Size *= scale;
        }

    }
}
/// <summary>
/// Image clip carrying the downloaded image data; each instance gets its own short GUID when
/// constructed.
/// </summary>
public class RawImageClip : GraphicClip
{
    public VisionImageData ExtraData; 
    public RawImageClip()
    {
        GUID = UidGenerator.GetShortId();
    }

}
/// <summary>
/// Timed range on the timeline that holds a graphic's layout data, canvas placement and animation
/// script names.
/// </summary>
public class GraphicClip : ContentRange
{
    /// <summary>
    /// 存在区间结束的时间秒数
    /// </summary>
    public float ExistTime;
    /// <summary>
    /// 在画布中层级位置序列化索引数据类型.
    /// </summary>
    public int HierarchyIndex;
    public string CanvasGUID;
    public string GUID;
    public VisionGraphicData data = new VisionGraphicData();
    /// <summary>
    /// 加载时的影片入口动画.
    /// </summary>
    public string EntoStageAnimateScript;
    /// <summary>
    /// 加载时的影片出口动画.
    /// </summary>
    public string EixtStageAnimateScript;
    /// <summary>
    /// 绑定的动画脚本
    /// </summary>
    public List<string> AnimationScripts;

    /// <summary>
    /// Ensures AnimationScripts is never null on a new clip.
    /// </summary>
    public GraphicClip()
    {
        AnimationScripts = new List<string>();
    }

    internal override string GetDisplayText()
    {
        // The timeline label is the graphic's data name.
        return data.Name;
    }
}
public class VisionEditorMenu
{
    /// <summary>
    /// Builds the context menu as groups. If the pointer is over a scene object, the first group is
    /// one entry that selects it. Then come the create/import group and the transform tool group.
    /// </summary>
    public static ActivedMenuData[][] GetMenu()
    {
        List<ActivedMenuData[]> list = new List<ActivedMenuData[]>();

        // test on the SceneObjectMonos which object is under the pointer.
        GameObject hitGO = VAEditor.test_doRayCastSelectOnSceneObject2();
        if (hitGO)
        {
            list.Add(new[]
            {
                new ActivedMenuData()
                {
                    Name = hitGO.name,
                    onClick = () =>{ VAEditor.Select(hitGO); },
                }
            });
        }


        // default item 1
        list.Add(CreateMenu1());
        // default item 2
        list.Add(CreateMenu2());



        return list.ToArray();
    }

    /// <summary>
    /// Shortcut keys map to runtime tools: Q to rotate, E to scale, R to move.
    /// </summary>
    private static ActivedMenuData[] CreateMenu2()
    {
        return new ActivedMenuData[] {
            new ActivedMenuData()
            {
                Name = "旋转",
                key = CMDKey.Create(KeyCode.Q),
                onClick = setEditorRotate
            },
            new ActivedMenuData()
            {
                Name = "放大",
                key = CMDKey.Create(KeyCode.E),
                onClick = setEditorScale,
            },
            new ActivedMenuData()
            {
                Name = "移动",
                key = CMDKey.Create(KeyCode.R),
                onClick = SetEditorTranslate,
            },
        };
    }

    private static void SetEditorTranslate()
    {
        VAEditor.RuntimeEditor_BT.Tools.Current = RuntimeTool.Move;
    }

    private static void setEditorScale()
    {
        VAEditor.RuntimeEditor_BT.Tools.Current = RuntimeTool.Scale;
    }

    private static void setEditorRotate()
    {
        VAEditor.RuntimeEditor_BT.Tools.Current = RuntimeTool.Rotate;
    }

    private static ActivedMenuData[] CreateMenu1()
    {
        return new ActivedMenuData[] {
            new ActivedMenu()
            {
                // This entry is an ActivedMenu with submenus; GetCanCreateObjects currently
                // supplies a single entry with no click action.
                Name = "创建" ,
                childMenus = GetCanCreateObjects(),
            },
            new ActivedMenuData()
            {
                Name = "导入文件",
                onClick = tryImportFbxFileFromLocal,
            },

        };
    }

    private static void tryImportFbxFileFromLocal()
    {
        // Opens an FBX-filtered file dialog and hands the chosen path to the model importer.
        FileBrowser.OpenFileAsync("FBX文档|*.fbx", (fileName) =>
        {
            VisionModelImportor.LoadModelFile(fileName);
        });
    }

    private static ActivedMenuData[][] GetCanCreateObjects()
    {
        return new ActivedMenuData[][] { new ActivedMenuData[] {
                new ActivedMenuData()
                {
                    Name = "无"
                } },
        };
    }

    private static ActivedMenuData[] CreateMenu0()
    {
        return new ActivedMenuData[] {
            new ActivedMenuData()
            {
                Name = "复制",
                key = CMDKey.Create(KeyCode.C, KeyCode.LeftControl),
            },
            new ActivedMenuData()
            {
                Name = "黏贴",
                key = CMDKey.Create(KeyCode.V, KeyCode.LeftControl),
            },
            new ActivedMenuData()
            {
                Name = "不做任何事",
            },
        };
    }
}
