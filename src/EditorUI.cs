/*
 * Controls the scene editor's four edge panels and layout state through a static singleton used by
 * the static methods. Awake registers the property drawer prefabs. Start publishes the panel sizes
 * to Global.Param and waits for SceneMainRectToCamera; after that, each resolution change
 * re-anchors the panels to the camera padding. Layout requests map to EditorViewManager states,
 * and custom layout snapshots wait in a coroutine until the instance and its animator exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TalbevikCor.Unity;

/// <summary>
/// 单例 , 场景编辑器UI总控制文件
/// </summary>
public class EditorUI : MonoBehaviour {

    private static EditorUI singleton = null;

    [SerializeField]
    private EditorUIAnimation m_UIAnimator = null;
    /// <summary>
    /// Falls back to an EditorUIAnimation on the same object when none is assigned; the lookup
    /// repeats on every access while none is found.
    /// </summary>
    private EditorUIAnimation UIAnimator {
        get {
            if ( !m_UIAnimator ) m_UIAnimator = GetComponent<EditorUIAnimation> ();
            return m_UIAnimator;
        }
    }
    public SceneMainRectToCamera MainCamComponent { get; private set; } = null;

    #region Inspector
    
    [SerializeField]
    private RectTransform left_panel = null;

    [SerializeField]
    private RectTransform right_panel = null;

    [SerializeField]
    private RectTransform top_panel = null;

    [SerializeField]
    private RectTransform bottom_panel = null;

    [ Header ( "NewVersion" ) ]
    [SerializeField]
    private DynamicPropertiesDrawer mainPropertiesPanel = null;
    #endregion

    #region UpdateCameraSetting

    internal RectTransform Left => left_panel;
    internal RectTransform Top => top_panel;
    internal RectTransform Right => right_panel;
    internal RectTransform Bottom => bottom_panel;

    #endregion

    private void Awake () {
        // Copies each profile entry's Type and Drawer, in order, into a Pair array and registers
        // it with the properties panel; this runs in Awake, before this object's Start.
        var prefabProfile = Global.Data.GetNamedAssets<GaldaNixPrefabProfile> ( "EditorMainPropertiesProfile" );
        var pairs = new DynamicPropertiesDrawer.Pair[prefabProfile.prefabs.Count];
        var len = pairs.Length;
        for (int i = 0 ; i < len ; i++ ) {
            pairs [ i ] = new DynamicPropertiesDrawer.Pair ( ) {
                Type = prefabProfile.prefabs [ i ].Type,
                Drawer = prefabProfile.prefabs [ i ].Drawer
            };
        }
        mainPropertiesPanel.AddPropertiesPrefab ( pairs );
    }
    private void Start () {
        // The singleton is set only here and cleared in OnDestroy, so GetInstance and
        // GetMainPropertiesPanel return null before Start and after destruction.
        singleton = this;

        // Each getter reads the panel's current rect size whenever it is called, not a value
        // captured at registration.
        Global.Param.TryUpdateParamGetter ( "left_panel_width" , ( ) => left_panel.rect.size.x );
        Global.Param.TryUpdateParamGetter ( "right_panel_width" , ( ) => right_panel.rect.size.x );
        Global.Param.TryUpdateParamGetter ( "top_panel_height" , ( ) => top_panel.rect.size.y );
        Global.Param.TryUpdateParamGetter ( "bottom_panel_height" , ( ) => bottom_panel.rect.size.y );

        // to Start
        CoroutineHelper.PushCoroutine ( WaitMainCameraController () );
    }

    private void OnDestroy () {
        singleton = null;
    }

    /// <summary>
    /// True switches to the camera editor view and false to the stage editor; dynamic listening on
    /// the viewport is enabled either way. The singleton must already be set by Start.
    /// </summary>
    internal static void SetLayoutFold ( bool value ) {
        if ( value ) {
            singleton.EnableCameraEditorGUI ();
        } else {
            singleton.Enable3DEditorGUI ();
        }
        SceneViewPortController.singleton.EnableDynamicListen ();
    }

    internal static DynamicPropertiesDrawer GetMainPropertiesPanel () {
        return singleton?.mainPropertiesPanel;
    }

    /// <summary>
    /// Shared by SetLayoutCustom and its coroutine: the latest requested snapshot, and the pending
    /// job, which is cleared once it applies.
    /// </summary>
    static EditorUIAnimationSnap stateFinal = default;
    static System.Collections.IEnumerator setStateJob = null;

    /// <summary>
    /// Ajust view port layout , this shoulde be called in afterstart
    /// </summary>
    /// <param name="state"></param>
    internal static void SetLayoutCustom ( EditorUIAnimationSnap state ) {
        // Storing the state first and killing the old job means only the latest request is
        // applied; for example, two calls made before the instance exists apply only the second.
        stateFinal = state;
        if ( setStateJob != null ) {
            CoroutineHelper.Kill ( setStateJob );
        }
        setStateJob = CoroutineHelper.PushCoroutine ( waitInstanceThenSetState () );
    }

    private static System.Collections.IEnumerator waitInstanceThenSetState () {
        // Polls at each end of frame until an instance with an EditorUIAnimation exists, so
        // requests made before Start still apply.
        while ( !singleton?.UIAnimator ) {
            yield return new WaitForEndOfFrame ();
        }
        singleton.UIAnimator.SetCustomLayout ( stateFinal );
        setStateJob = null;
        yield break;
    }

    internal static void SetLayoutCanvasEditor ( bool value ) {
        EditorViewManager.SetActiveNewState ( value ?  EditorViewState.CanvasEditor : EditorViewState.StageEditor );
    }

    /// <summary>
    /// 获取界面单例
    /// </summary>
    /// <returns></returns>
    internal static EditorUI GetInstance () {
        return singleton;
    }

    private void EnableCameraEditorGUI () {
        EditorViewManager.SetActiveNewState ( EditorViewState.CameraEditor );
    }

    private void Enable3DEditorGUI () {
        EditorViewManager.SetActiveNewState ( EditorViewState.StageEditor );
    }

    /// <summary>
    /// Wait for main camma component has been instance , and resolution value is avaliable
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitMainCameraController () {
        // Polls at each end of frame until the camera singleton exists; the panels are laid out
        // only when its resolution event fires, not at subscription.
        while ( !SceneMainRectToCamera.Singleton ) {
            yield return new WaitForEndOfFrame ();
        }

        MainCamComponent = SceneMainRectToCamera.Singleton;
        MainCamComponent.OnResolutionChanged.AddListener ( ResolutionChanged );
    }

    /// <summary>
    /// Padding of 渲染目标 to Padding of Camera
    /// </summary>
    private void UpdatePaddingValue () {
        var pad = MainCamComponent.Padding;

        // The anchors pin each panel to its edge: top and bottom span the full width, left and
        // right the full height.
        top_panel.anchorMax = new Vector2 ( 1 , 1 );
        top_panel.anchorMin = new Vector2 ( 0 , 1 );
        left_panel.anchorMax = new Vector2 ( 0 , 1 );
        left_panel.anchorMin = new Vector2 ( 0 , 0 );
        right_panel.anchorMax = new Vector2 ( 1 , 1 );
        right_panel.anchorMin = new Vector2 ( 1 , 0 );
        bottom_panel.anchorMax = new Vector2 ( 1 , 0 );
        bottom_panel.anchorMin = new Vector2 ( 0 , 0 );

        int up = pad.top;
        int left = pad.left;
        int down = pad.bottom;
        int right = pad.right;

        // The offsets size the panels from the padding. For example, top 50, left 200, bottom 30
        // and right 100 give a 50-high top strip, a 30-high bottom strip, and side panels 200 and
        // 100 wide running between them.
        top_panel.offsetMax = Vector2.zero;
        top_panel.offsetMin = Vector2.down * up;
        left_panel.offsetMax = new Vector2 ( left , -up );
        left_panel.offsetMin = new Vector2 ( 0 , down );
        right_panel.offsetMax = new Vector2 ( 0 , -up );
        right_panel.offsetMin = new Vector2 ( -right , down );
        bottom_panel.offsetMax = new Vector2 ( 0 , down );
        bottom_panel.offsetMin = Vector2.zero;
    }

    /// <summary>
    /// The new width and height are ignored; the padding is reread from the camera component.
    /// </summary>
    private void ResolutionChanged ( int arg0 , int arg1 ) {
        UpdatePaddingValue ();
    }
}
