// Stand-in for the Unity player and the objects of the build scenes: names the build scenes, opens the
// home page, creates on each scene load the objects that the editor's code looks up or that the scene alone
// would hold (no layouts, no art beyond blank placeholders), puts the settings asset Data/Data, and runs
// the frame loop until Application.Quit.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Battlehub.RTCommon;
using Battlehub.RTEditor;
using Battlehub.RTHandles;
using TalbevikCor.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vision.Config;
using Object = UnityEngine.Object;

public static class VisionStart
{
    // The scenes in the build, at the indices Editor.App loads (2 the editor, 3 its UI, 4 the debug module,
    // 5 the project loader, 6 the 3D map editor); 0 is the player's empty launch scene, and the home page
    // is opened by its name, "m02-home".
    public static readonly string[] BuildScenes =
    {
        "m00-launch", "m02-home", "editor", "editor-ui", "debug-module", "editor-by-project", "3d-map-editor"
    };

    public static int Main(string[] args)
    {
        SetUp();
        bool quit = false;
        Application.quitting += () => quit = true;
        while (!quit)
        {
            EngineLoop.RunFrame();
            Thread.Sleep(33);
        }
        return 0;
    }

    /// <summary>
    /// Names the build scenes, puts the settings asset and opens the home page; each scene load then
    /// creates that scene's objects. A caller runs the frames itself.
    /// </summary>
    public static void SetUp()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("VISION_BUILD_SCENES")))
        {
            Environment.SetEnvironmentVariable("VISION_BUILD_SCENES", string.Join(";", BuildScenes));
        }
        Resources.Put("Data/Data", CreateSettings());
        Resources.Put("Prefabs/navipointArrow", Prefab("navipointArrow"));
        Resources.Put("Prefabs/naviPathAgent", Prefab("naviPathAgent", typeof(w2sRoleNavPointAgent)));
        Resources.Put("Prefabs/RotateAgentEndPoint", Prefab("RotateAgentEndPoint", typeof(w2sRoleNavPointAgentSelfRotate)));
        Resources.Put("Config/Hotkey", ScriptableObject.CreateInstance<HotkeyConfig>());
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene("m02-home");
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("Scene loaded: " + scene.name);
        switch (scene.buildIndex)
        {
            case 1:
                new GameObject("[Homepage App]").AddComponent<HomepageApp>();
                break;
            case 2:
                CreateEditor();
                break;
            case 3:
                CreateEditorUI();
                break;
            case 5:
                Create<LoadProjectManagerSceneScene>("[Load Project]", (loader, host) =>
                {
                    SetField(loader, "title", Child<Text>(host, "title"));
                    uguiTextLogger logger = Child<uguiTextLogger>(host, "log");
                    SetField(logger, "text", logger.gameObject.AddComponent<Text>());
                    SetField(loader, "loger", logger);
                });
                break;
        }
    }

    // The editor scene: camera, event system, the tagged roots, the runtime editor and its window, then the editor.
    private static void CreateEditor()
    {
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
        new GameObject("[Root]").tag = "root";
        new GameObject("[3D]").tag = "3d";
        new GameObject("[2D]", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup)).tag = "2d";
        new GameObject("[Runtime Editor]").AddComponent<RuntimeEditor>();
        new GameObject("[Scene Window]", typeof(RectTransform), typeof(CanvasGroup)).AddComponent<RuntimeCameraWindow>();
        RuntimeSceneComponent sceneComponent = new GameObject("[Runtime Scene]").AddComponent<RuntimeSceneComponent>();
        new GameObject("[Vision Editor Behaviour]").AddComponent<VisionEditorBehaviour>();
        Create<RoleNaviPathLineRenderer>("[Navi Path Renderer]", (renderer, host) =>
        {
            SetField(renderer, "wayPointRenderer", Child<LineRenderer>(host, "wayPoint"));
            SetField(renderer, "previewWayPoint", Child<LineRenderer>(host, "previewWayPoint"));
            SetField(renderer, "wayPointView", Child<LineRenderer>(host, "wayPointView"));
        });
        Create<VAEditor2D>("[VAEditor2D]", (editor2D, host) => SetField(editor2D, "Prefabs", ScriptableObject.CreateInstance<PrefabCollection>()));
        Create<ContentEditor>("[Content Editor]", (content, host) =>
        {
            content.gui = Child<ContentEditorGUI>(host, "gui");
            SetField(content.gui, "handleL", Child<RectTransform>(content.gui.gameObject, "handleL").gameObject);
            SetField(content.gui, "handleR", Child<RectTransform>(content.gui.gameObject, "handleR").gameObject);
        });
        Create<PathPreview>("[Path Preview]", (preview, host) =>
        {
            PathPreviewInstance instance = Child<PathPreviewInstance>(host, "path");
            SetField(instance, "line", instance.gameObject.AddComponent<LineRenderer>());
            SetField(GetField(instance, "ds"), "prefab", Child<RecycleableGameObject>(instance.gameObject, "point"));
        });
        Create<ContentEditorHover>("[Content Editor Hover]", (hover, host) =>
        {
            SetField(hover, "L", Child<ContentEditorHoverGUI>(host, "L"));
            SetField(hover, "R", Child<ContentEditorHoverGUI>(host, "R"));
        });
        new GameObject("[Load Editor UI]").AddComponent<LoadEditorUI>();
        Create<VAEditor>("[VAEditor]", (editor, host) =>
        {
            SetField(editor, "m_RuntimeCom", sceneComponent);
            SetField(editor, "GUIOffset", host.AddComponent<TimelineGUIOffset>());
        });
    }

    // The editor UI scene (loaded additively): the view rect, the side panels and the main properties panel; no layout.
    private static void CreateEditorUI()
    {
        new GameObject("[Scene Rect]").AddComponent<SceneMainRectToCamera>();
        new GameObject("[Scene View Port]").AddComponent<SceneViewPortController>();
        new GameObject("[Mask 3D]", typeof(RectTransform)).AddComponent<VisionMaskGraphic3D>();
        new GameObject("[2D Editor Rect]", typeof(RectTransform)).AddComponent<SingleInstance2DEditorEditorRect>();
        CreateCameraFlagPanel();
        CreateMainMenu();
        Create<EditorUI>("[Editor UI]", (ui, host) =>
        {
            host.AddComponent<RectTransform>();
            host.AddComponent<EditorUIAnimation>();
            SetField(ui, "left_panel", Child<RectTransform>(host, "left"));
            SetField(ui, "right_panel", Child<RectTransform>(host, "right"));
            SetField(ui, "top_panel", Child<RectTransform>(host, "top"));
            SetField(ui, "bottom_panel", Child<RectTransform>(host, "bottom"));
            DynamicPropertiesDrawer properties = Child<DynamicPropertiesDrawer>(host, "properties");
            SetField(properties, "content", Child<RectTransform>(properties.gameObject, "content"));
            SetField(ui, "mainPropertiesPanel", properties);
        });
    }

    // The camera flag panel: preview image, field-of-view and angle inputs and sliders, mode buttons.
    private static void CreateCameraFlagPanel()
    {
        Create<CamerasGroupEditorBehaviour>("[Camera Flags]", (panel, host) =>
        {
            host.AddComponent<RectTransform>();
            CamerasGroupEditorFlagButtons buttons = Child<CamerasGroupEditorFlagButtons>(host, "buttons");
            buttons.apply = Child<Button>(buttons.gameObject, "apply");
            buttons.changeToFlash = Child<Button>(buttons.gameObject, "flash");
            buttons.changeToRoman = Child<Button>(buttons.gameObject, "roaming");
            SetField(panel, "buttons", buttons);
            SetField(panel, "previewImage", Child<RawImage>(host, "preview"));
            SetField(panel, "no_previewImage", Child<RectTransform>(host, "no preview").gameObject);
            SetField(panel, "fovInput", Child<InputField>(host, "fov"));
            SetField(panel, "angleInput", Child<InputField>(host, "angle"));
            SetField(panel, "fovSlider", Child<Slider>(host, "fov slider"));
            SetField(panel, "angleSlider", Child<Slider>(host, "angle slider"));
            SetField(panel, "restore", Child<Button>(host, "restore"));
            SetField(panel, "container", Child<RectTransform>(host, "container"));
        });
    }

    // The editor's main menu on a canvas of its own: the top menus' button (one copy each) and the popup menu
    // that lists a top menu's items.
    private static void CreateMainMenu()
    {
        Create<MovieDirectorMenuBar>("[Main Menu]", (bar, host) =>
        {
            host.AddComponent<RectTransform>();
            host.AddComponent<Canvas>();
            Button button = Child<Button>(host, "menu");
            Child<Text>(button.gameObject, "title");
            SetField(bar, "menuButton", button);
            VisionPopupMenu popup = Child<VisionPopupMenu>(host, "popup");
            popup.gameObject.AddComponent<RectTransform>();
            VisionPopupMenuItem item = Child<VisionPopupMenuItem>(popup.gameObject, "item");
            item.gameObject.AddComponent<Button>();
            SetField(item, "logoImg", Child<Image>(item.gameObject, "icon"));
            SetField(item, "txtField", Child<Text>(item.gameObject, "text"));
            SetField(GetField(popup, "ds"), "prefab", item);
        });
    }

    // An object of the scene and its serialized fields; during a scene load its scripts wake (Awake) once all
    // the scene's objects are made.
    private static T Create<T>(string name, Action<T, GameObject> serialize) where T : Component
    {
        GameObject host = new GameObject(name);
        T component = host.AddComponent<T>();
        serialize(component, host);
        return component;
    }

    private static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
    }

    // The editor's settings asset (Data/Data) in its plainest form: the named entries the started editor reads,
    // art as blank placeholders.
    private static Vision.Config.EditorConfig CreateSettings()
    {
        Vision.Config.EditorConfig config = ScriptableObject.CreateInstance<Vision.Config.EditorConfig>();
        SetField(config, "GlobalSpriteMap", new SpriteReference[0]);
        SetField(config, "Chinese", new List<WordsTranslate>());
        SetField(config, "GlobalTextures", new[] { Texture("_ongui_dialog_background") });
        SetField(config, "GlobalErrorTextures", new TextureReference[0]);
        SetField(config, "NamedPrefabs", new GameObject[0]);
        SetField(config, "NamedAssets", new Object[]
        {
            Named(new Material((Shader)null), "naviPathMaterial"), Named(new Material((Shader)null), "naviPathMaterialActived"),
            Named(new Material((Shader)null), "naviPathMaterialHovered"),
            Named(ScriptableObject.CreateInstance<GaldaNixPrefabProfile>(), "EditorMainPropertiesProfile"),
        });
        return config;
    }

    // A blank prefab: inactive, so no script of it runs, and kept across scene loads.
    private static GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        foreach (Type type in components)
        {
            prefab.AddComponent(type);
        }
        Object.DontDestroyOnLoad(prefab);
        return prefab;
    }

    private static TextureReference Texture(string tag)
    {
        return new TextureReference { TextureTag = tag, Texture = new Texture2D(1, 1) };
    }

    private static T Named<T>(T asset, string name) where T : Object
    {
        asset.name = name;
        return asset;
    }

    // What the scene file would set in a serialized field.
    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, Serialized).SetValue(target, value);
    }

    private static object GetField(object target, string name)
    {
        return target.GetType().GetField(name, Serialized).GetValue(target);
    }

    private const BindingFlags Serialized = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
}
