/*
 * Runs a 2D editing mode for one canvas layer. Active points the camera at the canvas and blocks
 * the stage selector and view tools with a shared decision object. It also loads the selection
 * frame and hover highlight, focuses the matching timeline and installs a selector bound to the
 * shared selection. Deactive reverses these steps and reselects the canvas shortly afterward.
 * Selection changes flow through Selection_SelectionChanged to the frame and the property panel.
 * Frame drags come back through RectEditBegin, RectEditing and RectEditEnd to move the selected
 * objects, and a static list of registered canvas layers supports lookup by guid.
 */
using TalbevikCor.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.MovieDirector;

public class CanvasLayerEditor : editorbase
{

    /// <summary>
    /// Hover highlight instantiated on every Active call and placed under the same parent as the
    /// selection frame.
    /// </summary>
    private CanvasLayerHighlightRectangle highlightgui;
    /// <summary>
    /// Selection frame, loaded on the first Active only and kept for later activations.
    /// </summary>
    private CanvasLayerRectangle editorRectangle;
    private CanvasLayerSelector selector;
    /// <summary>
    /// Shared with the selector; its SelectionChanged event drives the frame and the property
    /// panel.
    /// </summary>
    private CanvasLayerSelection selection;
    /// <summary>
    /// 是否正在编辑画布
    /// </summary>
    internal static bool isCanvasActiveEditing => ActiveCanvas;

    /// <summary>
    /// 正在编辑的画布对象。
    /// </summary>
    public static ICanvasLayer ActiveCanvas => Instance?.activeCanvas;

    /// <summary>
    /// 内部持有的画布对象。
    /// </summary>
    private ICanvasLayer activeCanvas;

    /// <summary>
    /// Resolved from the current VisionEditor on each access; it is null when no editor exists,
    /// which also makes ActiveCanvas and targetCanvas null.
    /// </summary>
    internal static CanvasLayerEditor Instance => VisionEditor.Editor?.Get<CanvasLayerEditor>();
    /// <summary>
    /// Timeline row whose source is the active canvas; Active focuses it and Deactive unfocuses it.
    /// </summary>
    private Timeline_Canvaslayer matchedTimeline;
    /// <summary>
    /// One decision instance used as the block on both the stage selector and the view tools, so
    /// the Enable methods can compare against it to tell whether the block is still this editor's.
    /// </summary>
    private EditorDecision lastBlockReason;

    public override void Run()
    {
        // Disables the finished button again on every Run while playback is on.
        if (Player.isPlaying)
        {
            EditorFinishedButton.Disable();
        }
    }
    public CanvasLayerEditor()
    {
        // The selector gets this same selection object, so selections it makes raise
        // Selection_SelectionChanged here.
        selection = new CanvasLayerSelection();
        selection.SelectionChanged += Selection_SelectionChanged;
        selector = new CanvasLayerSelector(selection);
        EditorName = "画布编辑器";
        // The block reason lists this editor's name.
        lastBlockReason = new EditorDecision() { value = true,reasions=new List<string> {EditorName } };
    }

    public override void Dispose()
    {
        Deactive();
    }
    /// <summary>
    /// Writes the selection directly and logs an error on every call; the static drag handlers use
    /// it to select the dragged graphic.
    /// </summary>
    public void Select(params VisionGraphicBehaviour[] behaviours)
    {
        Debug.LogError("请勿使用此方式执行内容选择");
        selection.objects = behaviours;
    }

    /// <summary>
    /// Order matters here: activeCanvas is set first because CameraClampToView and
    /// DisableCanvasOutline read it, and the frame is loaded before the highlight because the
    /// highlight is parented under the frame's parent.
    /// </summary>
    public void Active(ICanvasLayer canvas)
    {
        activeCanvas = canvas;
        VisionEditor.Editor.SetEditor(selector);
        /// 事实上这点动作需要在 CanvasEditorSelector 中实现，但是改动过大，因此目前放置在这里。
        selector.isActived = true;
        DisableVaeditorSelecter();
        DisableViewController();
        CameraClampToView();

        if (editorRectangle == null)
        {
            LoadRectangle();
        }
        LoadHighlightGUI();
        activeCanvas.Component.OnBeginEdit();
        // Masks stay off while editing and are turned back on in Deactive.
        DisableMasks();
        ClearRectangle();
        EditorUI.SetLayoutCanvasEditor(true);
        // Empties the selection and calls the change handler with null, so the property panel
        // shows the canvas itself and the frame hides.
        BeforeEditorActived();

        DisableCanvasOutline();

        TimelineGUIManager.MakeVisible(false);
        // Finds the timeline whose source is this canvas; entries of other types, and destroyed
        // ones, are skipped.
        TimeLineGUISample mathced = TimelineGUIManager.FindTimeline((a) =>
        {
            if (a is Timeline_Canvaslayer tim)
            {
                if (tim)
                {
                    return tim.IsSourceRefence(canvas);
                }
            }
            return false;
        });

        matchedTimeline = mathced as Timeline_Canvaslayer;
        matchedTimeline.SetFocusEdit(true);
        // 去除相机轨道的可见
        Timeline_Camera.SetVisible(false);

        this.SetActive();
    }

    private void LoadHighlightGUI()
    {
        // Creates a new highlight object from the named prefab, which OnInstantiateInit hides
        // until a target is set.
        var prefab = Global.Data.GetNamedAssets<GameObject>("_CanvasLayer_HightLight_GUI");
        var guiObj = UnityEngine.Object.Instantiate(prefab, editorRectangle.transform.parent);
        highlightgui = guiObj.AddComponent<CanvasLayerHighlightRectangle>();
        highlightgui.OnInstantiateInit();
    }

    /// <summary>
    /// Forwards the hover target; null hides the highlight.
    /// </summary>
    internal void SetHightlight(VisionGraphicBehaviour com)
    {
        highlightgui.SetTarget(com);
    }

    /// <summary>
    /// Deletion is soft and undoable: items are hidden and marked destroyed, and the purge callback
    /// only destroys objects that are still marked.
    /// </summary>
    public override bool Delete()
    {
        // A null or empty selection returns false and records nothing.
        var objs = selection.objects;
        if (objs == null) return false;

        int len = objs.Length;
        if (len == 0) return false;

        var undo = Vision.MovieDirector.Editor.RuntimeUndo;
        // All per-item records and the selection record are created between BeginRecord and
        // EndRecord.
        undo.BeginRecord();

        for (int i = 0; i < len; i++)
        {
            var target = objs[i] as VisionGraphicBehaviour;

            // Redo hides the object and marks it destroyed, and revoke reverses both, so undo
            // brings back the same object rather than a copy.
            UndoRedoCallback callback = new UndoRedoCallback(delegate (Record record)
            {
                target.gameObject.SetActive(false);
                target.SetMarkAsDestroyed(true);
                return true;
            });

            UndoRedoCallback revokeCallback = new UndoRedoCallback(delegate (Record record)
            {
                target.gameObject.SetActive(true);
                target.SetMarkAsDestroyed(false);
                return true;
            });

            PurgeCallback ondestroyCallback = new PurgeCallback(delegate (Record record)
            {
                // The Unity null check skips objects that were already destroyed elsewhere.
                if (target && target.MarkAsDestroyed)
                {
                    GameObject.Destroy(target.gameObject);
                }
            });

            EraseReferenceCallback erase = new EraseReferenceCallback(delegate (Record record, object oldobj, object newobj)
            {
                // Only logs and reports success; no reference is rewritten.
                Debug.LogError($"eraseReferenceCallback was called.");
                return true;
            });

            var itemRecord = undo.CreateRecord(target, null, null, callback, revokeCallback, ondestroyCallback, erase);

            // Performs the deletion by calling the redo callback at once, so the first run and a
            // later redo take the same path.
            callback(itemRecord);
        }

        // unselected sets an empty array rather than null, and reselected restores the array
        // captured before deletion.
        UndoRedoCallback unselected = new UndoRedoCallback(delegate (Record rec)
         {
             selection.objects = new UnityEngine.Object[0];
             return true;
         });

        UndoRedoCallback reselected = new UndoRedoCallback(delegate (Record rec)
        {
            selection.objects = objs;
            return true;

        });

        var selrec = undo.CreateRecord(unselected, reselected, null, null);
        // Runs unselected now, so the deleted objects leave the selection.
        unselected.Invoke(selrec);


        undo.EndRecord();

        return true;
    }

    public override bool Copy()
    {
        return base.Copy();
    }

    public override bool Paste()
    {
        return base.Paste();
    }

    public void Deactive(ICanvasLayer canvas = null)
    {
        // Mirrors Active, restoring the outline, stage selector, view tools, masks, layout and
        // timelines.
        SetDeactive();

        // Runs before activeCanvas is cleared, because EnableCanvasOutline reads it and returns
        // early on null.
        EnableCanvasOutline();

        // Captured so the delayed reselect can still reach the canvas after activeCanvas becomes
        // null.
        var targetrefer = activeCanvas;
        activeCanvas = null;
        VisionEditor.Editor?.RemoveEditor(selector);
        /// 事实上这点动作需要在 CanvasEditorSelector 中实现，但是改动过大，因此目前放置在这里。
        EnableVaeditorSelecter();
        EnableViewController();

        EnableMasks();
        ClearRectangle();
        EditorUI.SetLayoutCanvasEditor(false);
        // After 0.1 seconds the canvas object is selected again in the stage editor, if one was
        // active.
        CoroutineHelper.DoInLater(() =>
        {
            Debug.Log("Reselect canvas agin.");
            if (targetrefer)
            {
                VAEditor.Select(targetrefer.gameObject);
            }
        }, 0.1f);
        Timeline_Camera.SetVisible(true);
        // Dispose calls Deactive even when Active never ran, and in that case this field is still
        // null.
        matchedTimeline?.SetFocusEdit(false);
        TimelineGUIManager.MakeVisible(true);
    }
    protected override void onSetActived()
    {
        // Shows an exit button whose callback leaves this editor.
        EditorViewManager.EnableExitStyleButton("退出画布编辑器", closeCanvasEditorCallback, "view-exit-canvaslayout");
    }

    /// <summary>
    /// Leaves canvas editing at once, then after half a second switches the view state to the stage
    /// editor and refreshes the buttons.
    /// </summary>
    private void closeCanvasEditorCallback()
    {
        Deactive(null);

        CoroutineHelper.DoInLater(()=> {
            EditorViewManager.SetActiveNewState(EditorViewState.StageEditor);
            EditorViewManager.SetButtonStateDirty();

            TalbevikDebug.LogEditor($"Quit", TalbevikDebugLogType.Normal_5);
        }, 0.5f);
    }

    private void EnableCanvasOutline()
    {
        var com = activeCanvas?.Component;
        if (com == null) return;
        com.SetOutlineVisible(true);
    }

    private void DisableCanvasOutline()
    {
        activeCanvas.Component.SetOutlineVisible(false);
    }

    private void BeforeEditorActived()
    {
        selection.objects = null;
        selector.ClearSelection();
        Selection_SelectionChanged(null);

    }

    /// <summary>
    /// Instantiates the frame prefab under the canvas scaler's target with an identity local
    /// transform and keeps its CanvasLayerRectangle. Destroying the CanvasLayerSelectorRectangleGui
    /// component then removes only that component, leaving the GameObject.
    /// </summary>
    private void LoadRectangle()
    {
        var prefab = Global.Data.Get<CanvasLayerSelectorRectangleGui>("ResizeRectangle");
        var rect = GameObject.Instantiate(prefab);
        rect.name = "选中对象线框";
        var trans = VisionCanvasScaler.targetTransform;
        rect.transform.SetParent(trans);
        rect.transform.localScale = Vector3.one;
        rect.transform.localPosition = Vector3.zero;
        rect.transform.localEulerAngles = Vector3.zero;

        editorRectangle = rect.GetComponent<CanvasLayerRectangle>();
        GameObject.Destroy(rect);
    }

    /// <summary>
    /// Snapshots the frame's start position, size, anchor point and angle, and builds one operation
    /// per selected object. RectEditing measures every change against these values, not against the
    /// previous frame.
    /// </summary>
    public void RectEditBegin()
    {
        var recter = editorRectangle.Rect;
        positionBegin = recter.localPosition;
        sizeBegin = recter.rect.size;
        anchorPos = VisionHelper.GetPosition55(recter);
        rotateBegin = recter.localRotation;
        anglezBegin = recter.localEulerAngles.z;
        beginRecordObject();
    }

    Vector3 positionBegin;
    Vector2 sizeBegin;
    Vector2 anchorPos;
    Quaternion rotateBegin;
    float anglezBegin;

    /// <summary>
    /// One operation per selected object, built at drag start; while it is null,
    /// applyChangesToObject does nothing.
    /// </summary>
    CanvasItemOperation[] operates;

    public void RectEditing()
    {

        // Clamps each axis of the frame to the minimum editor width and writes the clamped size
        // back, so the frame and the objects both stop shrinking at that size.
        var minsize = Vision.MovieDirector.Editor.Setting.MinimalValueOfEditorWidth;
        var trans = editorRectangle.Rect;
        Vector2 curSize = trans.rect.size;
        if (curSize.x < minsize) curSize.x = minsize;
        if (curSize.y < minsize) curSize.y = minsize;
        trans.sizeDelta = curSize;
        Vector2 sizeChange = curSize - sizeBegin;
        float angleChange = trans.localEulerAngles.z - anglezBegin;
        // The anchor point is read with VisionHelper.GetPosition55, both at the start and now.
        Vector2 posChange = VisionHelper.GetPosition55(trans) - anchorPos;
        applyChangesToObject(posChange, sizeChange,angleChange);
    }

    public void RectEditEnd()
    {
        endEditObject();
    }

    private void endEditObject()
    {
        Debug.Log($"<color=red>Make an record.</color>");
    }

    private void applyChangesToObject(Vector2 posChange, Vector2 sizeChange, float angleChange)
    {
        if (operates == null)
            return;

        // Frame changes are in edit-area units, and dividing by the down scale turns them into
        // canvas units. For example, a 1080-high canvas shown in a 540-high area gives 0.5, so a
        // 10-unit frame move becomes 20. The angle is not scaled.
        var downScale = editorRectangle.ComputeDownScale();
        posChange /= downScale;
        sizeChange /= downScale;

        int len = operates.Length;
        for (int i = 0; i < len; i++)
        {
            operates[i].ApplyPositionChange(posChange);
            operates[i].ApplySizeChange(sizeChange);
            operates[i].ApplyAngleZChange(angleChange);
        }
    }

    private void beginRecordObject()
    {
        var sels = selection.objects;
        if (sels == null) return;
        operates = new CanvasItemOperation[sels.Length];
        for (int i = 0; i < operates.Length; i++)
        {
            // Each selected entry is cast to VisionGraphicBehaviour for its operation.
            operates[i] = new CanvasItemOperation(sels[i] as VisionGraphicBehaviour);
        }
    }

    private void ClearRectangle()
    {
        selector.ClearSelection();
        editorRectangle?.ClearRectangle();
    }

    /// <summary>
    /// Places the camera so the canvas height exactly fills the vertical field of view, with
    /// distance = (height/2)/tan(fov/2). For example, height 10 and fov 60 give tan 30° ≈ 0.577 and
    /// a distance of about 8.66. The camera sits that far back along the canvas's negative forward
    /// and takes the canvas rotation, so it looks along forward at the canvas.
    /// </summary>
    private void CameraClampToView()
    {
        var camTrans = ViewController.TargetTransform;
        float verticalLength = activeCanvas.Size.y;

        float tangle = Mathf.Tan(Camera.main.fieldOfView * Mathf.Deg2Rad / 2);
        float view_distance = verticalLength / 2f / tangle;

        camTrans.position = ((-activeCanvas.transform.forward).normalized * view_distance * 1f) + activeCanvas.transform.position;

        camTrans.rotation = activeCanvas.transform.rotation;
    }

    /// <summary>
    /// Linear equality search over the current selection; a null behaviour or a null selection
    /// gives false.
    /// </summary>
    public bool isBehaviourSelected(VisionGraphicBehaviour behaviour)
    {
        if (behaviour == null) return false;
        if (selection.objects != null)
        {
            var comps = selection.objects;
            int len = comps.Length;
            for (int i = 0; i < len; i++)
            {
                if (behaviour == comps[i])
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void Selection_SelectionChanged(UnityEngine.Object[] unselected_behaviours)
    {
        if (selection.objects != null)
        {
            var comps = selection.objects;

            // Entries that are not VisionGraphicBehaviour become null in this array.
            var behaviours = new VisionGraphicBehaviour[comps.Length];
            for (int i = 0; i < comps.Length; i++)
            {
                behaviours[i] = comps[i] as VisionGraphicBehaviour;
            }

            editorRectangle?.UpdateOptions(behaviours);

            int len = behaviours.Length;

            // No selected objects shows the canvas properties, one calls OnSelect on that object,
            // and two or more go to ShowMultipleObjectsProperties.
            if (len == 0)
            {
                ShowActiveCanvasProperties();
                return;
            }

            if (len == 1)
            {
                var com = behaviours[0];
                com.OnSelect();
                TalbevikDebug.LogEditor($"{com.name} was selected", Color.magenta, TalbevikDebugLogType.Normal_5);
                return;
            }

            ShowMultipleObjectsProperties(behaviours);

        }
        else
        {
            // A null selection also hides the frame.
            ShowActiveCanvasProperties();
            editorRectangle.UpdateOptions(null);
        }
    }

    private void ShowMultipleObjectsProperties(VisionGraphicBehaviour[] components)
    {
    }

    /// <summary>
    /// Any exception from the property panel is caught and logged, so it does not propagate out of
    /// the selection change.
    /// </summary>
    private void ShowActiveCanvasProperties()
    {
        try
        {
            VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn(activeCanvas);
        }
        catch
        {
            TalbevikDebug.LogEditor("fallback show canvas properties failure", "red", TalbevikDebugLogType.Normal_5);
        }
    }

    private void EnableMasks()
    {
        VisionMaskGraphic3D.Singleton.gameObject.SetActive(true);
    }


    private void DisableMasks()
    {
        VisionMaskGraphic3D.Singleton.gameObject.SetActive(false);
    }

    private void DisableVaeditorSelecter()
    {
        // Blocks click selection in the stage editor with this editor's decision.
        VAEditor.blockHitSelect = lastBlockReason;
    }
    private void EnableVaeditorSelecter()
    {
        // Clears the block only if it is still this editor's decision, so a block set later by
        // another owner stays.
        if(lastBlockReason == VAEditor.blockHitSelect)
        {
            VAEditor.blockHitSelect = null;
        }
    }

    private void DisableViewController()
    {
        ViewController.blockViewTools = lastBlockReason;
    }

    private void EnableViewController()
    {
        if(lastBlockReason == ViewController.blockViewTools)
        {
            ViewController.blockViewTools = null;
        }
    }

    /// <summary>
    /// These static drag handlers use Instance without a null check, so an editor must exist, and
    /// they act only on the left button.
    /// </summary>
    public static void OnDrag(VisionGraphicBehaviour com, PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // Each drag event reselects the graphic and refreshes the frame, then forces the move
            // handle so the frame moves rather than resizing or rotating.
            Instance.Select(com);
            Instance.Selection_SelectionChanged(null);
            Instance.editorRectangle.SetHandle(EdgeHandleType.none);
            Instance.editorRectangle.OnDrag(eventData);
        }
    }

    public static void OnEndDrag(VisionGraphicBehaviour com, PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            Instance.editorRectangle.OnEndDrag(eventData);
        }
    }

    public static void OnBeginDrag(VisionGraphicBehaviour com, PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            Instance.Select(com);
            Instance.editorRectangle.OnBeginDrag(eventData);
        }
    }

    /// <summary>
    /// Registry for Find; Register ignores duplicates and unRegister ignores layers that are
    /// absent.
    /// </summary>
    private static List<ICanvasLayer> canvases = new List<ICanvasLayer>();

    public static Transform targetCanvas
    {
        get
        {
            // Null when there is no editor or no active canvas.
            return Instance?.activeCanvas?.TargetContainer;
        }
    }

    public static void Clear()
    {
        // Replaces the list rather than emptying it.
        canvases = new List<ICanvasLayer>();
    }
    public static void unRegister(ICanvasLayer layer)
    {
        if (canvases.Contains(layer))
        {
            canvases.Remove(layer);
        }
    }
    public static void Register(ICanvasLayer layer)
    {
        if (!canvases.Contains(layer))
        {
            canvases.Add(layer);
        }
    }


    public static ICanvasLayer Find(string guid)
    {
        ICanvasLayer result;
        if (canvases != null && canvases.Count > 0)
        {
            try
            {
                // Takes the first canvas that is active in the hierarchy and has a matching guid;
                // List.Find gives null when none matches.
                result = canvases.Find(obj => obj.gameObject.activeInHierarchy && string.Equals(obj.guid, guid));
            }
            catch (System.InvalidOperationException)
            {
                Debug.LogWarning($"find not canvas with {guid}");
                result = null;
            }
        }
        else
        {
            // An empty or null registry logs an error and returns null.
            Debug.LogError("no canvases..");
            return null;
        }
        return result;
    }
    /// <summary>
    /// Both helpers return callbacks that ignore their arguments and only report success.
    /// </summary>
    class CanvasUtil
    {
        internal static UndoRedoCallback Delete(VisionGraphicBehaviour target)
        {
            return (Record rec) => { return true; };
        }

        internal static EraseReferenceCallback DeleteOnErase(VisionGraphicBehaviour target)
        {
            return (Record rec, object old, object n) => { return true; };
        }
    }
}
