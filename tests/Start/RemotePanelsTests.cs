using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using v3dCharacter.Character;
using Xunit;

// The remote panels of the started editor, each reached through its tab, listing their libraries (fsv.<n>) from
// the resource stand-in.
[Collection("UnityEngine loop")]
public class RemotePanelsTests
{
    // The remote 3D objects: two models and twenty other files in two categories, 21 a page; a model dragged before it
    // is downloaded is not placed (the harmless mistake), a click downloads it under its MD5, a drop places it.
    [Fact]
    public void TheRemoteModelPanelPagesFiltersDownloadsDropsAndSearches()
    {
        using (var server = Serve(Enumerable.Range(0, 20).Select(i => "fsv.0/杂物/a" + i.ToString("00") + ".bin").ToArray()))
        {
            foreach (var name in new[] { "家具/椅子", "家具/桌子" })
            {
                using (var model = new Ionic.Zip.ZipFile())
                {
                    model.AddEntry("model.obj", "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n# " + name);
                    model.Save(server.Put("fsv.0/" + name + ".zip", ""));
                }
            }
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "全部 家具 杂物", "2/2 a19", "桌子 椅子", "placed 0", "md5 ok", "椅子", "empty tip" },
                StartTests.InOwnDomain<StartTests.StartProbe>(probe => probe.RemoteModels()));
        }
    }

    // A remote audio's add button does nothing before its file is there (the harmless mistake); clicked, it is
    // downloaded and added onto the timeline. A remote character clicked and dragged goes into the scene; a remote sky
    // clicked twice (download, then put on) is the cameras' sky. Each file is new to the download cache.
    [Fact]
    public void ARemoteAudioGoesOntoTheTimelineACharacterIntoTheSceneAndASkyOn()
    {
        string run = System.Guid.NewGuid().ToString();
        using (var server = Serve("fsv.3/角色/hero.vcab=" + run, "fsv.3/角色/girl.vcab=girl", "fsv.1/夜/night.bundle=night " + run, "fsv.1/昼/day.bundle=day"))
        {
            // a few samples more or less: a file new to the cache, of the same length to the hundredth
            int more = new System.Random().Next(8);
            foreach (var (name, seconds) in new[] { ("鼓", 2), ("笛", 1) }) File.WriteAllBytes(server.Put("fsv.2/音乐/" + name + ".wav", ""), AudioFileImportTests.Wav(8000, 8000 * seconds + more));
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "笛 鼓", "added 0", "鼓 2.00", "hero", "night" },
                StartTests.InOwnDomain<StartTests.StartProbe>(probe => probe.RemoteAudioCharacterSky(server.Folder)));
        }
    }

    // the stand-in with the files, and the libraries of the editor and its local panels, empty
    static ResourceStandIn Serve(params string[] files)
    {
        var server = new ResourceStandIn(files);
        foreach (var library in new[] { "fsv.model", "model3d", "fsv.skybox" }) Directory.CreateDirectory(Path.Combine(server.Folder, library));
        return server;
    }
}

public partial class StartTests
{
    public partial class StartProbe
    {
        public string[] RemoteModels()
        {
            var panel = Remote<RemoteResourcePanel3DObjects>("objects");
            Until(() => Items(panel).Length == 21);
            var categories = (Dropdown)UiKit.Get(panel, "categories");
            seen.Add(string.Join(" ", categories.options.Select(o => o.text)));
            var page = (VisionPageProvider)UiKit.Get(panel, "page");
            Click((Button)UiKit.Get(page, "next"));
            Until(() => Items(panel).Length == 1);
            seen.Add(((Text)UiKit.Get(page, "pageText")).text + " " + Names(panel));
            categories.value = 1;
            Until(() => Items(panel).Length == 2);
            seen.Add(Names(panel));
            Drag(Items(panel)[0]);
            Frames(10);
            seen.Add("placed " + VAEditor.SceneObjectMonos.Count);
            var chair = Items(panel)[1];
            Click(chair);
            Until(() => chair.GetComponent<RemoteResourceLocalFileLoadableChecker>().Status == RemoteAssetStatus.Ready);
            string file = chair.GetLocalFileName();
            if (Path.GetFileName(file) == chair.loadedAssetInfo.md5 && CryptographyUtil.GetMD5(file).ToLowerInvariant() == chair.loadedAssetInfo.md5) seen.Add("md5 ok");
            Drag(chair);
            Until(() => VAEditor.SceneObjectMonos.Count == 1);
            seen.AddRange(VAEditor.SceneObjectMonos.Select(m => m.name));
            var input = (InputField)UiKit.Get(UiKit.Get(panel, "keywordField"), "input");
            input.text = "沙发";
            input.onEndEdit.Invoke(input.text);
            Until(() => Items(panel).Length == 0);
            if (((GameObject)UiKit.Get(panel, "emptyListTips")).activeSelf) seen.Add("empty tip");
            // the panel's own note on an empty answer
            if (error == "找到了 0 个对象") error = null;
            return Frames(5) ? seen.ToArray() : new[] { error };
        }

        public string[] RemoteAudioCharacterSky(string folder)
        {
            var audio = Remote<RemoteResourcePanelAudio>("audio");
            Until(() => Items(audio).Length == 2);
            seen.Add(Names(audio));
            var drum = Items(audio)[1];
            var add = (Button)UiKit.Get(drum, "add");
            Click(add);
            seen.Add("added " + Object.FindObjectsOfType<AudioBehaviourLocalAudio>().Length);
            Until(() => drum.GetComponent<RemoteResourceLocalFileLoadableChecker>().Status == RemoteAssetStatus.NotDownloaded);
            Click(drum);
            Until(() => add.interactable);
            Click(add);
            Until(() => Object.FindObjectsOfType<AudioBehaviourLocalAudio>().Length == 1);
            var added = Object.FindObjectsOfType<AudioBehaviourLocalAudio>().Single().reference;
            seen.Add(added.AudioName + " " + added.length.ToString("F"));

            // the character's bundle: its model with a head
            var model = new GameObject("Character", typeof(Animator));
            new GameObject("Head").transform.SetParent(model.transform, false);
            AssetBundle.Put(File.ReadAllBytes(Path.Combine(folder, "fsv.3", "角色", "hero.vcab")), AssetBundle.Create("hero").Add("Character", model).Add("data", ScriptableObject.CreateInstance<CharacterDataObject>()));
            var characters = Remote<RemoteResourcePanelCharacter>("character", false);
            Until(() => Items(characters).Length == 2);
            Frames(1);
            var hero = Items(characters)[1];
            Click(hero);
            Until(() => hero.GetComponent<RemoteResourceLocalFileLoadableChecker>().Status == RemoteAssetStatus.Ready);
            Drag(hero);
            Until(() => Object.FindObjectOfType<CharacterBehaviour>() != null);
            seen.Add(Object.FindObjectOfType<CharacterBehaviour>().name);

            AssetBundle.Put(File.ReadAllBytes(Path.Combine(folder, "fsv.1", "夜", "night.bundle")), AssetBundle.Create("night").Add("night", new Material(Shader.Find("Skybox/6 Sided")) { name = "night" }));
            var skies = Remote<RemoteResourcePanelSkybox>("skybox", false);
            Until(() => Items(skies).Length == 2);
            var night = Items(skies)[0];
            var checker = night.GetComponent<RemoteResourceLocalFileLoadableChecker>();
            Until(() => checker.Status == RemoteAssetStatus.NotDownloaded);
            Click(night);
            Until(() => checker.Status == RemoteAssetStatus.Ready);
            Click(night);
            Until(() => RenderSettings.skybox != null);
            seen.Add(Camera.main.GetComponent<Skybox>().material.name);
            return Frames(5) ? seen.ToArray() : new[] { error };
        }

        // the remote panel under the local panel of the tab chosen (in an editor started first)
        T Remote<T>(string tab, bool start = true) where T : EvravelAssetPanel
        {
            if (start)
            {
                VisionStart.SetUp();
                Frames(90);
            }
            Tab(tab);
            return GameObject.Find("[Resources]").GetComponentInChildren<T>();
        }

        static EvravelAssetPanelClip[] Items(EvravelAssetPanel panel) => panel.GetComponentsInChildren<EvravelAssetPanelClip>();

        static string Names(EvravelAssetPanel panel) => string.Join(" ", Items(panel).Select(i => i.loadedAssetInfo.name));

        // a drag from the item into the view
        static void Drag(Component item)
        {
            ExecuteEvents.Execute(item.gameObject, UiKit.Pointer(), ExecuteEvents.beginDragHandler);
            ExecuteEvents.Execute(item.gameObject, UiKit.Pointer(), ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(item.gameObject, UiKit.Pointer(), ExecuteEvents.endDragHandler);
        }
    }
}
