using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using ZenFulcrum.EmbeddedBrowser;
using Object = UnityEngine.Object;

// The template page, the image panel, the update download and the checks at start-up, in the started editor
// with the resource stand-in; the panels and windows that the start doesn't make yet are made here as their
// scenes and prefabs would hold them.
[Collection("UnityEngine loop")]
public class StartedResourceJobsTests
{
    [Fact]
    public void TheTemplatePageListsTheTemplateLibraryAndASecondClickOpensATemplateInANewEditor()
    {
        using (var server = new ResourceStandIn())
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "全部 城市 校园", "街道 教室", "downloaded",
                "Editor started", "Runtime Editor Init Finished" }, StartTests.InOwnDomain<StartTests.StartProbe>(probe => probe.OpenTemplate(server.Folder)));
        }
    }

    [Fact]
    public void TwoImagesOfTheImagePanelGoOntoTheEditedCanvasLayerWithTheirSizes()
    {
        using (var server = new ResourceStandIn())
        {
            foreach (var (name, width, height) in new[] { ("人物/男孩", 120, 80), ("道具/椅子", 200, 150) })
            {
                Directory.CreateDirectory(Path.Combine(server.Folder, "fsv.image", Path.GetDirectoryName(name)));
                using (var picture = new System.Drawing.Bitmap(width, height)) picture.Save(Path.Combine(server.Folder, "fsv.image", name + ".png"));
            }
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "椅子 200x150", "男孩 120x80" }, StartTests.InOwnDomain<StartTests.StartProbe>(probe => probe.PlaceImages()));
        }
    }

    [Fact]
    public void HelpCheckUpdateWithANewerVersionDownloadsTheInstaller()
    {
        string installer = new string('x', 200000);
        using (var server = new ResourceStandIn("update/version.txt=9.1.0.0", "update/vision-setup.exe=" + installer))
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", installer }, StartTests.InOwnDomain<StartTests.StartProbe>(probe => probe.DownloadUpdate()));
        }
    }

    [Fact]
    public void StartingShowsTheUpdateWindowThenEachNotificationForThisApp()
    {
        using (var server = new ResourceStandIn("update/version.txt=9.1.0.0", "notifications/visionmoviedirector/2301.html", "notifications/visionmoviedirector/2302.html",
            "notifications/another-app/2303.html"))
        {
            Assert.Equal(new[] { "update window", "files/notifications/visionmoviedirector/2301.html", "files/notifications/visionmoviedirector/2302.html", "none" },
                StartTests.InOwnDomain<StartTests.StartProbe>(probe => probe.CheckAtStart()).Skip(2).Select(s => s.Replace(server.Address, "")));
        }
    }
}

public partial class StartTests
{
    public partial class StartProbe
    {
        public string[] OpenTemplate(string folder)
        {
            VisionStart.SetUp();
            Frames(90);
            // the templates: the started editor's project, saved into two categories of the template library
            foreach (var name in new[] { "城市/街道.vscene", "校园/教室.vscene" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, "fsvs-template2", name)));
                ProjectSaver.SetSaveFileName(Path.Combine(folder, "fsvs-template2", name));
                ProjectSaver.SaveProject(false);
            }
            AddNamedAssets(EditorAssets.PanelAssets());
            var (panel, list, input, categories) = ResourcePanelTests.Panel<VisionTemplate>();
            panel.type = EvravelAssetType.Template;
            panel.gameObject.AddComponent<RemoteTemplateBrowser>();
            panel.gameObject.SetActive(true);
            Until(() => list.GetComponentsInChildren<VisionTemplate>().Length == 2);
            seen.Add(string.Join(" ", categories.options.Select(o => o.text)));
            var templates = list.GetComponentsInChildren<VisionTemplate>();
            seen.Add(string.Join(" ", templates.Select(t => t.loadedAssetInfo.name)));
            // once its address is resolved, the first click downloads the template, the second opens it
            var checker = templates[0].GetComponent<RemoteResourceLocalFileLoadableChecker>();
            Until(() => checker.Status == RemoteAssetStatus.NotDownloaded);
            Click(templates[0]);
            if (Until(() => checker.Status == RemoteAssetStatus.Ready)) seen.Add("downloaded");
            Click(templates[0]);
            return Frames(90) ? seen.ToArray() : new[] { error };
        }

        public string[] PlaceImages()
        {
            VisionStart.SetUp();
            Frames(90);
            AddNamedAssets(EditorAssets.PanelAssets());
            // the 2D editor's image prefab, and a 900x600 layer being edited
            var image = new GameObject("VisionImage", typeof(RectTransform), typeof(RawImage));
            image.SetActive(false);
            UiKit.Set(image.AddComponent<VisionImageBehaviour>(), "imgDisplayer", image.GetComponent<RawImage>());
            UiKit.Set(Resources.Load("Data/Data"), "Prefabs", new Component[] { image.GetComponent<VisionImageBehaviour>() });
            var layer = new GameObject("layer", typeof(RectTransform)).AddComponent<CanvasLayerCustom>();
            ((RectTransform)layer.transform).sizeDelta = new Vector2(900, 600);
            UiKit.Set(layer, "m_canvas", layer.gameObject.AddComponent<Canvas>());
            UiKit.Set(layer, "myTexts", new VisionTextBehaviour[0]);
            UiKit.Set(layer, "myImages", new VisionImageBehaviour[0]);
            layer.PrecheckComponents();
            UiKit.Set(UiKit.Get(typeof(CanvasLayerEditor), "Instance"), "activeCanvas", layer);
            // the layer's timeline row, and the editor UI's download window that the image download shows
            var row = UiKit.Add<Timeline_Canvaslayer>("layer row");
            row.gameObject.SetActive(false);
            UiKit.Set(layer, "referenceTimeline", row);
            var downloads = UiKit.Add<DownloaderGUI>("downloads");
            foreach (var text in new[] { "titleText", "tipsText" }) UiKit.Set(downloads, text, UiKit.Add<Text>(text, downloads.gameObject));
            UiKit.Set(downloads, "progressSlider", UiKit.Add<Slider>("progress", downloads.gameObject));
            foreach (var button in new[] { "Cancel", "Close" }) UiKit.Set(downloads, button, UiKit.Add<Button>(button, downloads.gameObject));
            // the image panel: the library's list, an item for each
            var panel = new GameObject("images", typeof(RectTransform));
            panel.SetActive(false);
            var provider = panel.AddComponent<ResourcesPanelAssetsProvider>();
            var search = UiKit.Add<VisionSearchField>("search", panel);
            UiKit.Set(search, "input", UiKit.Add<InputField>("input", search.gameObject));
            var dropdown = UiKit.Add<Dropdown>("categories", panel);
            dropdown.captionText = UiKit.Add<Text>("caption", dropdown.gameObject);
            UiKit.Set(provider, "keyworkInputField", search);
            UiKit.Set(provider, "categoryDropdown", dropdown);
            provider.onAssetsListLoaded.AddListener(() =>
            {
                foreach (var info in provider.ItemList) UiKit.Add<RemoteResourcePanelImageClip>(info.name, panel).SetItem(info);
            });
            panel.SetActive(true);
            Until(() => dropdown.options.Count == 3);
            provider.Refresh();
            Until(() => panel.GetComponentsInChildren<RemoteResourcePanelImageClip>().Length == 2);
            Frames(1);
            foreach (var clip in panel.GetComponentsInChildren<RemoteResourcePanelImageClip>()) Click(clip);
            Until(() => layer.GetComponentsInChildren<VisionImageBehaviour>(true).Length == 2);
            foreach (var placed in layer.GetComponentsInChildren<VisionImageBehaviour>(true).Select(i => i.referenceClip.data).OrderBy(d => d.Name, StringComparer.Ordinal))
                seen.Add(placed.Name + " " + placed.Size.x + "x" + placed.Size.y);
            return error == null ? seen.ToArray() : new[] { error };
        }

        public string[] DownloadUpdate()
        {
            StartWithGlobalCanvas();
            string saved = Path.Combine(Storage.DocumentRoot, "am3d_update.exe");
            File.Delete(saved);
            // the check at start-up opens the window: closed, then Help > 检查更新 and the window's update button
            var window = VisionGlobalCanvas.UpgradeWindow;
            Until(() => window.gameObject.activeSelf);
            Frames(1);
            ((Button)UiKit.Get(window, "cancelButton")).onClick.Invoke();
            new MovieDirectorMenuData().MainMenus["帮助"].MenuGroup[1].First(i => i.Name == "检查更新").Action();
            Until(() => window.gameObject.activeSelf);
            ((Button)UiKit.Get(window, "updateButton")).onClick.Invoke();
            // before the installer would start (a second after the download)
            if (Until(() => File.Exists(saved) && new FileInfo(saved).Length == 200000)) seen.Add(File.ReadAllText(saved));
            File.Delete(saved);
            return error == null ? seen.ToArray() : new[] { error };
        }

        public string[] CheckAtStart()
        {
            StartWithGlobalCanvas();
            var update = VisionGlobalCanvas.UpgradeWindow;
            if (Until(() => update.gameObject.activeSelf)) seen.Add("update window");
            update.Deactive();
            var notification = VisionGlobalCanvas.TelvarelNotification;
            for (int i = 0; i < 3; i++)
            {
                seen.Add(Until(() => notification.gameObject.activeSelf) ? ((Browser)UiKit.Get(notification, "browser")).Url : "none");
                notification.Deactive();
            }
            return error == null ? seen.ToArray() : new[] { error };
        }

        // the started editor and the global canvas, with the windows it makes from their prefabs
        void StartWithGlobalCanvas()
        {
            VisionStart.SetUp();
            Frames(90);
            var upgrade = Prefab<UpdateCheckWindow>("UpgradeWindow");
            UiKit.Set(upgrade, "browser", UiKit.Add<Browser>("browser", upgrade.gameObject));
            foreach (var button in new[] { "updateButton", "cancelButton" }) UiKit.Set(upgrade, button, UiKit.Add<Button>(button, upgrade.gameObject));
            var download = UiKit.Add<UpdateDownloadWindow>("download", upgrade.gameObject);
            UiKit.Set(download, "title", UiKit.Add<Text>("title", download.gameObject));
            UiKit.Set(download, "progress", UiKit.Add<Slider>("progress", download.gameObject));
            UiKit.Set(download, "cancel", UiKit.Add<Button>("cancel", download.gameObject));
            UiKit.Set(upgrade, "downloadPanel", download);
            var notification = Prefab<EvravelNotificationWindow>("notificationWindow");
            UiKit.Set(notification, "browser", UiKit.Add<Browser>("browser", notification.gameObject));
            AddNamedAssets(upgrade.gameObject, notification.gameObject, Prefab<EvravelLoginWindow>("LoginWindow").gameObject);
            var canvas = new GameObject("[Global Canvas]", typeof(RectTransform)).AddComponent<VisionGlobalCanvas>();
            UiKit.Set(canvas, "maskGraphic", UiKit.Add<UnityEngine.UI.Image>("mask", canvas.gameObject));
        }

        static T Prefab<T>(string name) where T : Component
        {
            var prefab = new GameObject(name, typeof(RectTransform));
            prefab.SetActive(false);
            Object.DontDestroyOnLoad(prefab);
            return prefab.AddComponent<T>();
        }

        static void AddNamedAssets(params Object[] assets)
        {
            var data = Resources.Load("Data/Data");
            UiKit.Set(data, "NamedAssets", ((Object[])UiKit.Get(data, "NamedAssets")).Concat(assets).ToArray());
        }

        static void Click(Component item)
        {
            ExecuteEvents.Execute(item.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        // frames until done, with time for the stand-in's answers
        bool Until(Func<bool> done)
        {
            for (int i = 0; i < 600 && error == null && !done(); i++)
            {
                EngineLoop.RunFrame(1 / 30f);
                System.Threading.Thread.Sleep(5);
            }
            return done();
        }
    }
}
