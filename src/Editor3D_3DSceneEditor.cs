/*
 * Manages a static 3D scene held under a VisionStaticObject root. Each frame it turns clicks in
 * the view into a selection by raycasting against the root's children, and it places dropped files
 * at a point under the cursor. It also packs the scene as a zip of the scene JSON plus the local
 * files the scene references by md5. Export writes that zip to a path the user chooses, while
 * SaveStaticSceneToStream and SaveToTemp write it to a stream. Imports run as coroutines that pass
 * each file to a loader chosen by SceneSourceType. Only GetStaticColliders creates root when it is
 * missing; the other members expect InitEditorDetails to have run already.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using UnityEngine;
using Object = UnityEngine.Object;
using Utility = Vision.MovieDirector.Editor.Utility;

public class Editor3D_3DSceneEditor : editorbase
{
    /// <summary>
    /// Container for every static scene element; created by InitEditorDetails and read by
    /// selection, drop, save and export.
    /// </summary>
    public VisionStaticObject root;

    public Editor3D_3DSceneEditor()
    {
        this.EditorName = "3D静态场景编辑器";
    }

    /// <summary>
    /// Creates the scene container under the editor scene root and opens an entry stage in it.
    /// GetStaticColliders also calls this whenever root is missing.
    /// </summary>
    internal void InitEditorDetails()
    {
        GameObject base_3d_stage = new GameObject("[Static Scene]");
        base_3d_stage.transform.SetParent(VAEditor.Scene.Root.Root.transform);

        root = base_3d_stage.AddComponent<VisionStaticObject>();
        root.CreateEntryStage();
    }

    /// <summary>
    /// On a click while the pointer is over the 3D mask graphic, raycasts only against root's
    /// children. A hit selects the object and shows the handles, and a click that hits nothing
    /// clears the selection and hides them. Either way the level-art editor is told that the
    /// selection changed.
    /// </summary>
    public override void Run()
    {
        VAEditor.StopRaycastSelectForAwhile();
        if (VisionMaskGraphic3D.pointerStay && UserInputUtility.Click)
        {
            var children = root.ListChildren();
            var rays = VisionRaycastHelper.RayCastAll<ExposedTransform>(UserInputUtility.mainCameraToScreenPointRay, children);
            if(rays.Count >0)
            {
                TalbevikDebug.LogEditor(string.Format("hits {0}",rays.Count),TalbevikDebugLogType.Normal_5);
                // The first element of the RayCastAll result is taken as the chosen object, so the
                // order that helper returns decides which object wins when several overlap.
                var found = rays[0];
                VAEditor.SetActiveGameObject(found.item.gameObject);
                Editor3D_LevelArt.lastEditor.onSelectionStateChanged();
                Editor3D_LevelArt.lastEditor.SetHandleVisible(true);
            }else
            {
                VAEditor.SetActiveGameObject(null);
                Editor3D_LevelArt.lastEditor.onSelectionStateChanged();
                Editor3D_LevelArt.lastEditor.SetHandleVisible(false);
            }
        }
    }

    protected override void onSetActived()
    {
        
    }

    protected override void onSetDeactived()
    {
        
    }

    /// <summary>
    /// Chooses a placement point under the cursor, then imports the file as a zip and parents the
    /// result under root at that point.
    /// </summary>
    internal void Drop(string file)
    {
        Vector3 point;
        point = default(Vector3);
        var ray = UserInputUtility.mainCameraToScreenPointRay;
        RaycastHit hitInfo;
        // A physics hit wins. Otherwise the distance along the ray to the ground is used, capped
        // at 20, or 2 when the ground is missed. Example: ground 35 away gives a point 20 along
        // the ray; ground 7 away gives 7.
        var hited = Physics.Raycast(ray, out hitInfo);
        if (hited)
        {
            point = hitInfo.point;
        }
        else
        {
            float dis = 2;
            float dpMax;
            if (CharacterDeployHelper.Ground.Raycast(ray, out dpMax))
            {
                if (dpMax > 20)
                {
                    dis = 20;
                }
                else
                {
                    dis = dpMax;
                }
            }
            else
            {
                dis = 2;
            }
            point = ray.GetPoint(dis);
        }

        // The tick count keeps successive drops apart, and the same name is passed to the importer
        // and then set on the imported object.
        string preferName = $"static_{DateTime.Now.Ticks}";
        // The callback runs once the import completes. It uses point and hited as captured at drop
        // time, not a fresh raycast.
        Vision.MovieDirector.Editor.Importer.importor.ImportFile(file, (go) =>
        {
            go.name = preferName;
            var visionSceneElement = go.AddComponent<VisionStaticSceneElement>();
            visionSceneElement.SetFile(file);
            go.transform.SetParent(root.transform);
            go.transform.position = point;
            Debug.Log($"{point} hitted:{hited}");
            // Orientation is reset so the object's up axis matches world up, and its scale to one,
            // before root registers it.
            go.transform.up = Vector3.up;
            go.transform.localScale = Vector3.one;
            root.PushNew (visionSceneElement);

        }, preferName, "zip");
    }

    /// <summary>
    /// True when any non-null Element entry has a non-empty md5, or any Stage has a child that
    /// does. Null entries and other types add nothing, so an empty reference list gives false.
    /// </summary>
    internal bool hasToSave()
    {
        return (from md5 in root.Reference.objects.SelectMany((inf) =>
        {
            if (inf == null)
            {
                return new string[0];
            }
            switch (inf.Type)
            {
                case VisionStaticObjectType.Element:
                    return new string[] { inf.md5 };
                case VisionStaticObjectType.Stage:
                    return inf.children.Select((c) => { return c.md5; });
                default:
                    return new string[0];
            }
        })
                where !string.IsNullOrEmpty(md5)
                select md5).Any();
    }

    /// <summary>
    /// Flushes root so the reference file on disk is current, then zips it as StaticScene.json,
    /// with each referenced file stored as dependence/&lt;md5&gt;.
    /// </summary>
    internal void SaveStaticSceneToStream(Stream s)
    {
        var temp = Path.GetTempFileName();
        root.OnSaveFlush();

        var static_scene = root.Reference.Path;

        ZipFile file = new ZipFile();
        file.AddFile(static_scene).FileName = "StaticScene.json";

        var filesToExport = from md5 in root.Reference.objects.SelectMany((inf) =>
        {
            if (inf == null)
            {
                return new string[0];
            }
            switch (inf.Type)
            {
                case VisionStaticObjectType.Element:
                    return new string[] { inf.md5 };
                case VisionStaticObjectType.Stage:
                    return inf.children.Select((c) => { return c.md5; });
                default:
                    return new string[0];
            }
        })
                            where !string.IsNullOrEmpty(md5)
                            select md5;

        // Deduplicates by resolved local path. When two md5 values map to the same file, it is
        // stored once, under the first md5 seen.
        var hasAdded = new List<string>();
        foreach (var file01 in filesToExport)
        {
            if (!string.IsNullOrEmpty(file01))
            {
                var realy = ProjectSaver.md52LocalFile(file01);
                if (!hasAdded.Contains(realy))
                {
                    hasAdded.Add(realy);
                    file.AddFile(realy).FileName = string.Format("dependence/{0}", file01);
                }
            }
        }

        // Writes the archive into s and flushes it; s stays open and belongs to the caller.
        file.Save(s);
        file.Save();
        s.Flush();
    }

    /// <summary>
    /// Builds the same archive as SaveStaticSceneToStream but writes it into a new MemoryStream,
    /// which the caller then owns.
    /// </summary>
    internal Stream SaveToTemp()
    {
        var temp = Path.GetTempFileName();
        root.OnSaveFlush();

        var static_scene = root.Reference.Path;

        ZipFile file = new ZipFile();
        file.AddFile(static_scene).FileName = "StaticScene.json";

        var filesToExport = from md5 in root.Reference.objects.SelectMany((inf) =>
        {
            if (inf == null)
            {
                return new string[0];
            }
            switch (inf.Type)
            {
                case VisionStaticObjectType.Element:
                    return new string[] { inf.md5 };
                case VisionStaticObjectType.Stage:
                    return inf.children.Select((c) => { return c.md5; });
                default:
                    return new string[0];
            }
        })
                            where !string.IsNullOrEmpty(md5)
                            select md5;

        var hasAdded = new List<string>();
        foreach (var file01 in filesToExport)
        {
            if (!string.IsNullOrEmpty(file01))
            {
                var realy = ProjectSaver.md52LocalFile(file01);
                if (!hasAdded.Contains(realy))
                {
                    hasAdded.Add(realy);
                    file.AddFile(realy).FileName = string.Format("dependence/{0}", file01);
                }
            }
        }
        var ms = new MemoryStream();
        file.Save(ms);
        return ms;
    }

    /// <summary>
    /// Creates root on demand, so collider queries work before the editor has been set up.
    /// </summary>
    internal IEnumerable<IVisionRaycastObject> GetStaticColliders()
    {
        if (!root)
        {
            InitEditorDetails();
        }
        return root.ComputeColliders();
    }

    /// <summary>
    /// Asks for a .vmap path, and an empty answer counts as a cancel. Any exception while flushing,
    /// zipping or saving is shown to the user and logged instead of propagating.
    /// </summary>
    internal void ExportStaticScene()
    {
        MovieDirectorMenu.CloseMenu();
        var saveName = SFB.StandaloneFileBrowser.SaveFilePanel("", "", "万彩3D场景", "vmap");
        if (string.IsNullOrEmpty(saveName))
        {
            onCancelSaveFile();
        }
        else
        {
            try
            {
                root.OnSaveFlush();

                var static_scene = root.Reference.Path;

                ZipFile file = new ZipFile();
                file.AddFile(static_scene).FileName = "StaticScene.json";

                var list = root.Reference.objects;

                var filesToExport = from md5 in list.SelectMany((inf) =>
                {
                    if (inf == null)
                    {
                        return new string[0];
                    }
                    switch (inf.Type)
                    {
                        case VisionStaticObjectType.Element:
                            return new string[] { inf.md5 };
                        case VisionStaticObjectType.Stage:
                            return inf.children.Select((c) => { return c.md5; });
                        default:
                            return new string[0];
                    }
                })
                                    where !string.IsNullOrEmpty(md5)
                                    select md5;

                var hasAdded = new List<string>();
                foreach (var file01 in filesToExport)
                {
                    if (!string.IsNullOrEmpty(file01))
                    {
                        var realy = ProjectSaver.md52LocalFile(file01);
                        if (!hasAdded.Contains(realy))
                        {
                            hasAdded.Add(realy);
                            file.AddFile(realy).FileName = string.Format("dependence/{0}", file01);
                        }
                    }
                }


                file.Save(saveName);

                onFinishedExport(saveName);
            }
            catch (Exception e)
            {
                MessageBox.Show("导出失败,请联系技术", "通知");
                TalbevikDebug.LogException(e);
            }
        }
    }

    /// <summary>
    /// Loads one file additively into this editor's root inside a coroutine, passing stageName on
    /// to the loader.
    /// </summary>
    internal void ImportStaticScene(string vmapFile, string stageName, SceneSourceType type = SceneSourceType.Unknow)
    {
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(loadSceneFileAsync(vmapFile, stageName, root, type));
    }

    /// <summary>
    /// Lets the user pick a single .vmap file. The target is any VisionStaticObject found in the
    /// scene, or else the one from Evravel3DObjectResourceUnit after CheckEnv, not this editor's
    /// root field.
    /// </summary>
    internal void ImportStaticScene()
    {
        MovieDirectorMenu.CloseMenu();
        var openFiles = SFB.StandaloneFileBrowser.OpenFilePanel("导入VMAP", "", "vmap", false);
        if (openFiles == null || openFiles.Length == 0)
        {
            onCancelImportFile();
            return;
        }
        var root = Object.FindObjectOfType<VisionStaticObject>();
        if (root == null)
        {
            Evravel3DObjectResourceUnit.CheckEnv();
            root = Evravel3DObjectResourceUnit.root.RawComponent<VisionStaticObject>();
        }

        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(RestoreFilesAsync(openFiles, root));
    }

    /// <summary>
    /// If root already holds a stage and the prompt is not suppressed, asks whether to unload it
    /// and waits frame by frame until the dialog answers. The answer is stored in settings and
    /// reused on later loads.
    /// </summary>
    private static IEnumerator loadSceneFileAsync(string filename,string stageName ,VisionStaticObject root, SceneSourceType type = SceneSourceType.Unknow)
    {
        if (root.ContainsNotNullStage())
        {
            if (!Vision.MovieDirector.Editor.Setting.ignoreShowClearStageNotificateOnLoadStage)
            {
                bool wait = true;
                Action<bool, bool> result = (yes, checkbox) =>
                {
                    wait = false;
                    // The ignore flag is the inverse of the checkbox, so leaving the box ticked
                    // keeps the prompt for the next load.
                    Vision.MovieDirector.Editor.Setting.ignoreShowClearStageNotificateOnLoadStage = !checkbox;
                    Vision.MovieDirector.Editor.Setting.ClearStageOnLoadStage = yes;
                };
                MessageBox_YesNoToggle.Show("是否卸载当前场景(3D场景)", "下次继续显示此弹窗", true, "", result);
                while (wait)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            // Clearing follows the stored setting, even when the prompt was skipped.
            if (Vision.MovieDirector.Editor.Setting.ClearStageOnLoadStage)
            {
                yield return root.Clear();
            }
        }

        // An empty filename ends the coroutine here, after any clearing above.
        if (string.IsNullOrEmpty(filename))
        {
            yield break;
        }
        // With Unknow, the type is taken from the extension: .vscene in any case gives Vscene, and
        // everything else gives VMap.
        if(type == SceneSourceType.Unknow)
        {
            var extension = Path.GetExtension(filename);
            type = GetLoadedTypeFor(extension);
        }
        var loader = SceneLoaderAttribute.GetLoader(type);
        if (loader != null)
        {
            yield return loader.loadAdditveStaticSceneAsync(filename, root, stageName);
        }
        else
        {
            TalbevikCor.Win32.MessageBox.Show(string.Format("不支持的类型({0}),未能导入:{1}", type, filename));
        }
        Utility.ClearProgressBar();
    }

    /// <summary>
    /// The extension is lower-cased first, so .VSCENE and .vscene both map to Vscene, and the form
    /// without a dot is accepted too. A null or empty extension gives VMap.
    /// </summary>
    private static SceneSourceType GetLoadedTypeFor(string extension)
    {
        if(string.IsNullOrEmpty(extension))
        {
            return SceneSourceType.VMap;
        }
        extension = extension .ToLower ();
        switch(extension)
        {
            case "vscene":
            case ".vscene":
                return SceneSourceType.Vscene;
            default:
                return SceneSourceType.VMap;
        }
    }

    /// <summary>
    /// Loads the files one after another, waiting for each loader to finish before the next. Files
    /// whose loader ran count as successes, and only files with no loader count as errors.
    /// </summary>
    private static IEnumerator RestoreFilesAsync(string[] openFiles, VisionStaticObject root)
    {
        var length = openFiles.Length;

        int errors = 0, finish = 0;
        for (int i = 0; i < length; i++)
        {
            var item = openFiles[i];
            var type = GetTypeFromFile(item);
            var loader = SceneLoaderAttribute.GetLoader(type);
            if (loader != null)
            {
                yield return loader.loadAdditveStaticSceneAsync(item, root, "");
                finish++;
            }else
            {
                TalbevikCor.Win32.MessageBox.Show(string.Format("不支持的类型({0}),未能导入:{1}", type, item));
                errors++;
            }
        }

        Utility.ClearProgressBar();
        // The callback given with the summary dialog moves the view focus to root.
        MessageBox.Show(string.Format("导入完成,成功:{0},失败:{1}",finish, errors), "VMAP导入通知", () =>
        {
            ViewTool_UserKeys.SetFocusTarget(root);
        });
    }

    /// <summary>
    /// Matches exactly four spellings of .vmap. Other casings, such as .vMAP, and every other
    /// extension give Unknow, unlike the case-insensitive GetLoadedTypeFor.
    /// </summary>
    private static SceneSourceType GetTypeFromFile(string file)
    {
        var ext = Path.GetExtension(file);
        switch (ext)
        {
            case ".VMAP":
            case ".Vmap":
            case ".VMap":
            case ".vmap":
                return SceneSourceType.VMap;
            default:
                return SceneSourceType.Unknow;
        }
    }

    private static void onCancelImportFile()
    {
        MessageBox.Show("用户取消导入3D场景", "通知");
    }

    private void onFinishedExport(string savename)
    {
        MessageBox.Show("导出成功", "通知");
    }

    private void onCancelSaveFile()
    {
        MessageBox.Show("用户取消导出3D场景", "通知");
    }
}
