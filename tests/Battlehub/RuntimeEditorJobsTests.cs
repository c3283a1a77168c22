/*
 * Exercises runtime-editor helpers on bare game objects: the sun control's colour sliders and
 * select button, the custom handle's mesh batching, and the window limit of the runtime editor
 * window registration. Private fields are wired by reflection, and one frame is run so each
 * component's start-up code sees them before the actions under test.
 */
using System.Linq;
using Battlehub.RTCommon;
using Battlehub.RTEditor;
using Battlehub.RTHandles;
using Evravel.RT;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The project's scripts on the runtime editor's stand-in: the scene's editor object (RuntimeEditor) registers
// itself in IOC when it wakes, as in the scene.
[Collection("RuntimeEditor")]
public class RuntimeEditorJobsTests
{
    private static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    [Fact]
    public void TheSunControlsSlidersRecolourTheSunAndItsOwnMeshes()
    {
        Light sun = Add<Light>("sun");
        sun.color = Color.red;
        MeshRenderer bulb = Add<MeshRenderer>("bulb");
        bulb.transform.SetParent(sun.transform, false);
        bulb.material = new Material((Shader)null) { color = Color.white };
        Editor3D_SunControl control = Add<Editor3D_SunControl>("sun control");
        Slider hue = Add<Slider>("h"), s = Add<Slider>("s"), v = Add<Slider>("v");
        Text ht = Add<Text>("ht"), st = Add<Text>("st"), vt = Add<Text>("vt");
        foreach (var (field, value) in new (string, object)[] { ("sun", sun), ("hue", hue), ("s", s), ("v", v), ("ht", ht), ("st", st), ("vt", vt), ("selectCtrl", Add<Button>("select")) })
        {
            UiKit.Set(control, field, value);
        }
        // After one frame the sliders read the red sun: hue 0, with the value shown as 100.
        EngineLoop.RunFrame();
        Assert.Equal(0f, hue.value, 3);
        Assert.Equal("100", vt.text);

        // Setting a slider's value raises its change event at once, so no frame is needed before
        // the checks.
        hue.value = 1f / 3f;

        // The hue text uses a 0–255 scale, 1/3 * 255 = 85. At full saturation and value the sun
        // turns pure green, and its child bulb's material takes the same colour.
        Assert.Equal("85", ht.text);
        Assert.Equal(0f, sun.color.r, 3);
        Assert.Equal(1f, sun.color.g, 3);
        Assert.Equal(sun.color, bulb.sharedMaterial.color);
    }

    [Fact]
    public void TheSunControlsButtonSelectsTheSunAndFocusesTheSceneViewOnIt()
    {
        RuntimeEditor editor = Add<RuntimeEditor>("runtime editor");
        RuntimeSceneComponent scene = Add<RuntimeSceneComponent>("scene view");
        Light sun = Add<Light>("sun");
        sun.transform.position = new Vector3(0f, 10f, 0f);
        Editor3D_SunControl control = Add<Editor3D_SunControl>("sun control");
        Button select = Add<Button>("select");
        foreach (var (field, value) in new (string, object)[] { ("sun", sun), ("hue", Add<Slider>("h")), ("s", Add<Slider>("s")), ("v", Add<Slider>("v")), ("ht", Add<Text>("ht")), ("st", Add<Text>("st")), ("vt", Add<Text>("vt")), ("selectCtrl", select) })
        {
            UiKit.Set(control, field, value);
        }
        EngineLoop.RunFrame();
        Object[] unselected = null;
        // The handler records the selection that was replaced, which is empty because nothing was
        // selected before.
        editor.Selection.SelectionChanged += was => unselected = was;

        select.onClick.Invoke();

        Assert.Same(sun.gameObject, IOC.Resolve<IRTE>().Selection.activeGameObject);
        Assert.Empty(unselected);
        Vector3 view = scene.transform.position;
        // Walks from the scene camera along its forward axis by its distance to the sun and
        // requires landing on the sun, so the view now faces it.
        Assert.True((view + scene.transform.forward * Vector3.Distance(view, sun.transform.position) - sun.transform.position).magnitude < 1e-4f);
        Object.DestroyImmediate(scene.gameObject);
        Object.DestroyImmediate(editor.gameObject);
        // Once the editor object is destroyed, it can no longer be resolved from IOC.
        Assert.Null(IOC.Resolve<IRTE>());
    }

    [Fact]
    public void TheHandleMeshCacheBatchesEachChildRendererAtItsPlace()
    {
        CustomHandleMeshCache cache = Add<CustomHandleMeshCache>("handle");
        for (int i = 0; i < 2; i++)
        {
            MeshRenderer axis = Add<MeshRenderer>("axis" + i);
            axis.transform.SetParent(cache.transform, false);
            axis.gameObject.AddComponent<MeshFilter>().mesh = new Mesh();
            axis.material = new Material((Shader)null);
        }
        // This renderer has a mesh but no material and yields no batch, which leaves two.
        MeshRenderer bare = Add<MeshRenderer>("no material");
        bare.transform.SetParent(cache.transform, false);
        bare.gameObject.AddComponent<MeshFilter>().mesh = new Mesh();

        // Init runs before the move and Refresh after it, so the batch matrices reflect the
        // position at Refresh. Each child sits at local zero, so its matrix maps the origin to (1,
        // 2, 3).
        UiKit.Call(cache, "Init");
        cache.transform.position = new Vector3(1f, 2f, 3f);
        UiKit.Call(cache, "Refresh");

        Assert.Equal(2, cache.Batches.Count);
        Assert.All(cache.Batches, batch => Assert.Equal(new Vector3(1f, 2f, 3f), batch.Matrices.Single().MultiplyPoint(Vector3.zero)));
    }

    [Fact]
    public void TheProRuntimeEditorWindowIsRegisteredAndOpensNoMoreThanItsLimit()
    {
        WindowManager windows = Add<WindowManager>("window manager");
        RegisterProRuntimeEditorWindow register = Add<RegisterProRuntimeEditorWindow>("register");
        UiKit.Set(register, "m_maxWindows", 1);
        EngineLoop.RunFrame();

        // The limit is set to 1, so the second Open adds nothing and the window manager holds a
        // single child window.
        register.Open();
        register.Open();

        Assert.Equal(new[] { "ProRuntimeEditor" }, Enumerable.Range(0, windows.transform.childCount).Select(i => windows.transform.GetChild(i).name));
        Object.DestroyImmediate(windows.gameObject);
    }
}
