/*
 * Drives the started editor through four jobs against a ResourceStandIn serving files from its
 * Folder: the home page's template library, the image panel placing pictures on a canvas layer,
 * the Help menu's update download, and the update window and notifications shown at start-up. Each
 * test prepares files, runs one StartProbe method through StartTests.InOwnDomain, and compares the
 * strings that method adds to seen, or the single error it returns instead. Every probe method
 * starts with VisionStart.SetUp and 90 frames, then steps the engine through Until, which polls a
 * condition frame by frame while the server answers.
 */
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
// with the resource stand-in.
[Collection("UnityEngine loop")]
public class StartedResourceJobsTests
{
    [Fact]
    public void TheTemplatePageListsTheTemplateLibraryAndASecondClickOpensATemplateInANewEditor()
    {
        using (var server = new ResourceStandIn())
        {
            // The start lines appear twice: once at SetUp and again after the second template
            // click opens a new editor. The categories show a leading option and then the two
            // folders the probe saved into, and the templates show the two saved file names.
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "全部 城市 校园", "街道 教室", "downloaded",
                "Editor started", "Runtime Editor Init Finished" }, StartTests.InOwnDomain<StartTests.StartProbe>(probe => probe.OpenTemplate(server.Folder)));
        }
    }

    [Fact]
    public void TwoImagesOfTheImagePanelGoOntoTheEditedCanvasLayerWithTheirSizesAndOneWhoseDeleteIsUndoneStays()
    {
        // this version is current: no update window over the view
        using (var server = new ResourceStandIn("update/version.txt=1.1.8"))
        {
            // Writes blank PNGs of known sizes into fsv.image subfolders so the panel's sizes can
            // be checked: 人物/男孩 at 120x80 and 道具/椅子 at 200x150.
            foreach (var (name, width, height) in new[] { ("人物/男孩", 120, 80), ("道具/椅子", 200, 150) })
            {
                Directory.CreateDirectory(Path.Combine(server.Folder, "fsv.image", Path.GetDirectoryName(name)));
                using (var picture = new System.Drawing.Bitmap(width, height)) picture.Save(Path.Combine(server.Folder, "fsv.image", name + ".png"));
            }
            // Names are sorted ordinally, so 椅子 (U+6905) comes before 男孩 (U+7537). The drag from
            // (400, 300) to (440, 320) is expected to leave the image at (40, 20).
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "椅子 200x150", "男孩 120x80", "moved (40.00, 20.00)", "kept" }, StartTests.InOwnDomain<StartTests.StartProbe>(probe => probe.PlaceImages()));
        }
    }

    [Fact]
    public void HelpCheckUpdateWithANewerVersionDownloadsTheInstaller()
    {
        // A 200000-character body lets the probe tell a complete download from a partial one by
        // its length.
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
            // Skip(2) drops the start-up lines, and removing server.Address leaves only the path
            // each notification browser opened. The another-app file is never shown, so the third
            // wait records none.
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
                // The directory must exist before SaveProject writes the editor's current project
                // under each name.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, "fsvs-template2", name)));
                ProjectSaver.SetSaveFileName(Path.Combine(folder, "fsvs-template2", name));
                ProjectSaver.SaveProject(false);
            }
            // back on the home page, its template page opened; the home page opens the editor half a second after it
            // opens, so its frames here are short
            UiKit.Call(typeof(Vision.MovieDirector.Editor), "BackHomepage");
            // With frames of 1/5000 s, the 600 frames Until allows add up to only 0.12 s of engine
            // time. That is well short of the half second after which the home page opens the
            // editor.
            const float quick = 1 / 5000f;
            Until(() => GameObject.Find("[Home Page]") != null, quick);
            var panel = GameObject.Find("[Home Page]").GetComponentInChildren<EvravelAssetPanel>(true);
            panel.gameObject.SetActive(true);
            Until(() => panel.GetComponentsInChildren<VisionTemplate>().Length == 2, quick);
            seen.Add(string.Join(" ", ((Dropdown)UiKit.Get(panel, "categories")).options.Select(o => o.text)));
            var templates = panel.GetComponentsInChildren<VisionTemplate>();
            seen.Add(string.Join(" ", templates.Select(t => t.loadedAssetInfo.name)));
            // once its address is resolved, the first click downloads the template, the second opens it
            var checker = templates[0].GetComponent<RemoteResourceLocalFileLoadableChecker>();
            // Clicking is delayed until NotDownloaded appears, which is when the template's
            // address has been resolved.
            Until(() => checker.Status == RemoteAssetStatus.NotDownloaded, quick);
            Click(templates[0]);
            if (Until(() => checker.Status == RemoteAssetStatus.Ready, quick)) seen.Add("downloaded");
            Click(templates[0]);
            // The last 90 frames let the editor opened by the second click start, which adds its
            // two start lines.
            return Frames(90) ? seen.ToArray() : new[] { error };
        }

        public string[] PlaceImages()
        {
            VisionStart.SetUp();
            Frames(90);
            var layer = EditNewLayer();
            // the editor UI's image panel, its tab chosen: the library's list, an item for each
            var panel = GameObject.Find("[Editor Canvas]").GetComponentInChildren<ResourcesPanelAssetsProvider>(true);
            // Refresh is called only after the three category options have arrived, so the list is
            // built from the library's categories.
            Until(() => ((Dropdown)UiKit.Get(panel, "categoryDropdown")).options.Count == 3);
            panel.Refresh();
            Until(() => panel.GetComponentsInChildren<RemoteResourcePanelImageClip>().Length == 2);
            Frames(1);
            foreach (var clip in panel.GetComponentsInChildren<RemoteResourcePanelImageClip>()) Click(clip);
            Until(() => layer.GetComponentsInChildren<VisionImageBehaviour>(true).Length == 2);
            // Each placed image's clip data is sorted by name, so the recorded order does not
            // depend on click or hierarchy order.
            foreach (var placed in layer.GetComponentsInChildren<VisionImageBehaviour>(true).Select(i => i.referenceClip.data).OrderBy(d => d.Name, StringComparer.Ordinal))
                seen.Add(placed.Name + " " + placed.Size.x + "x" + placed.Size.y);
            // a drag on an image moves it
            var image = layer.GetComponentInChildren<VisionImageBehaviour>();
            // The same event goes to all three drag handlers; the offset between pressPosition and
            // position is (40, 20).
            var drag = new PointerEventData(EventSystem.current) { pressPosition = new Vector2(400, 300), position = new Vector2(440, 320) };
            image.OnBeginDrag(drag);
            image.OnDrag(drag);
            image.OnEndDrag(drag);
            seen.Add("moved " + image.Rect.anchoredPosition);
            // the moved image deleted by the layer editor, the delete undone with the toolbar, then the other one
            // deleted: the first stays
            var layerEditor = VisionEditor.Editor.Get<CanvasLayerEditor>();
            // Setting the layer editor's selection directly chooses what Delete removes.
            var selection = (CanvasLayerSelection)UiKit.Get(layerEditor, "selection");
            selection.objects = new Object[] { image };
            layerEditor.Delete();
            Frames(2);
            ((Button)UiKit.Get(Object.FindObjectOfType<EditorButtons>(), "Undo")).OnPointerClick(UiKit.Pointer());
            Frames(2);
            // Without includeInactive only active images are searched. This finds the other image
            // whether or not the undo restored the first one.
            selection.objects = new Object[] { layer.GetComponentsInChildren<VisionImageBehaviour>().Single(i => i != image) };
            layerEditor.Delete();
            Frames(2);
            // Checking image != null covers an image that was destroyed as well as one that is
            // only hidden.
            seen.Add(image != null && image.gameObject.activeSelf ? "kept" : "lost");
            return error == null ? seen.ToArray() : new[] { error };
        }

        public string[] DownloadUpdate()
        {
            VisionStart.SetUp();
            Frames(90);
            // Any earlier installer is deleted so that only this run's download can satisfy the
            // later wait.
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
            VisionStart.SetUp();
            Frames(90);
            var update = VisionGlobalCanvas.UpgradeWindow;
            // The update window is closed first, because the notifications are awaited after it.
            if (Until(() => update.gameObject.activeSelf)) seen.Add("update window");
            update.Deactive();
            var notification = VisionGlobalCanvas.TelvarelNotification;
            // There are three waits for two notifications. The third should run out and record
            // none, showing nothing more is shown for this app.
            for (int i = 0; i < 3; i++)
            {
                seen.Add(Until(() => notification.gameObject.activeSelf) ? ((Browser)UiKit.Get(notification, "browser")).Url : "none");
                // Each notification is closed so the next one can appear.
                notification.Deactive();
            }
            return error == null ? seen.ToArray() : new[] { error };
        }

        static void Click(Component item)
        {
            // A fresh PointerEventData on the current EventSystem is all that a plain click
            // handler receives here.
            ExecuteEvents.Execute(item.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        // frames until done, with time for the stand-in's answers
        bool Until(Func<bool> done, float frame = 1 / 30f)
        {
            // The loop stops after 600 frames, once error is set, or as soon as done holds. At the
            // default 1/30 s that is up to 20 s of engine time, with 5 ms of real time slept per
            // frame.
            for (int i = 0; i < 600 && error == null && !done(); i++)
            {
                EngineLoop.RunFrame(frame);
                System.Threading.Thread.Sleep(5);
            }
            // done is evaluated once more, so the result reports whether the condition holds now,
            // whatever ended the loop.
            return done();
        }
    }
}
