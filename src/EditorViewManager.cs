/*
 * Runs the editor's view switching. At Start it creates one navigation toggle for each public,
 * navigable view in the "RuntimeEditorView" profile, registers the four view-change handlers, and
 * after one second selects the stage view. Static setters only record the new state and raise
 * dirty flags. Update acts on those flags, and only while the editor is running or paused. It also
 * keeps a list of exit-style buttons, hiding the view toggles while any exist and sweeping buttons
 * that have hidden themselves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class EditorViewManager : RectMonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. The static wrappers that use ?. do nothing without
    /// it.
    /// </summary>
    static EditorViewManager instance;

    public static EditorViewState ViewState { get; private set; }

    private DataStruct ds;

    [SerializeField]
    private EditorViewEntryToggle entry;

    [SerializeField]
    private EditorViewExitButton exit;
    private EditorViewProfile profile;
    private bool isLayoutStateDirty;
    private bool isViewStateChanged;
    private EditorUIResizeLow resizeLow;

    /// <summary>
    /// Exit-style buttons currently shown, each identified by its label text.
    /// </summary>
    List<EditorViewExitButton> frontEvents = new List<EditorViewExitButton>();

    bool isViewSelectionShown = true;
    protected override void Awake()
    {
        instance = this;
        // Clears the shared callback list before Start registers the handlers again, so a
        // recreated manager does not double them.
        EditorViewEvents.Init();
    }

    protected override void OnDestroy()
    {
        instance = null;
    }

    protected override void Start()
    {
        entry.gameObject.SetActive(false);
        exit.gameObject.SetActive(false);
        ds = new DataStruct();
        ds.prefab = entry;
        profile = Global.Data.GetNamedAssets<EditorViewProfile>("RuntimeEditorView");
        // Going in reverse works with each entry moving itself to first sibling. For views [A, B,
        // C], C is placed first, then B, then A, leaving the order A, B, C.
        for (int i = profile.Views.Length - 1; i >= 0; i--)
        {
            var v = profile.Views[i];
            if (v.Public && v.ShowInNavigationBar)
            {
                var clip = ds.GetT();
                ds.alreadyDisplay.Add(clip);
                clip.Prepare();
                clip.SetItem(v);
            }
        }
        EditorViewEvents.Events.Add(new EditorViewEvent(EditorViewState.SceneEditor, EditorUIStatic._EVENT_Prefer3DEditor));
        EditorViewEvents.Events.Add(new EditorViewEvent(EditorViewState.StageEditor, EditorUIStatic._EVENT_PreferStageEditor));

        EditorViewEvents.Events.Add(new EditorViewEvent(EditorViewState.CameraEditor, EditorUIStatic._EVENT_PreferCameraEditor));
        EditorViewEvents.Events.Add(new EditorViewEvent(EditorViewState.CanvasEditor, EditorUIStatic._EVENT_PreferCanvasEditor));

        // Both dirty flags start raised, so the first running Update picks a managed view and
        // publishes the state.
        isViewSelectionShown = true;
        isLayoutStateDirty = true;
        isViewStateChanged = true;

        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(enableDefaultUI());
    }

    IEnumerator enableDefaultUI()
    {
        yield return new WaitForSeconds( 1f );
        // Passing true runs the stage view's handler and activation event even when the toggle is
        // already on.
        var prefer = ds.alreadyDisplay.Find(s => (s as EditorViewEntryToggle).Profile.ViewType == EditorViewState.StageEditor) as EditorViewEntryToggle;
        if (prefer)
        {
            prefer.SetActive( true );
        }
    }

    /// <summary>
    /// Needs a live instance. The new state is published in the next running Update.
    /// </summary>
    internal static void SetActiveState(EditorViewState viewType)
    {
        ViewState = viewType;
        instance.isViewStateChanged = true;
    }

    internal static void SetActiveLayout(EditorUIAnimationSnap snap)
    {
        if (snap != null)
        {
            EditorUI.SetLayoutCustom(snap);
        }
    }

    /// <summary>
    /// 尝试剔除掉被标记过的无效按钮
    /// </summary>
    private void TryClearFrontEvents()
    {
        // Buttons hidden by their own click are gathered, removed from the list and destroyed. Any
        // removal raises both flags so the view is chosen and published again.
        var removed = frontEvents.FindAll(i => !i.gameObject.activeInHierarchy);
        if (frontEvents.RemoveAll(removed.Contains)>0)
        {
            isLayoutStateDirty = true;
            isViewStateChanged = true;
        }
       
        foreach( var i in removed)
        {
            Destroy(i.gameObject);
        }
    }



    void Update()
    { 
        if (VAEditor.EditorStatus != EditorState.running && VAEditor.EditorStatus != EditorState.paused)
        {
            return;
        }

        // The view toggles are hidden while any exit button is present and are shown again once
        // the list is empty.
        if (frontEvents.Count > 0)
        {
            TryClearFrontEvents();
            if (isViewSelectionShown)
            {
                SetViewSelections(false);
            }
        }
        else
        {
            if (!isViewSelectionShown)
            {
                SetViewSelections(true);
            }
        } 

        // The layout step runs first. A toggle it activates can call SetActiveState, and that
        // change is published in the same frame by the next check.
        if (isLayoutStateDirty)
        {
            ResetManagedEditorViewState();
        }
        
        if (isViewStateChanged)
        {
            ResetStatesBecauseViewStateChanged();
        }
    }

    private void ResetStatesBecauseViewStateChanged()
    {
        isViewStateChanged = false;
        // The handle is found once and cached. It is synced to the current padding, then shown
        // only in the stage view.
        if (!resizeLow)
        {
            resizeLow = FindObjectOfType<EditorUIResizeLow>();
        }
        resizeLow.SetDirty();
        resizeLow.gameObject.SetActive(ViewState == EditorViewState.StageEditor);

        // Handlers fire only when the state differs from the last published one, so choosing the
        // same view again does not re-run them.
        if (EditorViewEvents.updatedStageState != ViewState)
        {
            EditorViewEvents.updatedStageState = ViewState;
            EditorViewEvents.onEditorViewStateChange();
        }
    }

    private void ResetManagedEditorViewState()
    {
        isLayoutStateDirty = false;
        // The camera view is chosen while a 2D editor object is active, otherwise the scene view.
        if (VAEditor2D.activeObject)
        {
            setActiveNewState(EditorViewState.CameraEditor);
        }
        else
        {
            setActiveNewState(EditorViewState.SceneEditor);
        }
    }

    private void setActiveNewState(EditorViewState view)
    {
        // Prefers the navigation toggle for the view. SetActive runs the toggle's handler only if
        // isOn actually changes.
        var t = ds.alreadyDisplay.Find(s => (s as EditorViewEntryToggle).Profile.ViewType == view);
        if (t)
        {
            (t as EditorViewEntryToggle).SetActive();
        }
        else
        {
            if (!profile)
            {
                profile = Global.Data.GetNamedAssets<EditorViewProfile>("RuntimeEditorView");
            } 
            // Without a toggle, only the snapshot of the first public view of that type is
            // applied. ViewState is left unchanged.
            var ep = profile.Views.Where(v=>v.ViewType == view).FirstOrDefault();            
            if(ep !=null && ep.Public)
            {
                //再尝试走快速路径  
                SetActiveLayout(ep.snap); 
            }
            else
            {
                TalbevikDebug.LogError(string.Format("Find Not Scene Preset:{0}",view));
            }
        }
    }

    internal static void SetActiveNewState(EditorViewState cameraEditor)
    {
        instance?.setActiveNewState(cameraEditor);
    }

    private void SetViewSelections(bool visible)
    {
        foreach (var d in ds.alreadyDisplay)
        {
            d.gameObject.SetActive(visible);
        }
        isViewSelectionShown = visible;
    }

    /// <summary>
    /// The label is the key. A second request with the same label is logged and ignored, so its
    /// click callback is dropped.
    /// </summary>
    private void enableExitStyleButton(string button, Action clickCallback, string icon = "")
    {
        var find = frontEvents.Find(b => b.CheckLabel(button));
        if (find != null)
        {
            TalbevikDebug.LogEditor($"{find} already exist,return",TalbevikDebugLogType.Normal_5);
            return;
        }
            // The template was hidden in Start, so each copy is activated. Label and icon are set
            // before DoLast because the width depends on both.
            var clickbutton = Instantiate<EditorViewExitButton>(exit,transform);
            clickbutton.gameObject.SetActive(true);
            clickbutton.SetLabel(button);
            clickbutton.SetDetails(clickCallback, icon);
            clickbutton.DoLast();
            frontEvents.Add(clickbutton); 
    }

    private void disableExitStyleButton(string btnName,bool callback)
    {
       // The button is taken out of the list before any callback runs. Passing true runs its click
       // callback, which also hides it, and it is destroyed either way. An unknown label does
       // nothing.
       var find= frontEvents.Find(b => b.CheckLabel(btnName));
        if (find != null)
        {
            frontEvents.Remove(find);
            if (callback)
            {
                find.callClickEvent();
            }
            Destroy(find.gameObject);
        }
    }

    internal static void ClearExitStyleButton(string btn, bool callback)
    {
        instance?.disableExitStyleButton(btn, callback);
    }

    internal static void EnableExitStyleButton(string button, Action clickCallback , string icon = "")
    {
        instance?.enableExitStyleButton(button, clickCallback, icon);
    }

    /// <summary>
    /// Only raises the flag. The view is re-chosen in the next running Update.
    /// </summary>
    internal static void SetButtonStateDirty()
    {
        if(instance)
            instance.isLayoutStateDirty = true;
    }
}
