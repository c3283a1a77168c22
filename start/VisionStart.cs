// Stand-in for the Unity player and the objects of the build scenes: names the build scenes, opens the
// home page, creates on each scene load the objects that the editor's code looks up or that the scene alone
// would hold (no layouts, no art beyond blank placeholders), puts the settings asset Data/Data, and runs
// the frame loop until Application.Quit.
using System;
using System.Collections.Generic;
using System.IO;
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
        // the program's folder: the code reads and writes Data_RT/, Managed/, Temp/ and Logs/ relative to it
        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        // the maker's servers: the stand-ins on this machine (stubs/Servers) unless a setting names others
        foreach (var (variable, address) in new[] { (ServerAddress.ResourceVariable, "http://127.0.0.1:8081/"),
            (ServerAddress.UpdateVariable, "http://127.0.0.1:8081/"), ("EVRAVEL_TTS_SERVER", "http://127.0.0.1:8082/") })
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(variable)))
            {
                Environment.SetEnvironmentVariable(variable, address);
            }
        }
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
    /// Names the build scenes, makes the program folder's data folders, puts the font preset's bundle and the settings asset, and opens the home page; each scene load then
    /// creates that scene's objects. A caller runs the frames itself.
    /// </summary>
    public static void SetUp()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("VISION_BUILD_SCENES")))
        {
            Environment.SetEnvironmentVariable("VISION_BUILD_SCENES", string.Join(";", BuildScenes));
        }
        foreach (string folder in new[] { "Textures", "Fonts", "Objects" })
        {
            Directory.CreateDirectory(Path.Combine("Data_RT", folder));
        }
        // the font style preset in Data_RT/FontPresets (a blank placeholder with its blank thumbnail): its bundle holds one
        // material with the text's distance-field shader
        AssetBundle.Put(Path.Combine("Data_RT", "FontPresets", "Default"),
            AssetBundle.Create("Default").Add("Default", new Material(Shader.Find("TextMeshPro/Distance Field")) { name = "Default" }));
        Resources.Put("Fonts/System/NotoSansCJKsc-Regular SDF", TMPro.TMP_FontAsset.CreateFontAsset(new Font("NotoSansCJKsc-Regular")));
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
                CreateHomePage();
                break;
            case 2:
                CreateEditor();
                break;
            case 3:
                CreateEditorUI();
                break;
            case 5:
                Scene<LoadProjectManagerSceneScene>("[Load Project]");
                break;
        }
    }

    // The home page's parts: the global canvas (kept across scenes) with its mask, the template page, the disk browser.
    private static void CreateHomePage()
    {
        Scene<VisionGlobalCanvas>("[Global Canvas]").gameObject.AddComponent<Canvas>();
        // the template page and the disk browser: pages of the home page's canvas, shown when opened; the template
        // page lists the template library with its template item
        Transform home = new GameObject("[Home Page]", typeof(RectTransform), typeof(Canvas)).transform;
        EvravelAssetPanel templates = new GameObject("[Templates]", typeof(RectTransform)).AddComponent<EvravelAssetPanel>();
        templates.transform.SetParent(home, false);
        templates.type = EvravelAssetType.Template;
        SetField(templates, "prefab", Scene<VisionTemplate>("item", Child<RectTransform>(templates.gameObject, "list")));
        Fill(templates);
        Fill(templates.gameObject.AddComponent<RemoteTemplateBrowser>());
        templates.gameObject.SetActive(false);
        Scene<VisionHomePage_Browser>("[Home Browser]", home).gameObject.SetActive(false);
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
            content.gui.gameObject.AddComponent<RectTransform>();
            SetField(content.gui, "handleL", Child<RectTransform>(content.gui.gameObject, "handleL").gameObject);
            SetField(content.gui, "handleR", Child<RectTransform>(content.gui.gameObject, "handleR").gameObject);
            // the move part under the side handles, each a graphic marked with what a drag on it does
            Child<RectTransform>(content.gui.gameObject, "center").SetAsFirstSibling();
            foreach ((string part, ContentEditorGUIHandles.ContentEditorGUIHandle flag) in new[] { ("center", ContentEditorGUIHandles.ContentEditorGUIHandle.Center),
                ("handleL", ContentEditorGUIHandles.ContentEditorGUIHandle.Left), ("handleR", ContentEditorGUIHandles.ContentEditorGUIHandle.Right) })
            {
                GameObject handle = content.gui.transform.Find(part).gameObject;
                handle.AddComponent<Image>();
                handle.AddComponent<ContentEditorGUIHandles>().flag = flag;
            }
        });
        Create<PathPreview>("[Path Preview]", (preview, host) =>
        {
            PathPreviewInstance instance = Child<PathPreviewInstance>(host, "path");
            SetField(instance, "line", instance.gameObject.AddComponent<LineRenderer>());
            SetField(GetField(instance, "ds"), "prefab", Child<RecycleableGameObject>(instance.gameObject, "point"));
        });
        Scene<ContentEditorHover>("[Content Editor Hover]");
        CreateEditorParts(camera);
        CreatePostProcessing();
        CreateWaterMark(camera);
        new GameObject("[Load Editor UI]").AddComponent<LoadEditorUI>();
        Create<VAEditor>("[VAEditor]", (editor, host) =>
        {
            SetField(editor, "m_RuntimeCom", sceneComponent);
            SetField(editor, "GUIOffset", host.AddComponent<TimelineGUIOffset>());
        });
    }

    // The editor scene's own parts: progress bar, timelines, view tools and editor views, cursor, model deployer,
    // canvas scaler, downloads, player buttons, function buttons; blank parts throughout.
    private static void CreateEditorParts(GameObject camera)
    {
        Scene<VisionProgressBar>("[Progress Bar]");
        TimelineGUIManager timelines = Scene<TimelineGUIManager>("[Timelines]");
        SetField(timelines, "Prefabs", Rows(timelines.transform, ("TimelineCharacter", typeof(TimelineCharacter)),
            ("TimelineContent", typeof(TimelineContent)), ("TimelineSubtitleAudio", typeof(Timeline_SubtitleAudio)), ("TimelineCanvasLayer", typeof(Timeline_Canvaslayer)),
            ("TimelineAutoType", typeof(TimelineAutoType))));
        RowsLayout(timelines);
        CharacterTracks(timelines.GetComponentInChildren<TimelineCharacter>(true));
        Timeline_CanvasGraphic graphicRow = (Timeline_CanvasGraphic)GetField(Scene<TimelineCanvaslayerManager>("[Canvas Layer Timelines]", timelines.transform), "prefab");
        ((Component)GetField(graphicRow, "titleField")).gameObject.AddComponent<PopupTipsTextFollow>();
        LayerBar((Component)GetField(graphicRow, "animInfo"));
        LayerBar((Component)GetField(timelines.GetComponentInChildren<Timeline_Canvaslayer>(true), "animInfo"));
        CreateSubtitleTimeline(timelines.transform);
        Scene<PlayerButton>("[Player Buttons]");
        CreateTimeBar();
        new GameObject("[View Controller]").AddComponent<ViewController>();
        CursorGraphic cursor = Scene<CursorGraphic>("[Cursor]");
        foreach (string name in new[] { "addagent", "placetip", "placetipsave" })
        {
            Child<RectTransform>(cursor.gameObject, name);
        }
        Scene<VisionModelDeployer>("[Model Deployer]");
        VisionCanvasScaler scaler = Scene<VisionCanvasScaler>("[Canvas Scaler]");
        // a screen-space canvas, the screen's size
        ((RectTransform)scaler.gameObject.AddComponent<Canvas>().transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        // the layer editor's frame, over the view as the layer is laid out
        ((RectTransform)GetField(scaler, "target")).sizeDelta = new Vector2(1920, 1080);
        Scene<DownloaderGUI>("[Downloads]");
        Scene<SingleInstanceSpriteHolder>("[Sprites]");
        Scene<FunctionButtons>("[Function Buttons]");
        SetField(Fill(camera.AddComponent<VisionVideoCapturePro>()), "_cameras", new[] { new RendererCamera { camera = camera.GetComponent<Camera>() } });
    }

    // The output's effects beside the camera: the global volume of the output profile, on while the output
    // window's switch is on.
    private static void CreatePostProcessing()
    {
        PostProcessingEditor effects = Scene<PostProcessingEditor>("[Post Processing]");
        SetField(effects, "globalOutputProfile", ScriptableObject.CreateInstance<UnityEngine.Rendering.PostProcessing.PostProcessProfile>());
    }

    // The free user's watermark over the camera's view, on a canvas of that camera, so the capture holds it.
    private static void CreateWaterMark(GameObject camera)
    {
        Canvas canvas = new GameObject("[Water Mark]", typeof(RectTransform)).AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = camera.GetComponent<Camera>();
        Child<Image>(canvas.gameObject, "mark").gameObject.AddComponent<WaterMark>();
    }

    // The timelines' row layout with its scrollbar, the wheel's turn taken as it is, and the navigation that scrolls a row into
    // view; each row prefab a layout row, which its copies register with.
    private static void RowsLayout(TimelineGUIManager timelines)
    {
        foreach (Transform row in timelines.transform)
        {
            row.gameObject.AddComponent<AutoHeightLayoutClips>();
        }
        SetField(Fill(timelines.gameObject.AddComponent<AutoHeightLayout>()), "ScrollSpeedCurve", new AnimationCurve(new Keyframe(-1, -1, 1, 1), new Keyframe(1, 1, 1, 1)));
        timelines.gameObject.AddComponent<TimelineGUIAutoNavi>();
    }

    // The time bar beside the player buttons: the movie's length (its field and -/+ buttons), the timelines' zoom slider and
    // the current/total time.
    private static void CreateTimeBar()
    {
        Scene<TimeAndTimeScaleController>("[Time Bar]");
    }

    // A canvas-layer row's bar: its drag handles, each a graphic tagged with the part it drags.
    private static void LayerBar(Component bar)
    {
        CanvasLayerTimelineEditorHandle handle = Fill(bar.gameObject.AddComponent<CanvasLayerTimelineEditorHandle>());
        foreach ((string part, TimelineGraphicTag tag) in new[] { ("A", TimelineGraphicTag.AAA), ("B", TimelineGraphicTag.BBB), ("C", TimelineGraphicTag.CCC),
            ("D", TimelineGraphicTag.DDD), ("aa", TimelineGraphicTag.aaa), ("bb", TimelineGraphicTag.bbb), ("main", TimelineGraphicTag.Body) })
        {
            CanvasLayerTimelineEditorHandleGUI gui = (CanvasLayerTimelineEditorHandleGUI)GetField(handle, part);
            gui.pointerTag = tag;
            gui.gameObject.AddComponent<Image>();
        }
    }

    // The subtitle track: its row background and the lock in its header.
    private static void CreateSubtitleTimeline(Transform timelines)
    {
        Timeline_Subtitle track = Scene<Timeline_Subtitle>("[Subtitle Timeline]", timelines);
        Fill(track.gameObject.AddComponent<TimelineGUIBackground>());
        Child<Image>(Child<RectTransform>(track.gameObject, "Header").gameObject, "Lock");
    }

    // The timeline rows' prefabs, each named by the row it makes, kept under the timelines (the manager hides them).
    private static Array Rows(Transform parent, params (string Name, Type Row)[] rows)
    {
        Type entry = typeof(TimelineGUIManager).GetNestedType("TimelineCreatePrefabs", BindingFlags.NonPublic);
        Array entries = Array.CreateInstance(entry, rows.Length);
        for (int i = 0; i < rows.Length; i++)
        {
            object pair = Activator.CreateInstance(entry);
            entry.GetField("Name").SetValue(pair, rows[i].Name);
            Component sample = new GameObject(rows[i].Name, typeof(RectTransform)).AddComponent(rows[i].Row);
            sample.transform.SetParent(parent, false);
            entry.GetField("Sample").SetValue(pair, Fill(sample));
            entries.SetValue(pair, i);
        }
        return entries;
    }

    // The character row's tracks, each with its clip prefab (the path clip's key flag too), and its emotion track with the emotion clip prefab.
    private static void CharacterTracks(TimelineCharacter row)
    {
        SetField(row, "blinks", Scene<TimelineCharacter_MotionsBlink>("blinks", row.transform));
        foreach ((string track, Type clip) in new[] { ("main", typeof(TimelineCharacter_MainClip)), ("motion", typeof(TimelineCharacter_MotionsClip)),
            ("motion_sec", typeof(TimelineCharacter_MotionSecondClip)), ("trans", typeof(TimelineCharacter_TransformsClip)),
            ("dialog", typeof(TimelineCharacter_DialogClip)), ("blinks", typeof(TimelineCharacter_MotionsBlinkClip)) })
        {
            Component part = (Component)GetField(row, track);
            Component prefab = (Component)Part(clip, "clip", part.gameObject, 1);
            Child<Text>(prefab.gameObject, "label");
            SetField(GetField(part, "ds"), "prefab", prefab);
        }
        // the path clip's key flag: its flag image holds the flag script with its index text
        Component path = (Component)GetField(GetField(GetField(row, "trans"), "ds"), "prefab");
        Fill(((Component)GetField(path, "childFlag")).gameObject.AddComponent<TimelineCharacter_TransformsClipKeyflag>());
    }

    // The editor UI scene (loaded additively): the view rect, the side panels and the main properties panel; no layout.
    private static void CreateEditorUI()
    {
        new GameObject("[Scene Rect]").AddComponent<SceneMainRectToCamera>();
        new GameObject("[Scene View Port]").AddComponent<SceneViewPortController>();
        CreateMask3D();
        new GameObject("[2D Editor Rect]", typeof(RectTransform)).AddComponent<SingleInstance2DEditorEditorRect>();
        CreateCameraFlagPanel();
        CreateMainMenu();
        Transform canvas = new GameObject("[Editor Canvas]", typeof(RectTransform), typeof(Canvas)).transform;
        Create<EditorUI>("[Editor UI]", (ui, host) =>
        {
            host.AddComponent<RectTransform>();
            host.transform.SetParent(canvas, false);
            host.AddComponent<EditorUIAnimation>();
            SetField(ui, "left_panel", Child<RectTransform>(host, "left"));
            SetField(ui, "right_panel", Child<RectTransform>(host, "right"));
            SetField(ui, "top_panel", Child<RectTransform>(host, "top"));
            SetField(ui, "bottom_panel", Child<RectTransform>(host, "bottom"));
            DynamicPropertiesDrawer properties = Child<DynamicPropertiesDrawer>(host, "properties");
            SetField(properties, "content", Child<RectTransform>(properties.gameObject, "content"));
            // its rows' layout, which a row that changes its height lays out again
            ((Component)GetField(properties, "content")).gameObject.AddComponent<VerticalLayoutGroup>();
            SetField(ui, "mainPropertiesPanel", properties);
        });
        CreateCameraView(canvas);
        CreateEditorWindows(canvas);
        CreateFloatingMenus(canvas);
        CreateCameraQuickMarker(canvas);
        CreateMessageBoxes(canvas);
        CreateEditButtons(canvas);
        CreateLowestMask(canvas);
    }

    // The lowest click mask, under the editor's panels: shown by a floating bar, a click on it closes the bar.
    private static void CreateLowestMask(Transform canvas)
    {
        Scene<VisionEditorLayoutTopmostLow>("[Topmost Low]", canvas).transform.SetAsFirstSibling();
    }

    // The edit toolbar: back home, undo, redo, copy, delete.
    private static void CreateEditButtons(Transform canvas)
    {
        Scene<EditorButtons>("[Edit Buttons]", canvas);
    }

    // The editor's message boxes on the grey mask, whose UnityWindowManage shows it while a box is open: the notice
    // (label, title, confirm) and the yes/no question with its toggle.
    private static void CreateMessageBoxes(Transform canvas)
    {
        UnityWindowManage mask = Scene<UnityWindowManage>("[Grey Mask]", canvas);
        Scene<MessageBox>("MessageBox", mask.transform);
        Scene<MessageBox_YesNoToggle>("MessageBox_YesNoToggle", mask.transform);
    }

    // The view's render target: the main camera rendered into its raw image over the screen, with its resolution dropdown
    // and the render size's text.
    private static void CreateCameraView(Transform canvas)
    {
        GameObject view = new GameObject("[Camera View]", typeof(RectTransform), typeof(RawImage));
        view.transform.SetParent(canvas, false);
        ((RectTransform)view.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        Fill(view.AddComponent<VisionEditorCameraView>());
    }

    // The selection's floating option menus: a model's or character's, a canvas layer's (each hides itself when it starts).
    private static void CreateFloatingMenus(Transform canvas)
    {
        Scene<FloatingPanelVisionObjectQuickOption>("[Object Options]", canvas);
        Scene<FloatingPanelVisionCanvasLayerOption>("[Canvas Layer Options]", canvas);
    }

    // The camera quick-create marker with its time text, beside the ruler's time pointer; the ruler's hover tells the
    // camera row (it starts after the marker, which its first report reaches).
    private static void CreateCameraQuickMarker(Transform canvas)
    {
        Image ruler = Scene<Image>("[Ruler]", canvas);
        Child<RulerHeaderPointer>(ruler.gameObject, "pointer");
        Scene<Timeline_CameraQuickInstanceButton>("quick", ruler.transform);
        ruler.gameObject.AddComponent<UserHoveredObject>().OnStatesChanged.AddListener(canvas.GetComponentInChildren<Timeline_Camera>().Ev_HoverStateChanged);
    }

    // The editor UI's windows and panels: model import, background music, video output, subtitles, fonts, resource
    // panels, colour pickers, the sun's controls.
    private static void CreateEditorWindows(Transform canvas)
    {
        foreach (Type window in new[]
        {
            typeof(VisionModelImportor), typeof(backgroundMusicList), typeof(backgroundMusicSetting), typeof(VideoOutputWindow), typeof(VideoOutputProgressWindow), typeof(SubtitleEditorWindow),
            typeof(VAeditorFontEnumerator), typeof(VAeditorFontSelector),
        })
        {
            Part(window, window.Name, canvas.gameObject, 0);
        }
        PartsFirst<ColorPickerHDR>(canvas);
        // the output window's format toggles: mp4, on
        Component format = (Component)GetField(canvas.GetComponentInChildren<VideoOutputWindow>(), "format");
        Toggle mp4 = Child<Toggle>(format.gameObject, "mp4");
        mp4.isOn = true;
        SetField(format, "formats", new[] { new VideoOutputWindowFormatProvider.formatToggle(VideoFormat.Mp4) { toggle = mp4 } });
        CreatePostProcessingSwitch(canvas.GetComponentInChildren<VideoOutputWindow>(true));
        CreateSubtitleRows(canvas);
        CreateAnimationsWindow(canvas);
        CreateModelAnimationsWindow(canvas);
        CreateInPlaceTextEditor(canvas);
        CreatePropertyPops(canvas);
        CreateCameraMarkers(canvas);
        CreateObjectsList(canvas);
        CreateBgmListRow(canvas);
        CreateResourcePanels(canvas);
        CreateRemotePanels(canvas);
        Fill(Child<Image>(canvas.gameObject, "backgroundMusicQuickButton").gameObject.AddComponent<backgroundMusicQuickButton>());
        // the bar hides itself, and its volume part with it, when it starts
        PartsFirst<backgroundMusicFloatingBar>(canvas);
        Timeline_Camera cameraRow = Scene<Timeline_Camera>("[Camera Timeline]", canvas);
        Fill(cameraRow.gameObject.AddComponent<TimelineGUIBackground>());
        Timeline_CameraFlag flag = Scene<Timeline_CameraFlag2>("flag", cameraRow.transform);
        SetField(flag, "images", new[] { Child<Image>(flag.gameObject, "still"), Child<Image>(flag.gameObject, "roaming"), Child<Image>(flag.gameObject, "flash") });
        SetField(GetField(cameraRow, "ds"), "prefab", flag);
        // a flag's tracer is copied from the row's tracer prefab when the flag is set
        Object.DestroyImmediate(((Component)GetField(flag, "preview")).gameObject);
        SetField(flag, "preview", null);
        Child<Text>(((Component)GetField(GetField(cameraRow, "previewPrefab"), "swBtn")).gameObject, "text");
        EditorViewManager views = Scene<EditorViewManager>("[Editor Views]", canvas);
        ((Component)GetField(views, "entry")).gameObject.AddComponent<Toggle>();
        // the entries are one toggle group: the one chosen turns the others off
        views.gameObject.AddComponent<ToggleGroup>();
        ((Component)GetField(views, "exit")).gameObject.AddComponent<Button>();
        Child<Image>(Scene<EditorUIResizeLow>("[Resize Low]", canvas).gameObject, "handle");
        // the history starts first: it records the colour when the picker hides itself
        ColorPickerHistory history = Scene<ColorPickerHistory>("ColorPicker", canvas);
        Evravel.ColorPicker picker = Fill(history.gameObject.AddComponent<Evravel.ColorPicker>());
        picker.Xmax = picker.Ymax = 100;
        ColorPickerParts(canvas);
        SetField(Scene<Editor3D_SunControl>("Editor3D_SunControl", canvas), "sun", MD_GlobalLighting.Light.MainLight);
    }

    // The output window's post-processing switch, beside its settings.
    private static void CreatePostProcessingSwitch(VideoOutputWindow window)
    {
        Child<Toggle>(window.gameObject, "postprocessing").gameObject.AddComponent<PostProcessingEditorBuiltInToggle>();
    }

    // The resource area: a tab (a toggle named by its panel's key) for each panel, and the drawer that shows the chosen
    // tab's panel and hides the others, the empty panel while none is chosen; the panels, saved hidden, with their
    // blank parts and clip prefabs. The image panel lists in the canvas panel, with the create button of canvas layers.
    private static void CreateResourcePanels(Transform canvas)
    {
        GameObject area = new GameObject("[Resources]", typeof(RectTransform));
        area.transform.SetParent(canvas, false);
        ToggleGroup group = area.AddComponent<ToggleGroup>();
        group.allowSwitchOff = true;
        ResourcesPanel tabs = Scene<ResourcesPanel>("tabs", area.transform);
        ResourcesPanelDrawer drawer = Scene<ResourcesPanelDrawer>("drawer", area.transform);
        ResourcesPanelEmpty empty = (ResourcesPanelEmpty)GetField(drawer, "ClearDefault");
        var panels = new[] { ("empty", typeof(ResourcesPanelEmpty)), ("objects", typeof(ResourcesPanel3DObjects)), ("skybox", typeof(ResourcesPanelSkybox)),
            ("canvas", typeof(ResourcesPanelCanvas)), ("scene", typeof(ResourcesPanelScene)), ("particles", typeof(ResourcesPanelParticles)),
            ("audio", typeof(ResourcesPanelAudio)), ("character", typeof(ResourcesPanelCharacter)) };
        Type entry = typeof(ResourcesPanelDrawer).GetNestedType("DarwProperties", BindingFlags.NonPublic);
        Array pairs = Array.CreateInstance(entry, panels.Length);
        var buttons = new List<ResourcesPanelTabitem>();
        for (int i = 0; i < panels.Length; i++)
        {
            object pair = Activator.CreateInstance(entry);
            entry.GetField("key").SetValue(pair, panels[i].Item1);
            Component panel = i == 0 ? empty : (Component)Part(panels[i].Item2, panels[i].Item2.Name, area, 0);
            panel.gameObject.SetActive(false);
            entry.GetField("Panel").SetValue(pair, panel);
            pairs.SetValue(pair, i);
            if (i == 0) continue;
            Toggle tab = Child<Toggle>(tabs.gameObject, panels[i].Item1);
            tab.group = group;
            buttons.Add(tab.gameObject.AddComponent<ResourcesPanelTabitem>());
        }
        SetField(tabs, "messageButtons", buttons.ToArray());
        SetField(drawer, "panelProperties", pairs);
        ModelTile(area.GetComponentInChildren<ResourcesPanel3DObjects>(true));
        // the image panel: a copy of its hidden item for each image it lists, as the other panels draw their lists
        ResourcesPanelAssetsProvider images = Scene<ResourcesPanelAssetsProvider>(nameof(ResourcesPanelAssetsProvider), area.GetComponentInChildren<ResourcesPanelCanvas>(true).transform);
        DataStruct items = new DataStruct { prefab = Scene<RemoteResourcePanelImageClip>("item", images.transform) };
        items.prefab.gameObject.SetActive(false);
        images.onAssetsListLoaded.AddListener(() =>
        {
            items.ClearAlreadyDisplay();
            foreach (TelvarelAssetInfo image in images.ItemList)
            {
                DataStructClip item = items.GetT();
                items.alreadyDisplay.Add(item);
                item.Prepare();
                item.SetItem(image);
            }
        });
    }

    // The remote panels, each inside the local panel whose assets it lists: its library (the value its Inspector
    // chooses, served as fsv.<value>), its category dropdown, search field, pager and item (the empty tip is
    // Data/Data's).
    private static void CreateRemotePanels(Transform canvas)
    {
        RemotePanel<RemoteResourcePanel3DObjects, RemoteResourcePanel3DObjectsClip>(canvas.GetComponentInChildren<ResourcesPanel3DObjects>(true), 0);
        RemotePanel<RemoteResourcePanelSkybox, RemoteResourcePanelSkyboxClip>(canvas.GetComponentInChildren<ResourcesPanelSkybox>(true), 1);
        RemotePanel<RemoteResourcePanelAudio, RemoteResourcePanelAudioClip>(canvas.GetComponentInChildren<ResourcesPanelAudio>(true), 2);
        RemotePanel<RemoteResourcePanelCharacter, RemoteResourcePanelCharacterClip>(canvas.GetComponentInChildren<ResourcesPanelCharacter>(true), 3);
        RemotePanel<RemoteResourcePanelStage, RemoteResourcePanelStageClip>(canvas.GetComponentInChildren<ResourcesPanelScene>(true), 4);
        RemotePanel<RemoteResourcePanelParticles, RemoteResourcePanelParticlesClip>(canvas.GetComponentInChildren<ResourcesPanelParticles>(true), 5);
        RemotePanel<RemoteResourcePanelLevelArt, RemoteResourcePanelLevelArtClip>(canvas.GetComponentInChildren<ResourcesPanelScene>(true), 6);
    }

    // A remote panel under its local panel, its item in its list.
    private static void RemotePanel<TPanel, TClip>(Component host, int library) where TPanel : EvravelAssetPanel where TClip : EvravelAssetPanelClip
    {
        TPanel panel = new GameObject(typeof(TPanel).Name, typeof(RectTransform)).AddComponent<TPanel>();
        panel.transform.SetParent(host.transform, false);
        panel.type = (EvravelAssetType)library;
        SetField(panel, "prefab", Scene<TClip>("item", Child<RectTransform>(panel.gameObject, "list")));
        Fill(panel);
    }

    // The 3D objects panel's tile: its download mark in an operating field of its own, the progress bar's fill under it.
    private static void ModelTile(ResourcesPanel3DObjects panel)
    {
        Component tile = (Component)GetField(GetField(panel, "ds"), "prefab");
        Transform field = Child<RectTransform>(tile.gameObject, "operate");
        ((Component)GetField(tile, "needsDownloadImg")).transform.SetParent(field, false);
        ((Component)GetField(tile, "downloadProgressImage")).transform.SetParent(Child<RectTransform>(field.gameObject, "progress"), false);
    }

    // The colour pickers' parts that find their pieces themselves: a drag handle's graphic, the hue ring's handle
    // (its first child), a channel slider's graphic, number input and byte range.
    private static void ColorPickerParts(Transform canvas)
    {
        foreach (ColorPickerDragHandle handle in canvas.GetComponentsInChildren<ColorPickerDragHandle>(true))
        {
            handle.gameObject.AddComponent<Image>();
            handle.XMax = handle.YMax = 100;
        }
        foreach (ColorPickerHDRHueProvider hue in canvas.GetComponentsInChildren<ColorPickerHDRHueProvider>(true))
        {
            Child<Image>(hue.gameObject, "handle").transform.SetAsFirstSibling();
        }
        foreach (ColorPickerHDRSlider channel in canvas.GetComponentsInChildren<ColorPickerHDRSlider>(true))
        {
            channel.gameObject.AddComponent<Image>();
            Child<InputField>(channel.gameObject, "input");
            Range(channel.GetComponent<Slider>(), 0, 255);
        }
    }

    // The character animations window: its group filter's label, and the preview that renders the character on a stage of its own.
    private static void CreateAnimationsWindow(Transform canvas)
    {
        CharacterAnimationsWindow window = (CharacterAnimationsWindow)Part(typeof(CharacterAnimationsWindow), nameof(CharacterAnimationsWindow), canvas.gameObject, 0);
        Child<Text>(((Toggle)GetField(window, "groupFilterPrefab")).gameObject, "label");
        VisionRuntimePreview preview = Scene<VisionRuntimePreview>("[Runtime Preview]", canvas);
        SetField(preview, "renderCamera", Child<Camera>(preview.gameObject, "camera"));
        // its stage away from the scene's, out of the editor camera's clicks
        ((Transform)GetField(preview, "prefabRoot")).position = new Vector3(0, -1000, 0);
    }

    // A model's animations window: its lister on the window's object, with the item, search field and empty tip; the type
    // filter with its item; cancel and submit (the window hides itself when it starts).
    private static void CreateModelAnimationsWindow(Transform canvas)
    {
        AnimationWindow3DObjects window = Scene<AnimationWindow3DObjects>(nameof(AnimationWindow3DObjects), canvas);
        Fill(window.gameObject.AddComponent<AnimationScrpits3DLister>());
    }

    // The in-place text editor: its input field with the text it shows and its scrollbar, the align and style settings,
    // the size, colour and list controls (it hides itself when it starts).
    private static void CreateInPlaceTextEditor(Transform canvas)
    {
        ScreenAreaTextEditor editor = Scene<ScreenAreaTextEditor>(nameof(ScreenAreaTextEditor), canvas);
        TMPro.TMP_InputField input = (TMPro.TMP_InputField)GetField(editor, "Input");
        input.textComponent = Child<TMPro.TextMeshProUGUI>(input.gameObject, "text");
        input.verticalScrollbar = Child<Scrollbar>(input.gameObject, "scrollbar");
    }

    // The properties rows' pops: the text detail row's font pop (its preset clip, a button, and the default font the
    // presets are shown in), the rotate, spacing, font style and layer pops, each hidden until opened.
    private static void CreatePropertyPops(Transform canvas)
    {
        GaldaNixDrawerPopupManager pops = Scene<GaldaNixDrawerPopupManager>(nameof(GaldaNixDrawerPopupManager), canvas);
        object fonts = GetField(pops, "m_FontPop");
        ((Component)GetField(GetField(fonts, "ds"), "prefab")).gameObject.AddComponent<Button>();
        SetField(fonts, "font", Resources.Load<TMPro.TMP_FontAsset>("Fonts/System/NotoSansCJKsc-Regular SDF").sourceFontFile);
        foreach (Transform pop in pops.transform)
        {
            pop.gameObject.SetActive(false);
        }
    }

    // The camera markers over the view: a marker for each flag's camera, with its number; placed from the view's centre
    // and shown within the layout's inner rect (Global.Param "layout_rect_in", which the scene's layout gives), here the
    // view over the screen.
    private static void CreateCameraMarkers(Transform canvas)
    {
        SingleInstance2DCameraFlagIndexDrawer markers = new GameObject("[Camera Markers]", typeof(RectTransform)).AddComponent<SingleInstance2DCameraFlagIndexDrawer>();
        markers.transform.SetParent(canvas, false);
        RectTransform view = (RectTransform)markers.transform;
        view.sizeDelta = new Vector2(Screen.width, Screen.height);
        Own.GetType("Global").GetNestedType("Param").GetMethod("TryUpdateParamGetter").MakeGenericMethod(typeof(RectTransform))
            .Invoke(null, new object[] { "layout_rect_in", (Func<RectTransform>)(() => view) });
        RectTransform marker = Child<RectTransform>(markers.gameObject, "marker");
        Child<Text>(marker.gameObject, "index");
        SetField(markers, "prefabTrans", marker);
    }

    // The properties panel's swap with the objects list (the hierarchy, hidden until chosen): its two buttons, each its
    // own label, and the mark under the chosen one; the list with its row (fold button, label, icon, lock mark), empty tip
    // and scrollbar.
    private static void CreateObjectsList(Transform canvas)
    {
        VisionPropertiesPanelSwap swap = new GameObject("[Properties Swap]", typeof(RectTransform)).AddComponent<VisionPropertiesPanelSwap>();
        swap.transform.SetParent(canvas, false);
        SetField(swap, "properties", ((Component)GetField(canvas.GetComponentInChildren<EditorUI>(), "mainPropertiesPanel")).transform);
        foreach (string button in new[] { "propertiesBtn", "hierarchyBtn" })
        {
            Text label = Child<Text>(swap.gameObject, button);
            label.gameObject.AddComponent<Button>().targetGraphic = label;
            SetField(swap, button, label.GetComponent<Button>());
        }
        SetField(swap, "guiTargetGraphic", Child<RectTransform>(swap.gameObject, "mark"));
        VisionObjectsTreeView list = Scene<VisionObjectsTreeView>("hierarchy", swap.transform);
        SetField(swap, "hierarchy", list.transform);
        list.gameObject.SetActive(false);
    }

    // The subtitle window's rows: the row prefab sits in a layout under the drawer, with its time fields.
    private static void CreateSubtitleRows(Transform canvas)
    {
        object drawer = GetField(canvas.GetComponentInChildren<SubtitleEditorWindow>(true), "itemDrawer");
        Component row = (Component)GetField(drawer, "prefab");
        row.transform.SetParent(Scene<GridLayoutCustom>("layout", row.transform.parent).transform, false);
        Fill(row);
    }

    // A window that hides itself when it starts, and uses its parts when shown again: its parts (the code's own
    // scripts) start first, as in the scene.
    private static T PartsFirst<T>(Transform parent) where T : Component
    {
        GameObject host = new GameObject(typeof(T).Name, typeof(RectTransform));
        host.transform.SetParent(parent, false);
        var parts = new Dictionary<FieldInfo, object>();
        foreach (FieldInfo field in typeof(T).GetFields(Serialized))
        {
            if (field.FieldType.Assembly == Own && typeof(Component).IsAssignableFrom(field.FieldType))
            {
                parts[field] = Part(field.FieldType, field.Name, host, 1);
            }
        }
        T window = host.AddComponent<T>();
        foreach (KeyValuePair<FieldInfo, object> part in parts)
        {
            part.Key.SetValue(window, part.Value);
        }
        return Fill(window);
    }

    // The 3D view's mask: a clear image over the screen on a canvas of its own, so the pointer's hover and presses
    // over the view reach it.
    private static void CreateMask3D()
    {
        GameObject mask = new GameObject("[Mask 3D]", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        mask.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        RectTransform rect = (RectTransform)mask.transform;
        rect.pivot = Vector2.zero;
        rect.sizeDelta = new Vector2(Screen.width, Screen.height);
        mask.AddComponent<VisionMaskGraphic3D>();
    }

    // The background-music list's row: its action buttons share the container that the row shows on hover.
    private static void CreateBgmListRow(Transform canvas)
    {
        Component row = (Component)GetField(canvas.GetComponentInChildren<backgroundMusicList>(true), "prefab");
        Transform buttons = Child<RectTransform>(row.gameObject, "buttons");
        foreach (string button in new[] { "export", "play", "pause", "setting", "delete" })
        {
            ((Component)GetField(row, button)).transform.SetParent(buttons, false);
        }
    }

    // The camera flag panel: preview image, field-of-view and angle inputs, the sliders with the code's ranges,
    // mode buttons.
    private static void CreateCameraFlagPanel()
    {
        CamerasGroupEditorBehaviour panel = Scene<CamerasGroupEditorBehaviour>("[Camera Flags]");
        Range((Slider)GetField(panel, "fovSlider"), 20, 120);
        Range((Slider)GetField(panel, "angleSlider"), -90, 90);
    }

    // A slider's range as the scene sets it.
    private static void Range(Slider slider, float min, float max)
    {
        slider.minValue = min;
        slider.maxValue = max;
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

    // A scene object whose serialized references are all blank parts (see Fill).
    private static T Scene<T>(string name, Transform parent = null) where T : Component
    {
        GameObject host = new GameObject(name, typeof(RectTransform));
        host.transform.SetParent(parent, false);
        return Fill(host.AddComponent<T>());
    }

    // What a scene or prefab file gives a script: a reference to a script above it points at that script; any
    // other reference to a UI part or script is a blank child holding it (a script's own references in turn);
    // serializable classes are made, arrays and lists empty, as Unity's deserializing leaves them.
    private static T Fill<T>(T script, int depth = 0) where T : Component
    {
        FillFields(script, script.gameObject, depth);
        return script;
    }

    private static void FillFields(object target, GameObject host, int depth)
    {
        for (Type type = target.GetType(); type != null && type.Assembly == Own; type = type.BaseType)
        foreach (FieldInfo field in type.GetFields(Serialized | BindingFlags.DeclaredOnly))
        {
            if (field.IsInitOnly || field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
            {
                continue;
            }
            object value = field.GetValue(target);
            Type kind = field.FieldType;
            if (value == null)
            {
                value = kind == typeof(string) ? "" : kind.IsArray ? Array.CreateInstance(kind.GetElementType(), 0) : Part(kind, field.Name, host, depth);
                if (value != null) field.SetValue(target, value);
            }
            // an array the script sizes itself (the transform row's three fields a vector): a part for each entry
            for (int i = 0; value is Array entries && i < entries.Length; i++)
            {
                if (entries.GetValue(i) == null) entries.SetValue(Part(kind.GetElementType(), field.Name + i, host, depth), i);
            }
            if (value != null && !(value is Object) && kind.IsClass && kind.Assembly == Own)
            {
                FillFields(value, host, depth);
            }
        }
    }

    private static object Part(Type kind, string name, GameObject host, int depth)
    {
        if (kind.IsGenericType && kind.GetGenericTypeDefinition() == typeof(List<>)
            || !typeof(Object).IsAssignableFrom(kind) && kind.IsSerializable && !kind.IsAbstract && !typeof(Delegate).IsAssignableFrom(kind))
        {
            return Activator.CreateInstance(kind, true);
        }
        if (kind.Assembly == Own)
        {
            for (Transform above = host.transform; above != null; above = above.parent)
            {
                if (above.GetComponent(kind) != null) return above.GetComponent(kind);
            }
        }
        Type made = kind == typeof(Graphic) || kind == typeof(MaskableGraphic) ? typeof(Image)
            : kind == typeof(TMPro.TMP_Text) ? typeof(TMPro.TextMeshProUGUI) : kind;
        bool ui = made == typeof(GameObject) || made == typeof(Transform) || made == typeof(RectTransform) || made == typeof(CanvasGroup) || made == typeof(LineRenderer)
            || made.Namespace == "UnityEngine.UI" || made.Namespace == "TMPro" || made.Namespace == "ZenFulcrum.EmbeddedBrowser";
        if (made.IsAbstract || !ui && (made.Assembly != Own || depth > 2 || !typeof(Component).IsAssignableFrom(made)))
        {
            return null;
        }
        GameObject child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(host.transform, false);
        if (made == typeof(GameObject)) return child;
        Component part = child.GetComponent(made) ?? child.AddComponent(made);
        if (part is Selectable selectable) selectable.targetGraphic = child.GetComponent<Image>() ?? child.AddComponent<Image>();
        if (part is Dropdown dropdown) dropdown.captionText = Child<Text>(child, "caption");
        return made.Assembly == Own ? Fill(part, depth + 1) : part;
    }

    private static readonly System.Reflection.Assembly Own = typeof(EditorUI).Assembly;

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
        // the layer editor keeps the resize rectangle's CanvasLayerRectangle
        CanvasLayerSelectorRectangleGui resize = Asset<CanvasLayerSelectorRectangleGui>("ResizeRectangle");
        Fill(resize.gameObject.AddComponent<CanvasLayerRectangle>());
        // its handles: a corner that resizes, one that rotates
        foreach (EdgeHandleType handle in new[] { EdgeHandleType.resize, EdgeHandleType.rotate })
        {
            CanvasLayerRectanglePivot pivot = Scene<CanvasLayerRectanglePivot>(handle.ToString(), resize.transform);
            pivot.Handle = handle;
            pivot.RepresentPivot = Vector2.one;
            pivot.gameObject.AddComponent<Image>();
        }
        // the text a layer's text is made from when its project opens, in the default font (the built-in one)
        config.DefaultFont = Resources.Load<TMPro.TMP_FontAsset>("Fonts/System/NotoSansCJKsc-Regular SDF");
        VisionTextBehaviourTMPro text = Asset<VisionTextBehaviourTMPro>("VisionText");
        text.TextComponent.font = config.DefaultFont;
        SetField(config, "Prefabs", new Component[] { Asset<VisionImageBehaviour>("VisionImage"), text, resize });
        GameObject dialog = Prefab("role_dialog_def", typeof(RectTransform), typeof(DialogRoleText), typeof(DialogStyleTMPro));
        Fill(dialog.GetComponent<DialogRoleText>()).Style = Fill(dialog.GetComponent<DialogStyleTMPro>());
        SetField(config, "NamedPrefabs", new[] { dialog, Prefab("visibleCameraModule") });
        CanvasLayerBuiltInMap canvasLayers = Named(ScriptableObject.CreateInstance<CanvasLayerBuiltInMap>(), "canvaslayerprefabs");
        canvasLayers.fallback = Asset<CanvasLayerCustom>("CanvasLayerCustom");
        SetField(canvasLayers.fallback, "m_canvas", Child<RectTransform>(canvasLayers.fallback.gameObject, "canvas").gameObject.AddComponent<Canvas>());
        // laid out at the program's output size
        ((RectTransform)canvasLayers.fallback.canvas.transform).sizeDelta = new Vector2(1920, 1080);
        // the pointer selects it by its collider, the canvas's rectangle
        canvasLayers.fallback.canvas.gameObject.AddComponent<BoxCollider>().size = new Vector3(1920, 1080, 0);
        // its one text
        SetField(canvasLayers.fallback, "myTexts", new VisionTextBehaviour[] { Object.Instantiate(text, canvasLayers.fallback.canvas.transform) });
        EditorViewProfile views = Named(ScriptableObject.CreateInstance<EditorViewProfile>(), "RuntimeEditorView");
        views.Views = new[]
        {
            new EditorView { ViewName = "舞台", ActiveCallback = "setStageEditor" },
            new EditorView { ViewName = "场景", ViewType = EditorViewState.SceneEditor, ActiveCallback = "setSceneEditor" },
            new EditorView { ViewName = "镜头", ViewType = EditorViewState.CameraEditor, ActiveCallback = "setActiveCameraEditor" },
            new EditorView { ViewName = "画布", ViewType = EditorViewState.CanvasEditor, ShowInNavigationBar = false },
            new EditorView { ViewName = "输出", ViewType = EditorViewState.None, ActiveCallback = "setEnableOutput" },
        };
        // each entry of the navigation bar labelled with its view's name
        Array.ForEach(views.Views, view => view.ButtonName = view.ViewName);
        // the notification window is saved hidden: the grey mask's check makes it before a notification shows it
        GameObject notifications = Asset<EvravelNotificationWindow>("notificationWindow").gameObject;
        notifications.SetActive(false);
        SetField(config, "NamedAssets", new Object[]
        {
            Named(new Material((Shader)null), "naviPathMaterial"), Named(new Material((Shader)null), "naviPathMaterialActived"),
            Named(new Material((Shader)null), "naviPathMaterialHovered"), Named(new Material((Shader)null), "defaultMesh"),
            Shader.Find("Vision3D/GreyImageMaskable"), canvasLayers, views, Drawers(),
            Prefab("_CanvasLayer_HightLight_GUI", typeof(RectTransform)), DownloadableDot(),
            Asset<RemoteResourceBusinessDot>("businessDot").gameObject, Prefab("_empty_resource_tips", typeof(RectTransform)),
            Asset<TextToSpeechWindow>("TTSWindow").gameObject, Asset<TTSMixingTaskPanel>("ttsMixing").gameObject,
            SubtitleTTSPanel(), Asset<EvravelAccountInfoPanel>("UserProfile").gameObject, PreviewVideoWindow(),
            Asset<EvravelLoginWindow>("LoginWindow").gameObject, Asset<EvravelPurchaseWindow>("PurchaseWindow").gameObject,
            Asset<UpdateCheckWindow>("UpgradeWindow").gameObject, notifications,
            Named(ScriptableObject.CreateInstance<ColorProfile>(), "_cpf_01"), Named(ScriptableObject.CreateInstance<ColorProfile>(), "_cpf_02"),
        });
        return config;
    }

    // The subtitle row's TTS panel, saved hidden: the row's tts button shows it to a signed-in user (its usage part asks
    // the TTS server for that user's words as it shows).
    private static GameObject SubtitleTTSPanel()
    {
        GameObject panel = Asset<TTSMixingPanel>("ttsPanel_Subtitle").gameObject;
        panel.SetActive(false);
        return panel;
    }

    // The remote video preview window: the player that plays the preview into its display.
    private static GameObject PreviewVideoWindow()
    {
        VideoPreviewWindow window = Asset<VideoPreviewWindow>("PreviewVideoWindow");
        window.player = window.displayer.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
        return window.gameObject;
    }

    // A resource item's download badge: its loading background in the state bar, which it hides once the file is ready.
    private static GameObject DownloadableDot()
    {
        RemoteResourceDownloadableDot dot = Asset<RemoteResourceDownloadableDot>("downloadableDot");
        ((Component)GetField(dot, "downloadingGraphicBackground")).transform.SetParent(Child<RectTransform>(dot.gameObject, "bar"), false);
        return dot.gameObject;
    }

    // The properties panel's profile: for each drawer class of the code, a blank drawer prefab under the row type
    // that its row class names.
    private static GaldaNixPrefabProfile Drawers()
    {
        GaldaNixPrefabProfile profile = Named(ScriptableObject.CreateInstance<GaldaNixPrefabProfile>(), "EditorMainPropertiesProfile");
        foreach (Type drawer in Own.GetTypes())
        {
            Type row = null;
            for (Type type = drawer; type != null && !drawer.IsAbstract; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(TalbevikCor.PropertyDrawer<>)) row = type.GetGenericArguments()[0];
            }
            if (row != null)
            {
                IProperty blank = (IProperty)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(row);
                GameObject prefab = Prefab(drawer.Name, typeof(RectTransform), drawer);
                profile.prefabs.Add(new DynamicPropertyPrefab { Type = blank.PropertyType, Drawer = Fill((TalbevikCor.PropertyDrawer)prefab.GetComponent(drawer)) });
            }
        }
        // the text detail row's font button, with its sample in the text's font
        Component font = (Component)GetField(profile.prefabs.Find(prefab => prefab.Drawer is GaldaNixDrawer_TextDetail).Drawer, "font");
        Child<TMPro.TextMeshProUGUI>(font.gameObject, "sample");
        return profile;
    }

    // A prefab of one script with its blank parts.
    private static T Asset<T>(string name) where T : Component
    {
        return Fill(Prefab(name, typeof(RectTransform), typeof(T)).GetComponent<T>());
    }

    // A blank prefab: kept under an inactive holder across scene loads, so no script of it runs, while its copies
    // are active.
    private static GameObject Prefab(string name, params Type[] components)
    {
        if (assets == null)
        {
            assets = new GameObject("[Assets]");
            assets.SetActive(false);
            Object.DontDestroyOnLoad(assets);
        }
        GameObject prefab = new GameObject(name);
        prefab.transform.SetParent(assets.transform, false);
        foreach (Type type in components)
        {
            if (prefab.GetComponent(type) == null) prefab.AddComponent(type);
        }
        return prefab;
    }

    private static GameObject assets;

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
        Field(target, name).SetValue(target, value);
    }

    private static object GetField(object target, string name)
    {
        return Field(target, name).GetValue(target);
    }

    private static FieldInfo Field(object target, string name)
    {
        Type type = target.GetType();
        while (type.GetField(name, Serialized) == null) type = type.BaseType;
        return type.GetField(name, Serialized);
    }

    private const BindingFlags Serialized = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
}
