/*
 * Turns project files into VisionFile objects. FileHandleFactoryDefault finds every concrete
 * IFileHandlerFullName by reflection and returns the first handler whose CanHandle accepts the
 * name in parms[0]. FileHandleFactorySubFolders keys fixed handler lists by parms[0] and tests
 * parms[1]. Each handler's Generate reads or wraps the file. Several of them put scene work off
 * until the editor is ready, through coroutines or AddTaskAfterInitFinished. Some Generate methods
 * return null instead of a file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Vision.MovieDirector;
using System.Data;

public class FileHandleFactoryDefault : IFileHandleFactory
{
    public const string __T_PARM = "MD_DEFAULT";
    private List<IFileHandler> handlers;
    public FileHandleFactoryDefault()
    {
        handlers = new List<IFileHandler>();

        var tHandle = typeof(IFileHandlerFullName);

        // Handlers keep the order in which assemblies and types are enumerated. When two accept
        // one name, the first found wins: a file named sky.json matches both FileHandlerSkybox and
        // FileHandlerJsonSkyboxConfig.
        foreach (var t in AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(s => s.GetTypes()).Where(p => tHandle.IsAssignableFrom(p)))
        {
            // Skips interfaces, including IFileHandlerFullName itself. Activator.CreateInstance
            // needs a public parameterless constructor on each remaining type.
            if (t.IsInterface) continue;
            var method = Activator.CreateInstance(t) as IFileHandlerFullName;
            if (null != method) handlers.Add(method);
        }
    }

    public IFileHandler GetHandler(object[] parms)
    {
        // Only a non-empty string in the first slot is matched; any other value returns null, and
        // an empty parms array throws.
        if (parms[0] is string str && !string.IsNullOrEmpty(str))
        {
            for (int i = 0; i < handlers.Count; i++)
            {
                var handler = handlers[i];
                if (handler.CanHandle(str))
                {
                    return handler;
                }
            }
        }

        return null;
    }
}

public class FileHandleFactorySubFolders : IFileHandleFactory
{
    /// <summary>
    /// Keys are matched case-sensitively against parms[0]; each list is searched in order for a
    /// handler that accepts parms[1].
    /// </summary>
    private Dictionary<string, List<IFileHandler>> handlers = new Dictionary<string, List<IFileHandler>>();
    public FileHandleFactorySubFolders()
    {
        handlers.Add("raw", new List<IFileHandler>() {
            new FileHandlerRawData()
        });
        handlers.Add("Audio", new List<IFileHandler>() {
            new FileHandlerTTSFile()
        });
    }
    public IFileHandler GetHandler(params object[] parms)
    {
        // Any exception, such as fewer than two parameters, yields null. ("Audio", "tts_a.json")
        // returns FileHandlerTTSFile, and ("raw", anything) returns FileHandlerRawData, whose
        // CanHandle accepts every name.
        try
        {
            var fileName = parms[0] as string;
            var subKey = parms[1] as string;

            if (handlers.ContainsKey(fileName))
            {
                foreach (var handler in handlers[fileName])
                {
                    if (handler.CanHandle(subKey))
                    {
                        return handler;
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        return null;
    }
}



public class FIleHandlerCameras : IFileHandlerFullName
{
    public bool CanHandle(string fileName)
    {
        // Case-sensitive suffix match on the full path; a null name throws here.
        return fileName.EndsWith("CameraGroups.json");
    }

    public VisionFile Generate(string fileName)
    {
        return new Timeline_Camera.CameraConfigFile(fileName)
        {
            parent = Vision.MovieDirector.Editor.cache.Root
        };
    }
}
public class FIleHandlerLevelArt : IFileHandlerFullName
{
    public bool CanHandle(string fileName)
    {
        return !string.IsNullOrEmpty(fileName) && fileName.EndsWith("levelart.json");
    }

    public VisionFile Generate(string fileName)
    {
        SceneConfiguration sceneConfiguration = new SceneConfiguration(fileName);
        return sceneConfiguration;
    }

}
public class FileHandlerCanvaslayer : IFileHandlerFullName
{
    public bool CanHandle(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
            return false;

        // Only the file name is tested, so directory names never cause a match.
        var name = System.IO.Path.GetFileName(fileName);
        return name.StartsWith("canvaslayer_");
    }

    public VisionFile Generate(string fileName)
    {
        return CanvasLayerBehaviour.CanvasLayerProfile.CreateFromFile(fileName);
    }
}

public class FileHandlerCharacter : IFileHandlerFullName
{
    public bool CanHandle(string fileName)
    {
        return System.IO.Path.GetFileName(fileName).StartsWith("Character_");
    }

    public VisionFile Generate(string fileName)
    {
        var name = System.IO.Path.GetFileName(fileName);

        VisionFileCharacter chara = VisionFileCharacter.CreateFrom(fileName);
        chara.parent = Vision.MovieDirector.Editor.cache.Root;

        return chara;
    }
}

public class FileHandlerJsonSkyboxConfig : IFileHandlerFullName
{
    public bool CanHandle(string fileName)
    {
        // Matches only a file named exactly sky.json, ignoring case.
        string lowStr = System.IO.Path.GetFileName(fileName).ToLower();
        return string.Equals("sky.json", lowStr);
    }

    public VisionFile Generate(string fileName)
    {
        string str = System.IO.File.ReadAllText(fileName);
        var jobj = LitJson.JsonMapper.ToObject<SkyboxConf>(str);
        // Returns the parsed config at once; the coroutine checks at each end of frame until
        // VAEditor.EditorReady, then reloads the level-art editor with the config.
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(waitEditorInitFinishLoadSkybox(jobj));
        return jobj;
    }
    IEnumerator waitEditorInitFinishLoadSkybox(SkyboxConf file)
    {
        while (!VAEditor.EditorReady)
        {
            yield return new WaitForEndOfFrame();
        }
        Editor3D_LevelArt.lastEditor.Reload(file);
    }
}

public class FileHandlerMDProject : IFileHandlerFullName
{
    public bool CanHandle(string fileName)
    {
        return string.Equals("project.json", System.IO.Path.GetFileName(fileName).ToLower());
    }

    public VisionFile Generate(string fileName)
    {
        MDProjectJsonFile mdjsonFile = new MDProjectJsonFile();
        mdjsonFile.ReadFile(fileName);

        // The global render settings and lighting are refreshed only after the project file has
        // been read.
        Vision.MovieDirector.Editor.Lighting.UpdateGlobalRenderSetting();
        Vision.MovieDirector.Editor.Lighting.UpdateGlobalLighting();
        return mdjsonFile;
    }
}

public class FileHandlerModelFiles : IFileHandlerFullName
{
    public const string FileExtension = ".vinf";
    public bool CanHandle(string fileName)
    {
        return fileName.EndsWith(FileExtension);
    }

    public VisionFile Generate(string filename)
    {
        string str = File.ReadAllText(filename);

        ModelFile3DFBX modelFile = JsonMapper.ToObject<ModelFile3DFBX>(str);
        modelFile.parent = Vision.MovieDirector.Editor.cache.Root;

        // Rebuilding the scene object from the local file waits until editor initialisation
        // finishes, while the parsed model is returned immediately.
        Vision.MovieDirector.Editor.AddTaskAfterInitFinished( () =>
        {
            NormalSceneObject3D.ReloadGameObjectByLocalFile(modelFile);
        });


        return modelFile;
    }
}

public class FileHandlerSkybox : IFileHandlerFullName
{
    public bool CanHandle(string fileName)
    {
        // Suffix match, so a name such as mysky.json also matches; the skybox is deployed during
        // Generate.
        return !string.IsNullOrEmpty(fileName) && fileName.EndsWith("sky.json");
    }

    public VisionFile Generate(string fileName)
    {
        string str = File.ReadAllText(fileName);
        var jobj = JsonMapper.ToObject<SkyboxConf>(str);
        jobj.InstantiateDeploy();

        return jobj;
    }
}

public class FileHandlerStaticScene : IFileHandlerFullName
{
    public bool CanHandle(string fileName)
    {
        return string.Equals(System.IO.Path.GetFileName(fileName).ToLower(), "staticscene.vmap");
    }

    public VisionFile Generate(string fileName)
    {
        // No file object is produced; the scene loads later from the coroutine.
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(loadSceneAsync(fileName));

        return null;
    }

    IEnumerator loadSceneAsync(string file)
    {
        // Waits one frame and one end of frame, then polls the 3D scene editor's root each frame
        // until it exists. Only then is the VMap file loaded additively under it.
        yield return null;
        yield return new WaitForEndOfFrame();

        Editor3D_3DSceneEditor editor = VisionEditor.Editor.Get<Editor3D_3DSceneEditor>();
        VisionStaticObject root = editor.root;
        while (!root)
        {
            root = editor.root;
            yield return new WaitForEndOfFrame();
        }
        yield return SceneLoaderAttribute.GetLoader(SceneSourceType.VMap).loadAdditveStaticSceneAsync(file, root, "");
    }
}

public class FileHandlerStaticSceneJson : IFileHandlerFullName
{
    public bool CanHandle(string fileName)
    {
        return string.Equals(System.IO.Path.GetFileName(fileName).ToLower(), "staticscene.json");
    }

    public VisionFile Generate(string fileName)
    {
        return null;
    }
}

public class FileHandlerSubtitle : IFileHandlerFullName
{
    public bool CanHandle(string fileName)
    {
        return fileName.EndsWith("subtitle.json");
    }

    public VisionFile Generate(string fileName)
    {
        var subtitleFilText = Vision.MovieDirector.Editor.cache.GetOrCreate<VisionFileSrt>(fileName);
        subtitleFilText.ReadFile(fileName);

        return subtitleFilText;
    }
}

public class FileHandlerThumbnail : IFileHandlerFullName
{
    class ThumbnailVisionFile : VisionFile
    {
        /// <summary>
        /// Placeholder file for thumbnail images: it ignores the file name, lists no dependencies,
        /// is never dirty, and reads and writes nothing.
        /// </summary>
        public ThumbnailVisionFile() {
            Name = $"Thumbnail (Editor)";
        }
        public ThumbnailVisionFile(string fileName): this()
        {
        }
        public override List<string> ListDependence()
        {
            return new List<string>();
        }

        public override bool MarkAsDirty => false;

        public override void CopyThisTo(Stream s)
        {
            
        }

        public override void ReadFrom(Stream s)
        {
            
        }
    }
    public bool CanHandle(string fileName)
    {
        // Suffix match ignoring case.
        return fileName.ToLower().EndsWith("thumbnail.png");
    }

    public VisionFile Generate(string fileName)
    {
        return new ThumbnailVisionFile(fileName);
    }
}
public class FileHandlerTimelineContent : IFileHandlerFullName
{
    public bool CanHandle(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
            return false;

        var fileInfo = new FileInfo(fileName);

        // Touches the file system: the name must start with tl_content_ and the file must exist.
        return fileInfo.Exists && fileInfo.Name.StartsWith("tl_content_");
    }

    public VisionFile Generate(string fileName)
    {
        return ContentContainerFile.GetFile(fileName);
    }
}
public class FileHandlerRawData : IFileHandler
{
    public bool CanHandle(string fileName)
    {
        // Accepts any name, so within the "raw" list it matches every sub key.
        return true;
    }
    public VisionFile Generate(string fileName)
    {
        // The md5 field is the file name without its extension; the link is registered with the
        // current scene before it is returned.
        VisionRawDataLink visionRawDataLink = new VisionRawDataLink { md5 = Path.GetFileNameWithoutExtension(fileName), originFileName = fileName };
        Vision.MovieDirector.Editor.AssetDatabase.CurrentScene.Register(visionRawDataLink);
        return visionRawDataLink;
    }
}

class VisionRawDataLink : VisionFile
{
    public string md5;
    public string originFileName;
    public VisionRawDataLink()
    {
        Extension = "";
    }

    public override bool MarkAsDirty => false;

    public override void CopyThisTo(Stream s)
    {
    }

    /// <summary>
    /// The only dependency reported is the original file name.
    /// </summary>
    public override List<string> ListDependence()
    {
        List<string> list = new List<string>();
        list.Add(originFileName);
        return list;
    }

    public override void ReadFrom(Stream s)
    {
    }
}

public class FileHandlerTTSFile : IFileHandler
{
    public bool CanHandle(string fileName)
    {
        // Case-sensitive tts_ prefix on the file name only.
        if (!Path.GetFileName(fileName).StartsWith("tts_")) return false;
        return true;
    }

    public VisionFile Generate(string fileName)
    {
        return VisionHelper.ToObject<Audio_TTS_File>(File.ReadAllText(fileName));
    }
}
