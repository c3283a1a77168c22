/*
 * Keeps a single scene instance that owns an EditorView_Normal tool and exposes it through static
 * members that forward to that tool. When the editor scene finishes loading, the view either
 * copies the first scene camera's pose or is aligned over the scene bounds, with a prompt, a
 * stored default and the saved settings deciding which. Run steps the tool once unless
 * blockViewTools is set. Apart from Run, the static members dereference single directly, so an
 * instance must have run Awake before they are called.
 */
using TalbevikCor;
using UnityEngine;
using Vision.MovieDirector;

public class ViewController : MonoBehaviour
{
    private EditorView_Normal normalViewTool;

    public static bool DragViewTrackBack;

    internal static ViewControlTarget specialTarget { get; set; }

    private static ViewController single;

    internal static EditorDecision blockViewTools;

    private void Awake()
    {
        // A later instance leaves single untouched and creates no tool, so static calls keep
        // reaching the first instance.
        if (single)
        {
            return;
        }

        single = this;
        normalViewTool = new EditorView_Normal(this);
    }

    private void Start()
    {
        // Subscribes this component so the scene-loaded handler runs after each editor scene load.
        Editor3D_LevelArt.lastEditor.AddListenToOnSceneLoaded(this, onEditorSceneLoaded);
    }

    private void onEditorSceneLoaded()
    {
        if (!VAEditor.EditorReady)
        {
            return;
        }

        // A scene camera wins: the view copies the pose of the first entry in cameras, and only a
        // scene without cameras falls through to the alignment prompt or default.
        if (Editor3D_LevelArt.lastEditor?.cameras is { Count: > 0 })
        {
            var camTransform = Editor3D_LevelArt.lastEditor.cameras[0];
            normalViewTool.reasignVcDetail(camTransform.position, camTransform.rotation);
        }
        else
        {
            if (Vision.MovieDirector.Editor.Setting.AskViewAlignWhenSceneLoaded)
            {
                // Inside this branch the ask flag is true, so the toggle's initial value passed
                // here is false and the box starts unchecked.
                MessageBox_YesNoToggle.Show("场景已经加载完成,是否聚焦到场景中心?\n\t(指俯瞰整个场景)\n \n\t取消 (否)\n\t好的 (是)", "下次不再显示(默认此操作)", !Vision.MovieDirector.Editor.Setting.AskViewAlignWhenSceneLoaded, "通知", IgnoreViewCenterCallback);
            }
            else
            {
                if (Vision.MovieDirector.Editor.Setting.AskViewAlignWhenSceneLoadedDefaultVal)
                {
                    RunAlignSceneView();
                }
            }
        }
    }

    private void IgnoreViewCenterCallback(bool alignView, bool ignoreNextTime)
    {
        // Saves the answer as the new default and stops future prompts when the toggle was
        // checked; for example (true, true) aligns now and aligns silently on later loads, while
        // (false, true) never aligns again without asking.
        Vision.MovieDirector.Editor.Setting.AskViewAlignWhenSceneLoadedDefaultVal = alignView;
        Vision.MovieDirector.Editor.Setting.AskViewAlignWhenSceneLoaded = !ignoreNextTime;
        if (Vision.MovieDirector.Editor.Setting.AskViewAlignWhenSceneLoadedDefaultVal)
        {
            RunAlignSceneView();
        }
    }

    private void RunAlignSceneView()
    {
        if (Editor3D_LevelArt.lastEditor.TryCalculateSceneBounds(out var b))
        {
            var wsize = b.size;
            // The view distance is the mean of the bounds extents, clamped to 1..100; for size
            // (30, 6, 90) that is 126 / 3 = 42, while a tiny (0.3, 0.3, 0.3) box gives 0.3 and is
            // raised to 1.
            var viewSize = wsize.x + wsize.y + wsize.z;
            viewSize /= 3;
            viewSize = Mathf.Clamp(viewSize, 1, 100);
            var wcenter = b.center;
            ViewCenter(viewSize, wcenter);
        }
        else
        {
            Debug.LogError("Unable Run align for main camera");
        }
    }

    private void ViewCenter(float distance, Vector3 center)
    {
        // Offsets the view by distance on every axis and looks along -(1,1,1), so it looks back at
        // the centre diagonally from above; with distance 42 and centre at the origin the view
        // sits at (42, 42, 42), about 72.7 units away.
        center += Vector3.one * distance;
        normalViewTool.reasignVcDetail(center, Quaternion.LookRotation(-Vector3.one));
        // The same pose is also handed to Timeline_Camera so both see an identical starting
        // transform.
        Timeline_Camera.checkInitialTransformSnap(center, Quaternion.LookRotation(-Vector3.one));
    }

    private void OnDestroy()
    {
        // Only the registered instance clears single, so destroying a duplicate does not drop the
        // live reference.
        if (single == this)
        {
            single = null;
        }
    }

    public void run()
    {
        // When blockViewTools evaluates true the normal tool is skipped for this call.
        if (blockViewTools)
        {
            return;
        }

        normalViewTool.Run();
    }

    public static IViewControllerInput Input
    {
        get
        {
            // A special target's input takes priority over the main camera's, even when that
            // target's Input field is null.
            if (specialTarget != null)
            {
                return specialTarget.Input;
            }

            return single.normalViewTool.mainCam.Input;
        }
    }

    public static Transform TargetTransform => single.normalViewTool.GetTarget();

    internal static Vector3 CalculateViewCenter(out float distance)
    {
        return single.normalViewTool.CalculateViewCenter(out distance);
    }

    public static bool pointerInRightTarget => single.normalViewTool.pointerInRightTarget;

    public static void Run()
    {
        // The null-conditional call makes Run a no-op before any instance has awoken or after it
        // is destroyed.
        single?.run();
    }

    public static void TakeSnap()
    {
        single.normalViewTool.tookVctmbSnap();
    }

    public static void ReasignVcDetail(Transform target)
    {
        single.normalViewTool.copyNewTransformInfo(target);
    }

    public static void RestoreSnap()
    {
        single.normalViewTool.restoreVctmbSnap();
    }

    internal static void ReasignVcDetail(Timeline_Camera.FlagsDetail source)
    {
        single.normalViewTool.reasignVcDetail(source);
    }

    internal static void UpdateDestinate()
    {
        single.normalViewTool.UpdateDestinate();
    }

    internal static Transform ViewControlBall => single.normalViewTool.vctmb;
}
