using Battlehub.RTCommon;
using Battlehub.RTHandles;
using TalbevikCor;
using TalbevikCor.Security;
using TalbevikCor.Unity;
using TalbevikCor.Utility;
using TalbevikCor.Win32;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using Evravel.TTS.Data;
using Newtonsoft.Json;
using RestSharp;
using SFB;
using SQLite4Unity3d;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using TMPro;
using TriLibCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using v3dCharacter;
using static VisionAsset;
using static VisionEditor;
using Vision.RRRP.ResourcesModel;
using YamlDotNet.Serialization;
using Application = UnityEngine.Application;
using AsyncOperation = UnityEngine.AsyncOperation;
using Image = UnityEngine.UI.Image;
using Object = UnityEngine.Object;
using Physics = UnityEngine.Physics;
using UndoRedoCallback = Vision.MovieDirector.Editor.UndoRedoCallback;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace Vision.MovieDirector
{
    public static partial class Editor
    {
        private class RequiredByNativeCodeAttribute : Attribute { }

        private static TalbevikCor.Unity.UndoSystem m_RuntimeUndo = new TalbevikCor.Unity.UndoSystem();
        internal static HierarchyView View;
        public static TalbevikCor.MVC.Interfaces.IFacade Notifications = new Notification();
        public static EditorSetting Setting;
        public static SceneGrid Grid = null;
        private static MDProjectJsonFile __projFile;
        private static ExtensionFilter[] supportFiles;
        private static ExtensionFilter visionSceneFile = new ExtensionFilter("Vision 场景文件", "vscene");
        private static ExtensionFilter visionProj = new ExtensionFilter("Vision Project", "vproj");
        private static List<Action> afterInitTODO = new List<Action>();

        public static TalbevikCor.Unity.ITimeLineSystem RuntimeUndo
        {
            get
            {
                return m_RuntimeUndo;
            }
        }
        internal static _ParticleManager ParticleManager
        {
            get;
            private set;
        }

        internal static void ComfirmUpdate()
        {
            System.Diagnostics.Process.Start("https://www.example.com");
        }

        public static WorkCache cache
        {
            get
            {
                return CacheMgr.cache;
            }
        }

        public static AssetLibrary Libraries
        {
            get;
        } = LoadBuiltInLibrary();

        private static AssetLibrary LoadBuiltInLibrary()
        {
            return Resources.Load<AssetLibrary>("Data/BuiltIn/BuiltinLibraries");
        }

        public static MDProject Project
        {
            get
            {
                return ProjectFile.GetProject();
            }
        }

        internal static MDProjectJsonFile ProjectFile
        {
            get
            {
                if (__projFile == null)
                {
                    __projFile = new MDProjectJsonFile();
                }
                return __projFile;
            }
        }
        private static ExtensionFilter[] initVMDProjFiles()
        {
            return new ExtensionFilter[] { visionSceneFile };
        }


		internal static string SaveNewTemplate()
		{
            string fileName = $"新建{App.AppName}工程";
            return StandaloneFileBrowser.SaveFilePanel($"保存{App.AppName}工程", "", fileName, new [] { visionSceneFile });
		}

		internal static void OpenNewTemplate()
		{
            var pathes = StandaloneFileBrowser.OpenFilePanel($"打开{App.AppName}工程", "", new [] { visionSceneFile }, false);
            if (pathes == null || pathes.Length == 0)
            {
                return;
            }
            string filename = pathes[0];
            if (string.IsNullOrEmpty(filename))
            {
                return;
            }
            OpenNewTemplate(filename);
        }

		internal static void OpenNewTemplate(string fileName)
		{
			CacheMgr.ClearCacheFolder();
			LoadProjectManagerSceneScene.markAsToLoad = fileName;
			App.LoadEditorByProj();
		}

		private static void IfSuccessKillApp(bool success)
		{
			if(success)
			{
                killApp();
            }
			else
			{
                TalbevikCor.Win32.MessageBox.ShowTopMost("保存失败");
            }
		}

        private static void killApp()
        {
            Process.GetCurrentProcess().Kill();
        }

        static Editor()
        {
            supportFiles = initVMDProjFiles();
            GetOrCreateSettingFile();
        }

        private static void GetOrCreateSettingFile()
        {
            try
            {
                string file = GetSettingFilePath();
                if(File.Exists(file))
                {
                     Setting = JsonMapper.ToObject<EditorSetting>(File.ReadAllText(file));

                }
                else 
                {
                    if(Setting == null)
                    {
                        Setting = EditorSetting.CreateDetault();
                    }
                    WriteSettingToFile();
                }

            }
            catch(Exception ee)
            {
                if(Setting == null)
				{
                    Setting = EditorSetting.CreateDetault();
                }
                TalbevikDebug.LogEditor("Restore EditorSetting failure", TalbevikDebugLogType.Normal_5);
                TalbevikDebug.LogEditor(ee?.Message, TalbevikDebugLogType.Normal_5);
                TalbevikDebug.LogEditor(ee?.StackTrace, TalbevikDebugLogType.Normal_5);
            }
        }

        internal static void BackHomepageDirectorly()
        {
            SceneManager.LoadScene("m02-home");
        }
        internal static void BackHomepage()
        {
            MovieDirectorMenu.CloseMenu();
            try
            {
                
                ProjectSaver.SaveChanges();
                ProjectSaver.CopiesDependence();
                ProjectSaver.SaveLocalDependenceFiles();
                ProjectSaver.SetSaveFileName(string.Empty);
                RunClearEditor();
                ((Notification)Editor.Notifications).Clear();
            }
            catch (Exception)
            {
            }
            BackHomepageDirectorly();
        }

        private static void RunClearEditor()
        {
			Importer.Clear();

            EditorUIAnimation.IsRunning = false;
            VAEditor.MarkAsQuiting();

            Timeline_Camera.Clear();
            VisionEditor.Editor.Dispose();

            CacheMgr.Clear();
            AssetDatabase.Clear();
            Timeline_SubtitleAudio.Clear();
            __projFile = null;
            backgroundMusicUtility.Clear();
            AudioClipUtil.Clear();
        }

        private static void UnloadLoadedScene()
        {
            int sceneCount = SceneManager.sceneCount;
            Scene[] scenes = new Scene[sceneCount];
            for (int i = 1; i < sceneCount; i++)
            {
                scenes[i] = SceneManager.GetSceneAt(i);
            }
            foreach (Scene scene in scenes)
            {
                try
                {
                    SceneManager.UnloadSceneAsync(scene);
                }
                catch (Exception e)
                {
                    TalbevikDebug.LogException(new Exception("Editor Unload loaded scene failure:" + e.Message));
                }
            }
        }

        internal static void QuitProgram()
        {
            MovieDirectorMenu.CloseMenu();
            Application.Quit();
        }

        private static void WriteSettingToFile(int tryTime = 1)
        {
            try
            {
                string json = JsonMapper.ToJson(Setting);
                File.WriteAllText(GetSettingFilePath(), json);
            }
            catch(Exception ee)
            {
                UnityEngine.Debug.LogError("写入编辑器设置信息的时候出错了,"+ee.Message);
                if(tryTime > 0)
				{
                    tryTime--;
                    UnityEngine.Debug.LogError("1s后重新尝试写入编辑器配置信息");
                    CoroutineHelper.DoInLater(() =>
                    {
                        WriteSettingToFile(tryTime); ;

                    }, 1);
                }
            }
        }
        private static string GetSettingFilePath()
        {
            return Path.Combine(Global.Environment.GetTempFolder(), "editorsetting.json");
        }

        internal static void SetCurrentProjectFile(MDProjectJsonFile file) {
            __projFile = file;
            projectFileWasSet();
            Editor.Lighting.UpdateGlobalRenderSetting();
        }

		internal static void projectFileWasSet()
		{
			Player.CaptureMaxLength = Project.Config.maxCaptureLength;
            TimeAndTimeScaleController.MaxTimeHasChanged = true;
        }

        public static string tempCache
        {
            get
            {
                return Global.Environment.GetTempCacheFolder();
            }
        }

        public static void Main()
        {
            CheckEnviroment();
            ProjectPrepare();
            CacheMgr.Init();
            RunTodoTask();
            EditorUIAnimation.IsRunning = true;
            CreatePreCreateObjects();

            CoroutineHelper.DoInLater(() => {

                var window = Object.FindObjectOfType<RuntimeCameraWindow>();
                DisableRuntimeEditorMethods(window);
                CreateEditorGrid(window);

                Editor3D_3DSceneEditor sd =
                VisionEditor.Editor.Get<Editor3D_3DSceneEditor>();
                sd.InitEditorDetails();

                TalbevikDebug.LogEditor("Runtime Editor Init Finished", "orange", TalbevikDebugLogType.Normal_1);
                VisionApp.AppState = ApplicationState.Edit;
            }, 0.5f);

            CoroutineHelper.DoInLater(() => { 
                DynamicPropertiesDrawer.AutoCheckFallBackPropertiesProvider = true;
            }, 2);
        }

        /// <summary>
        /// 关闭或者禁用不需要的编辑器功能
        /// </summary>
        private static void DisableRuntimeEditorMethods(RuntimeCameraWindow rtWindow)
        { 
            var groupOfWindow = rtWindow.GetComponent<CanvasGroup>();
            groupOfWindow.enabled = false;
            groupOfWindow.blocksRaycasts = false;
            groupOfWindow.interactable = false;
            groupOfWindow.alpha = 0;
            groupOfWindow.ignoreParentGroups = false;
        }

        /// <summary>
        /// 用unity自带的gizmozs来做编辑器的网格线
        /// </summary>
        /// <param name="rtWindow"></param>
        private static void CreateEditorGrid(RuntimeCameraWindow rtWindow)
        {
            GameObject go = new GameObject("[Vision Grid]");
            SceneGrid _comp = go.AddComponent<SceneGrid>();
            _comp.Window = rtWindow;
            Grid = _comp;
        }

        private static void RunTodoTask()
        {
            // 任务运行中加入的任务 (如读入缓存时登记的模型加载) 在下一轮运行
            while (afterInitTODO.Count > 0)
            {
                var todo = afterInitTODO.ToArray();
                afterInitTODO.Clear();
                foreach (var nd in todo)
                {
                    try
                    {
                        nd.Invoke();
                    }
                    catch (Exception e)
                    {
                        TalbevikDebug.Exception(e);
                    }
                }
            }
        }

        internal static void AddTaskAfterInitFinished(Action todo)
        {
            afterInitTODO.Add(todo);
        }

        private static void ProjectPrepare()
        {
            ParticleManager = new _ParticleManager();
        }

        internal static void Create2DHieView()
        {

            View = new HierarchyView();
        }

        private static void CheckEnviroment()
        {
            AudioListener listener = Object.FindObjectOfType<AudioListener>();
            if(!listener)
			{
                if(Camera.main)
				{
                    Camera.main.gameObject.AddComponent<AudioListener>();
                }
				else
				{
                    Object.FindObjectOfType<Camera>().gameObject.AddComponent<AudioListener>();
                }

                UnityEngine.Debug.Log("Create an audio listtenner");
            }
        }

        internal static void PickColorHDR(Color hDRBase, float intensity, Action<Color,float> callback)
        {
        }

		public static void ActiveTools(EditorHandle tool)
		{
            switch(tool)
			{
                case EditorHandle.Select:
                case EditorHandle.Move:
                case EditorHandle.Rotate:
                case EditorHandle.Scale:
                    if (VAEditor.Actived)
                    {
                        EditorToolsPanel.ActiveTool(tool);
                        VAEditor.Editor.OnActiveTools(tool);
                    }
                    break;
                case EditorHandle.TextMask:
                case EditorHandle.TextMaskP:
                    if (VAEditor2D.Activated)
                    {
                        EditorToolsPanel.ActiveTool(tool);
                        VAEditor2D.singleton.OnActiveTools(tool);
                    }
                    break;
                default:
                    break;
            }
		}

		private static void CreatePreCreateObjects()
		{
            VAEditor.Scene.Root.Root.transform.gameObject.AddComponent<VisionTreeViewDataProvider>();
        }

		public static void RestoreProj()
		{
            CoroutineHelper.DoInLater(() => {
                Editor.Lighting.UpdateGlobalLighting();
                Editor.Lighting.UpdateGlobalRenderSetting();
                Player.CaptureMaxLength = Project.Config.maxCaptureLength;
            }, 1);

        }

        #region 编辑器接口实现
        public static bool CanUndo()
        {
            return RuntimeUndo != null && RuntimeUndo.CanUndo;
        }

        public static bool CanRedo()
        {
            return RuntimeUndo != null && RuntimeUndo.CanRedo;
        }

        public static bool CanDelete()
        {
            return VAEditor.Editor.CanDelete();
        }

        public static bool CanCopy()
        {
            return VAEditor.Editor.CanDelete();
        }

        public static void Undo()
        {
            RuntimeUndo.Undo();
        }

        public static void Redo()
        {
            RuntimeUndo.Redo();
        }

        public static void Copy()
        {
            VAEditor.Editor.SendCopyCmd();
        }

        public static void Delete()
        {
            VAEditor.Editor.SendDeleteCmd();
        }

        /// <summary>
        /// 检查是否正在输入
        /// </summary>
        /// <returns></returns>
        public static bool CheckAllTypesInputAnyFocused()
        {
            var obj = EventSystem.current.currentSelectedGameObject;
            if (obj)
            {
                var i = obj.GetComponent<TMP_InputField>();
                if (i != null && i.isFocused)
                {
                    return true;
                }

                var i_unity = obj.GetComponent<UnityEngine.UI.InputField>();
                if (i_unity != null && i_unity.isFocused)
                {
                    return true;
                }

                var i2 = obj.GetComponent<TMP_InputableText>();
                if (i2 != null && i2.isFocused)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        internal static void OnCreate(ICanvasLayer canvasLayer)
        {
            TimelineGUIManager.CreateTimelineFor(canvasLayer);
        }

        public static void Click(PointerEventData data, object source = null)
        {
            if (source is PointerEventHandler)
            {
                PointerMessage message = new PointerMessage() { message = "click", hasAlreadyDone = false, data = data, component = source as MonoBehaviour };

                TalbevikCor.MVC.Core.Facade.instance.SendNotification(message.message, message);
            }
        }

        public static void DoubleClick(PointerEventData data, object source = null)
        {
            if (source is PointerEventHandler)
            {
                PointerMessage message = new PointerMessage() { message = "double click", hasAlreadyDone = false, data = data, component = source as MonoBehaviour };
                TalbevikCor.MVC.Core.Facade.instance.SendNotification(message.message, message);
            }
        }


        public class AssetDatabase
        {

            private MemoryDependencyLibrary buildIn
            {
                get
                {
                    return VAEditor.Editor.buildInLib;
                }
            }

            private UserCacheRawLibrary raw
            {
                get;
                set;
            }

            private UserDocumentLibrary docs
            {
                get;
                set;
            }
            List<VisionRawDataLink> dependence = new List<VisionRawDataLink>();


            private AssetDatabase()
            {
                docs = new UserDocumentLibrary();
                raw = new UserCacheRawLibrary();
            }

            internal void Register(VisionRawDataLink link)
            {
                if (!dependence.Contains(link))
                {
                    dependence.Add(link);
                }
                buildIn.UpdateNew(link);
            }


            internal VisionRawDataLink GetLink(string md5)
            {
                VisionRawDataLink link = dependence.Find(l => string.Equals(l.md5, md5));
                if(link == null)
				{
                    string l = CheckFileNameForMd5(md5);
                    if(File.Exists(l))
					{
                        VisionRawDataLink l1 = new VisionRawDataLink() { originFileName = l, md5 = md5 };
                        dependence.Add(l1);
                        link = l1;
                    }
				}
                return link;
            }


            /// <summary>
            /// 这是每一次打开编辑器和关闭编辑器的时候都会操作,这也是唯一一次生成这个类的地点<br />
            /// </summary>
            public static void Init()
            {
                CurrentScene = new AssetDatabase();
            }

            /// <summary>
            /// 这是每一次打开编辑器和关闭编辑器的时候都会操作,这也是唯一一次释放这个类的地点<br />
            /// </summary>
            public static void Clear()
            {
                CurrentScene = null;
            }

            /// <summary>
            /// 尝试获取一个文件的相关信息 <br />
            /// </summary>
            /// <param name="res"> md5值或者本地的文件名 </param>
            /// <param name="md5"> 资源的md5唯一标识 </param>
            /// <param name="filePath"> 资源存储的本地路径 </param>
            /// <returns> 该资源是否存在本地库 </returns>
            internal bool tryGetResource(string res, out string md5, out string filePath)
            {
                md5 = filePath = string.Empty;
                if (File.Exists(res) || res.Contains("/") || res.Contains("\\"))
                {
                    if (!File.Exists(res))
                    {
                        string md5Name = Path.GetFileNameWithoutExtension(res);
                        string fileName = CheckFileNameForMd5(md5Name);
                        if(string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
						{
                            return false;
                        }
						else
						{
                            md5 = md5Name;
                            filePath = fileName;
                            return true;
                        }
                    }
                    try
                    {
                        filePath = res;
                        md5 = CheckMD5ForFile(res);
                        return true;
                    }
                    catch (Exception e)
                    {
                        TalbevikDebug.LogError("Something wrong:" + e?.Message);
                        TalbevikDebug.LogEditor(e?.StackTrace, "red", TalbevikDebugLogType.Error_1);

                        return false;
                    }
                }
                else
                {
                    md5 = res;
                    filePath = CheckFileNameForMd5(md5);
                    if(!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
					{
                        return true;
                    }
                    return false;
                }
            }


            internal string CheckMD5ForFile(string filePath)
            {
                raw.Refresh();
                docs.Refresh();

                if (buildIn.containsFile(filePath))
                {
                    return buildIn.GetMD5(filePath);
                }

                if (raw.containsFile(filePath))
                {
                    return raw.GetMD5(filePath);
                }

                if(docs.containsFile(filePath))
				{
                    return docs.GetMD5(filePath);
                }

                buildIn.Record(filePath);
                return raw.GetMD5(filePath);
            }

            internal string CheckFileNameForMd5(string md5)
            {
                raw.Refresh();
                docs.Refresh();
                var files = listFilesFor(md5);
                foreach(var file in files)
                {
                    if(File.Exists(file))
					{
                        return file;
                    }
                }
                return string.Empty;
            }

            List<string> listFilesFor(string md5)
			{
                string md5_pured = string.Empty;
                string md5_mixed = string.Empty;

                if(md5.Contains("-"))
				{
                    md5_mixed = md5;
                    md5_pured = md5.Replace("-", "");
                }
				else
				{
                    md5_pured = md5;
                    md5_mixed = md5;
                    if (md5.Length > 28)
                    {
                        md5_mixed = md5_mixed.Insert(28, "-");
                        md5_mixed = md5_mixed.Insert(18, "-");
                        md5_mixed = md5_mixed.Insert(8, "-");
                    }
                    else
                    {
                        TalbevikDebug.LogWarning($"{md5} md5 not enough length");
                    }
                }

                List<string> buffers = new List<string>();
                if (buildIn.ContainsMd5(md5_pured))
                {
                    buffers.Add( buildIn.GetFilePath(md5_pured));
                }

                if (raw.ContainsMd5(md5_pured))
                {
                    buffers.Add(raw.GetFilePath(md5_pured));
                }
                if (docs.ContainsMd5(md5_pured))
                {
                    buffers.Add(docs.GetFilePath(md5_pured));
                }

                if (buildIn.ContainsMd5(md5_mixed))
                {
                    buffers.Add(buildIn.GetFilePath(md5_mixed));
                }

                if (raw.ContainsMd5(md5_mixed))
                {
                    buffers.Add(raw.GetFilePath(md5_mixed));
                }
                if (docs.ContainsMd5(md5_mixed))
                {
                    buffers.Add(docs.GetFilePath(md5_mixed));
                }

               try
                {

                    VisionRawDataLink link = dependence.Find(i => { return string.Equals(i.md5, md5_pured) || string.Equals(i.md5, md5_mixed); });
                    if (link != null)
                    {
                        buffers.Add(link.originFileName);
                    }
               }
				catch
				{

				}
                return buffers;
            }

            #region change to singleton

            /// <summary>
            /// 当前场景的指针,对这个变量的任何更改都有可能导致不可预知的后果<br />
            /// 不建议将clear方法对外使用 
            /// </summary>
            public static AssetDatabase CurrentScene = null;
            #endregion

            private static Dictionary<string, string> telvarelLoadedEtag = new Dictionary<string, string>();
            private static Dictionary<string, string> EtagFile = new Dictionary<string, string>();
            private static Dictionary<string, int> EtagSize = new Dictionary<string, int>();
            private static Dictionary<string, object> loadedOjbect = new Dictionary<string, object>();
            private static Dictionary<string, VisionMeta> guidToMetas = new Dictionary<string, VisionMeta>();
            private static Dictionary<VisionMeta, object> metasToObject = new Dictionary<VisionMeta, object>();

            internal static T GetByGuid<T>(string guid) where T : class
            {
                return GetByGuid(guid) as T;
            }

            internal static object GetByGuid(string guid)
            {
                return loadedOjbect[guid];
            }

            internal static bool Contains<T>(string guid) where T : class
            {
                return Contains(guid) && GetByGuid(guid) is T;
            }

            internal static bool Contains(string guid)
            {
                return loadedOjbect.ContainsKey(guid);
            }

            internal static bool MarkLoadedAsset(string guid, object item)
            {
                if (!loadedOjbect.ContainsKey(guid))
                {
                    loadedOjbect.Add(guid, item);
                    return true;
                }
                return false;
            }

            public static void ResolveEtag(string url, Action callback, Action onFailure = null)
            {
                if(onFailure == null)
                {
                    onFailure = () =>
                    {
                        TalbevikDebug.LogError("Load Etag Failure on " + url);
                    };
                }
                if (telvarelLoadedEtag.ContainsKey(url))
                {
                    callback.Invoke();

                    return;
                }
                else
                {
                    etagRequests.Push(new RequestDataEtagDetailTask() { url = url, onFailure = onFailure, onFinished = callback });
                    if (processing == null)
                    {
                        processing = CoroutineHelper.PushCoroutine(doResolveEtagBatch());
                    }
                }
            }

            static Stack<RequestDataEtagDetailTask> etagRequests = new Stack<RequestDataEtagDetailTask>();
            private static IEnumerator processing = null;

            private static IEnumerator doResolveEtagBatch()
            {
                yield return null;
                while (etagRequests.Count > 0)
                {
                    var tsk = etagRequests.Pop();

                    UnityWebRequest request = UnityWebRequest.Head(tsk.url);
                    yield return request.SendWebRequest();
                    string trimed = request.GetResponseHeader("ETag");
                    string sz = request.GetResponseHeader("Content-Length");

                    int cds = 0x200000;
                    if (!string.IsNullOrEmpty(trimed))
                    {
                        trimed = DownloadHandlerTelvarelFile.trimEtag(trimed);
                    }

                    if (!string.IsNullOrEmpty(sz))
                    {
                        int.TryParse(sz, out cds);
                    }

                    if (!string.IsNullOrEmpty(trimed) && string.IsNullOrEmpty(request.error))
                    {
                        VisionHelper.Append(telvarelLoadedEtag, tsk.url, trimed);
                        VisionHelper.Append(EtagFile, trimed, DownloadHandlerTelvarelFile.etagToStoredFile(trimed));
                        VisionHelper.Append(EtagSize, trimed, cds);
                        tsk.etag = trimed;
                        tsk.onFinished.Invoke();
                    }
                    else
                    {
                        if (tsk.Retry > 0)
                        {
                            tsk.Retry--;
                            etagRequests.Push(tsk);
                        }
						else
						{
                            tsk.onFailure.Invoke();
                        }
                    }
                    yield return new WaitForEndOfFrame();
                }

                processing = null;
            }

            public static bool TryGetEtagByUrl(string url, out string etag)
            {
                etag = "";
                if (telvarelLoadedEtag.ContainsKey(url))
                {
                    etag = telvarelLoadedEtag[url];
                    return true;
                }
                return false;
            }

            public static bool TryGetLocalFileByUrl(string url,out string file)
            {
                file = string.Empty;
                if(TryGetEtagByUrl(url,out var etag) && TryGetLocalFileByEtag(etag,out file))
                {
                    return true;
                }
                return false;
            }


            public static bool TryGetLocalFileByEtag(string etag, out string file)
            {
                file = string.Empty;
                if (EtagFile.ContainsKey(etag))
                {
                    file = EtagFile[etag];
                    return true;
                }
                return false;
            }


            private static IEnumerator doResolveEtagAsync(string url, Action callback)
            {
                UnityWebRequest request = new UnityWebRequest(url);
                request.downloadHandler = new DownloadHandlerBuffer();
                UnityWebRequestAsyncOperation ao = request.SendWebRequest();

                while (!ao.isDone)
                {
                    Dictionary<string, string> headers = request.GetResponseHeaders();
                    if (headers != null && headers.Count > 0)
                    {
                        string key = "ETag";
                        if (headers.ContainsKey(key))
                        {
                            string etag = DownloadHandlerTelvarelFile.trimEtag(headers[key]);

                            string sizeKey = "Content-Length";
                            VisionHelper.Append(telvarelLoadedEtag, url, etag);
                            VisionHelper.Append(EtagFile, etag, DownloadHandlerTelvarelFile.etagToStoredFile(etag));

                            try
                            {
                                if (headers.ContainsKey(sizeKey))
                                {
                                    VisionHelper.Append(EtagSize, etag, int.Parse(headers[sizeKey]));
                                }
                                else
                                {
                                    TalbevikDebug.LogError("Header contains no size info");
                                    VisionHelper.Append(EtagSize, etag, 0);
                                }
                            }
                            catch (Exception e)
                            {
                                TalbevikDebug.LogError("预料外的错误:" + e.Message);
                            }

                        }
                        else
                        {
                            TalbevikDebug.LogWarning("NOT ETAG LOADED");
                        }
                        request.Abort();
                        break;
                    }

                    yield return new WaitForEndOfFrame();
                }
                callback.Invoke();
            }

            private static IEnumerator doResolveEtagSharpNetAsyncRest(string url, Action callback, int retry = 3)
            {
                while (currentBusy)
                {
                    yield return new WaitForEndOfFrame();
                }
                currentBusy = true;
                retry--;
                bool isFinished = false;
                bool success = false;
                float timeOut = Time.time + 2;

                _ = Task.Run(() =>
                {
                    try
                    {
                        var client = new RestClient();
                        var request = new RestRequest(url, Method.Head);

                        var response = client.Execute(request);
                        if (response.IsSuccessful)
                        {
                            var listHeaders = response.Headers.ToList();

                            string klen = "Content-Length";
                            string key = "ETag";

                            string tngFromHeader = string.Empty;
                            string sizeFromHeader = string.Empty;
                            int szOf = 0;

                            var hpET = listHeaders.Where(e => string.Equals(e.Name, key)).FirstOrDefault();
                            var hpSZ = listHeaders.Where(e => string.Equals(e.Name, klen)).FirstOrDefault();

                            if (hpET != null)
                            {
                                tngFromHeader = DownloadHandlerTelvarelFile.trimEtag(hpET.Value.ToString());
                            }
                            else
                            {
                                TalbevikDebug.LogError("No etag on headers");
                            }

                            if (hpSZ != null)
                            {
                                sizeFromHeader = hpSZ.Value.ToString();
                            }
                            else
                            {
                                TalbevikDebug.LogError("No content-length on headers");
                            }

                            int.TryParse(sizeFromHeader, out szOf);

                            VisionHelper.Append(telvarelLoadedEtag, url, tngFromHeader);
                            if (string.IsNullOrEmpty(tngFromHeader))
                            {
                                success = false;
                            }
                            else
                            {
                                if (!EtagFile.ContainsKey(tngFromHeader))
                                {
                                    EtagFile.Add(tngFromHeader, "");
                                }
                                if (!EtagSize.ContainsKey(tngFromHeader))
                                {
                                    EtagSize.Add(tngFromHeader, 0);
                                }
                                EtagFile[tngFromHeader] = DownloadHandlerTelvarelFile.etagToStoredFile(tngFromHeader);
                                EtagSize[tngFromHeader] = szOf;

                                success = true;
                            }
                        }
                        else
                        {
                            success = false;
                        }
                        isFinished = true;
                    }
                    catch (Exception)
                    {

                        success = false;
                        isFinished = true;
                    }
                });
                while (!isFinished && Time.time < timeOut)
                {
                    yield return new WaitForEndOfFrame();
                }
                currentBusy = false;

                if (success)
                {
                    callback.Invoke();
                    UnityEngine.Debug.Log("Yes");
                    yield break;
                }

                if (retry > 0)
                {
                    UnityEngine.Debug.LogWarning("Retry");
                    yield return new WaitForSeconds(1);
                    yield return doResolveEtagSharpNetAsyncRest(url, callback, retry);
                }
            }

            private static bool currentBusy = false;

            private static IEnumerator doResolveEtagSharpNetAsync(string url, Action callback)
            {
                while (currentBusy)
                {
                    yield return new WaitForEndOfFrame();
                }

                currentBusy = true;
                bool isDone = false;
                string newTng = "";

                _ = Task.Run(() =>
                {
                    try
                    {
                        WebHeaderCollection collection;
                        if (EvravelNetworkUtil.TryGetHeader(url, out collection))
                        {
                            List<string> names = new List<string>();
                            names.AddRange(collection.AllKeys);

                            string klen = "Content-Length";
                            string key = "ETag";

                            string tngFromHeader = string.Empty;
                            string sizeFromHeader = string.Empty;
                            int szOf = 0;
                            if (names.Contains(key))
                            {
                                tngFromHeader = DownloadHandlerTelvarelFile.trimEtag(collection.Get(key));
                            }

                            if (names.Contains(klen))
                            {
                                sizeFromHeader = collection.Get(klen);
                            }
                            int.TryParse(sizeFromHeader, out szOf);

                            VisionHelper.Append(telvarelLoadedEtag, url, tngFromHeader);
                            VisionHelper.Append(EtagFile, tngFromHeader, DownloadHandlerTelvarelFile.etagToStoredFile(tngFromHeader));

                            VisionHelper.Append(EtagSize, tngFromHeader, szOf);
                            newTng = tngFromHeader;
                        }
                        else
                        {
                            TalbevikDebug.LogError("EvravelNetworkUtil.TryGetHeader failure :" + url);
                        }
                    }
                    catch (Exception ex)
                    {
                        TalbevikDebug.LogError("get etag failure with " + url);
                        TalbevikDebug.LogException(ex);
                    }
                    isDone = true;
                });

                while (!isDone)
                {
                    yield return new WaitForEndOfFrame();
                }

                callback.Invoke();
                UnityEngine.Debug.LogError(url + " - " + newTng);
                currentBusy = false;
            }


			public static VisionMeta ComputeMeta<T>(T obj)
			{
                if(metasToObject.ContainsValue(obj))
                {
                    return metasToObject.Where(kvp => kvp.Value == (object)obj).FirstOrDefault().Key;
                }
				else
				{
                    return CreateMeta(obj);
                }
			}

            private static VisionMeta CreateMeta<T>(T obj)
            {
                return default(VisionMeta);
            }
        }

        public class CacheMgr
        {
			private static WorkCache m_cache = null;

			public static WorkCache cache
			{
				get
				{
					if(m_cache == null)
					{
                        throw new Exception("Workcacahe not init.");
                    }
                    return m_cache;
				}
			}
            public static bool cacheReady
            {
                get
                {
                    return m_cache != null;
                }
            }
			internal static void Init()
			{
				InitCache();
			}

			internal static void Clear()
			{
                cache.Root.ClearFolder();
                m_cache = null;

            }


			private static void InitCache()
			{
				if(m_cache == null)
				{
					m_cache = WorkCache.Create(tempCache);
                    m_cache.LoadFilesFromDirectory();
                }
				else
				{
					throw new Exception("软件缓存未清理, 无法正确初始化编辑器 (Editor.InitCache Failure)");
				}
			}

			internal static void ClearCacheFolder()
			{
				var tempFolder = Editor.tempCache;
				if (Directory.Exists(tempFolder))
				{
					Directory.Delete(tempFolder, true);
				}
                if (!Directory.Exists(tempFolder))
                {
                    Directory.CreateDirectory(tempFolder);
                }
                m_cache = null;
			}
		}

        internal class Config
        {
            private class Data_KeyValue
            {
                [AutoIncrement, PrimaryKey]
                public int id { get; set; }
                public string key { get; set; }
                public string value { get; set; }
            }

            static SQLiteConnection sys_db;

            static string key_atoLgTk = "atoLgTk";
            static string key_atopwd = "atoPwcode";

            static Config()
            {
                Precheck();
            }

            ~Config()
            {
                UnityEngine.Debug.LogError("static release");
            }

            public static void Precheck()
            {
                if (sys_db != null)
                {
                    return;
                }
                string localEnv = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                string projname = Application.productName;
                string dbname = "sysconf.db";
                string env = Path.Combine(localEnv, projname);
                if (!Directory.Exists(env))
                {
                    Directory.CreateDirectory(env);
                }

                sys_db = new SQLiteConnection(Path.Combine(localEnv, projname, dbname));
                var tablemappings = sys_db.TableMappings;

                var tables = new Type[]{
                    typeof(Data_KeyValue),

                };
                foreach (var v in tables)
                {
                    sys_db.CreateTable(v);
                }
            }

            public static string Read(string key)
            {
                var query = sys_db.Table<Data_KeyValue>();

                string queryToString = $"select * from \"{query.Table.TableName}\" where \"key\"=?";
                sys_db.BeginTransaction();
                var vs = sys_db.Query<Data_KeyValue>(queryToString, key);
                sys_db.Commit();
                if (vs.Count > 0)
                {
                    return vs[0].value;
                }
                return string.Empty;
            }

            public static void Write(string key, string value)
            {
                if (string.IsNullOrEmpty(key))
                {
                    return;
                }
                var query = sys_db.Table<Data_KeyValue>();
                string queryToString = $"{query.Table.TableName}";

                if (query.ToList().Where(i => string.Equals(i.key, key)).Count() > 0)
                {
                    string rawQuery = $"delete from \"{queryToString}\" where \"key\"=?";
                    sys_db.BeginTransaction();
                    sys_db.Query<Data_KeyValue>(rawQuery, key);
                    sys_db.Commit();
                }

                sys_db.Insert(new Data_KeyValue() { key = key, value = value });
            }

            internal static void SetAutoLoginToken(string token)
            {
                Write(key_atoLgTk, token);
            }
            internal static string GetAutoLoginToken()
            {
                return Read(key_atoLgTk);
            }

            // The remembered password is stored encrypted for the current user (DPAPI); a value
            // stored before in plain text, or by another user, reads as none.
            internal static string GetLoginPwd()
            {
                string stored = Read(key_atopwd);
                try
                {
                    return string.IsNullOrEmpty(stored) ? stored : Encoding.UTF8.GetString(
                        ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser));
                }
                catch (Exception e) when (e is FormatException || e is CryptographicException)
                {
                    return string.Empty;
                }
            }

            internal static void SetLoginPwd(string pwd)
            {
                Write(key_atopwd, Convert.ToBase64String(ProtectedData.Protect(
                    Encoding.UTF8.GetBytes(pwd), null, DataProtectionScope.CurrentUser)));
            }

        }

        public class D3Placer
        {
            public static void ContentDelpoy(Action<TransformData> onFinished, Action canceled = null)
            {
                CursorDescription.Draw(new cursorDetails());
                GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
                foreach (var v in go.GetComponents<Collider>())
                {
                    Object.Destroy(v);
                }
                go.transform.localScale = Vector3.one * 0.1f;
                var _commpose = go.AddComponent<deploy3dObjectsHelper>();
                _commpose.OnCancel = new UnityEngine.Events.UnityEvent();
                _commpose.OnSubmit = new UnityEngine.Events.UnityEvent();

                _commpose.OnCancel.AddListener(() =>
                {
                    canceled?.Invoke();
                });
                _commpose.OnSubmit.AddListener(() =>
                {
                    onFinished?.Invoke(TransformData.FromTransform(go.transform));
                });
            }

            private class cursorDetails : ICursorDescriptionDriver
            {
                public Vector2Int Size
                {
                    get
                    {
                        return new Vector2Int(80, 40);
                    }
                }

                public void onGUI()
                {
                    GUILayout.Label("左键点击放置，右键点击取消");
                }
            }

            class deploy3dObjectsHelper : MonoBehaviour
            {
                public UnityEngine.Events.UnityEvent OnSubmit;
                public UnityEngine.Events.UnityEvent OnCancel;

                private void Update()
                {
                    if (UserInputUtility.GetDown(0))
                    {
                        OnSubmit?.Invoke();
                        Destroy(gameObject);
                    }
                    else if (UserInputUtility.GetDown(1))
                    {
                        OnCancel?.Invoke();
                        Destroy(gameObject);
                    }
                    else
                    {
                        var ray = UserInputUtility.mainCameraToScreenPointRay;
                        if (Physics.Raycast(ray, out RaycastHit hit))
                        {
                            transform.position = hit.point;
                        }
                    }
                }
            }
        }

        public static class History
        {
            public static void Clear()
            {
                m_RuntimeUndo.Purge();
            }


            public static void Delete<T>(T obj) where T : SceneObjectMono
            {
                RuntimeUndo.Destroys(obj);
            }

            public static void Create<T>(T obj) where T : SceneObjectMono
            {
                RuntimeUndo.RegisterCreatedObjects(obj);
            }
        }

        public class ModelFileImportArgs
        {
            public string file
            {
                get;set;
            }
            public Action<NormalSceneObject3D> callback { get; set; }
            public string title { get; set; }
            public string fileType { get; set; }
            public string comId { get; set; }
        }

        public static class Importer
        {
            public static IVisionImportor importor;

            internal static Dictionary<string, GameObject> loadedPrefabs;
            static Importer()
            {
                loadedPrefabs = new Dictionary<string, GameObject>();
                importor = new VisionImportorTrilib();
            }

            internal static void Clear()
            {
                if(loadedPrefabs== null)
				{
                    loadedPrefabs = new Dictionary<string, GameObject>();
                }

                foreach(var kvp in loadedPrefabs)
				{
                    try
                    {
                        Object.Destroy(kvp.Value);
                    }
                    catch
                    {

                    }
                }
                loadedPrefabs.Clear();
            }

            static Stack<ModelFileImportArgs> waittingToProcessing = new Stack<ModelFileImportArgs>();
            static bool isRunningModelProcessing = false;

            public static void AddToImportFiles(string fileName, Action<NormalSceneObject3D> callback, string title = "", string filetype = "fbx", string com_uid = "")
            {
                ModelFileImportArgs arg = new ModelFileImportArgs()
                {
                    file = fileName,
                    callback = callback,
                    title = title,
                    fileType = filetype,
                    comId = com_uid
                };
                waittingToProcessing.Push(arg);
                if(!isRunningModelProcessing)
				{
                    RunImportProcessing();
                }
            }

            private static void RunImportProcessing()
            {
                if (!isRunningModelProcessing)
                {
                    CoroutineHelper.PushCoroutine(processingListAsync());
                }
            }

            private static IEnumerator processingListAsync()
			{
                isRunningModelProcessing = true;
                yield return new WaitForEndOfFrame();
                
                List<NormalSceneObject3D> objects = new List<NormalSceneObject3D>();
                /// 当指定文件队列不为0时,始终循环
                while (waittingToProcessing.Count > 0)
                {
                    /// 是否完成的标记
                    bool isFinished = false;
                    var arg = waittingToProcessing.Pop();
                    /// 处理当前文件之前等待导入器状态不忙(未完成前一个文件的导入)
                    while (VisionImportorTrilib.isBusy)
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    try
					{
                        /// 开始导入请求, 将结果回调添加到当前序列
                        if(!pushReloads(arg, objects, () =>
                         {
                             isFinished = true;
                         }))
						{
                            continue;

                        }
					}
					catch(Exception e)
					{
                        TalbevikDebug.LogError("Load " + arg?.file + " error");
                        TalbevikDebug.LogError(e.Message);
                        TalbevikDebug.LogError(e.StackTrace);

                        isFinished = true;
                    }

                    float timeout = Time.time + 360;

                    while (!isFinished)
                    {
                        yield return new WaitForEndOfFrame();
                        if (timeout < Time.time)
                        {
                            TalbevikDebug.LogError("Timeout:" + arg?.file);
                            importor?.Abort();
                            break;
                        }
                    }
                    yield return new WaitForEndOfFrame();
                    yield return new WaitForEndOfFrame();
                }

                int n = objects.Count;
                var others = new List<NormalSceneObject3D>();

                n = others.Count;
                if( n > 0)
                {
                    TalbevikDebug.LogEditor($"Needs reload: {n}", TalbevikDebugLogType.Normal_5);
                    yield return processingListAsync();
                }
                isRunningModelProcessing = false;
            }

            private static bool pushReloads(ModelFileImportArgs arg, List<NormalSceneObject3D> objects,Action finishedCallback)
            {
                string filename = arg.file;
                string title = arg.title;
                string filetype = arg.fileType;
                string com_uid = arg.comId;
                Action<NormalSceneObject3D> callback = arg.callback;

                if (string.IsNullOrEmpty(filename))
                {
                    TalbevikDebug.LogError("File cant be null");
                    return false;
                }

                if (string.IsNullOrEmpty(title))
                {
                    title = Path.GetFileNameWithoutExtension(filename);
                }
                string sourceFileName = filename;
                string sourceFileType = filetype;

                DateTime st = DateTime.Now;

                importor.ImportFile(filename, (go) =>
                {
                    finishedCallback.Invoke();
                    var ct = PrepareGo(go);

                    ct.SetSourceInfo(sourceFileName, sourceFileType);
                    if(!string.IsNullOrEmpty(com_uid))
					{
                        ((ct.GetConfigFile() as ModelFile3DBase).uid) = com_uid;
                    }
                    callback?.Invoke(ct);

                    objects.Add(ct);

                    var elapsed = DateTime.Now - st;
                }, title, filetype);
                return true;
            }


            private static IEnumerator reloadObjects(int length, List<NormalSceneObject3D> object_Reloads)
            {
                int i = 0;
                while (i < length)
                {
                    var obj = object_Reloads[i];
                    NormalSceneObject3D.ReloadGameObjectByLocalFile(obj.GetConfigFile() as ModelFile3DFBX);
                    yield return new WaitForEndOfFrame();
                    Object.Destroy(obj);
                    i++;
                }
            }

            private static IEnumerator CollectNeedsToReloadObjects(int length, List<NormalSceneObject3D> objects, List<NormalSceneObject3D> object_Reloads)
            {
                int i = 0;
                while (i < length)
                {
                    var obj = objects[i];
                    var assetUnloader = obj.GetComponent<AssetUnloader>();
                    if (assetUnloader)
                    {
                        foreach (var al in assetUnloader.Allocations)
                        {
                            if (al == null)
                            {

                                object_Reloads.Add(obj);
                                break;
                            }
                        }
                    }
                    yield return new WaitForEndOfFrame();

                    ++i;
                }
            }

            public static void ImportFile(string filename, Action<NormalSceneObject3D> callback, string title = "", string filetype = "fbx", string com_uid = "")
            {
                if (string.IsNullOrEmpty(filename))
                {
                    throw new Exception("File cant be null");
                }

                if (string.IsNullOrEmpty(title))
                {
                    title = Path.GetFileNameWithoutExtension(filename);
                }
                string sourceFileName = filename;
                string sourceFileType = filetype;

                importor.ImportFile(filename, (go) =>
                {
                    var ct = PrepareGo(go);
                    ct.SetSourceInfo(sourceFileName, sourceFileType);
                    if (!string.IsNullOrEmpty(com_uid))
                    {
                        ((ct.GetConfigFile() as ModelFile3DBase).uid) = com_uid;
                    }
                    callback?.Invoke(ct);
                }, title, filetype);
            }

            public static void ImportFile(string filename,string title = "",string filetype = "fbx", Transform deploySource = null)
            {
                if (string.IsNullOrEmpty(filename))
                {
                    throw new Exception("File cant be null");
                }

                if (string.IsNullOrEmpty(title))
                {
                    title = Path.GetFileNameWithoutExtension(filename);
                }
                string sourceFileName = filename;
                string sourceFileType = filetype;



                importor.ImportFile(filename, (go) =>
                {
                    var ct = PrepareGo(go);

                    if (deploySource != null)
					{
                        go.transform.position = deploySource.position;
                        go.transform.rotation = deploySource.rotation;
                        go.transform.localScale = deploySource.localScale;
                    }

                    ct.SetSourceInfo(sourceFileName, sourceFileType);

                    CoroutineHelper.DoInLater(() =>
                    {
                        VisionModelDeployer.Enable(ct.GetTransformTarget() as IDeployTarget);
                    }, 0.1f);
                    ct.name = title;
                }, title, filetype);
            }

            private static NormalSceneObject3D PrepareGo(GameObject go)
            {
                NormalSceneObject3D i = VisionImporterUtil.ApplyGameObjectComponents(go);
                go.transform.SetParent(VAEditor.Scene.Root.Root.transform);

                return i;
            }
        }

        public class Lighting
        {

            internal static void ReloadLightAngles()
            {
                MD_GlobalLighting.Light.ApplyLightTransformData(Project.GlobalLighting.transform);
            }

            internal static void ReloadLightDetails()
            {
                var originData = Project?.GlobalLighting?.light;
                var lightComponent = MD_GlobalLighting.Light?.MainLight;

                if (!lightComponent)
                {
                    TalbevikDebug.LogEditor("Global Light Object not exist.", TalbevikDebugLogType.Normal_5);
                    return;
                }

                if (originData != null)
                {
                    lightComponent.gameObject.SetActive(true);
                    lightComponent.type = LightType.Directional;

                    lightComponent.color = originData.color;
                    lightComponent.intensity = originData.intensity;
                }
                else
                {
                    lightComponent.gameObject.SetActive(false);
                }

            }

            internal static void UpdateGlobalLighting()
            {
                try
                {
                    ReloadLightAngles();
                    ReloadLightDetails();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Set light data error.[" + e.ToString() + "]");
                }
            }

            internal static void OnLightInitFinished()
            {
                CoroutineHelper.DoInLater(() =>
                {
                    ReloadLightingData();
                }, 1f);
            }

            private static void ReloadLightingData()
            {
                UpdateGlobalLighting();
            }

            internal static void UpdateGlobalRenderSetting()
            {
                var env = Project.Environment;
                RenderSettings.ambientSkyColor = env.ambientSkyColor;
                RenderSettings.ambientEquatorColor = env.ambientEquatorColor;
                RenderSettings.ambientGroundColor = env.ambientGroundColor;
            }
        }
        internal class _ParticleManager
        {
            internal List<SFXBehaviourParticleSystem> particles;
            int index = 0;

            public void Init_ParticleSystemManager()
            {
                particles = new List<SFXBehaviourParticleSystem>();
                Player.RegisterObject(new PlayerCall());
            }
            internal SFXBehaviourParticleSystem CreateParticle(ResourceContentParticle content, TransformData locate, TimelineContent toStore = null)
            {
                var _s = VAEditor.Scene.Root;
                GameObject go = new GameObject(content.DisplayName + "_" + index++);
                go.transform.SetParent(_s.Root.transform);
                locate.WriteToTransform(go.transform);
                go.transform.localScale = Vector3.one;

                SFXBehaviourParticleSystem s = go.AddComponent<SFXBehaviourParticleSystem>();

                var _r = GameObject.Instantiate(content.GetPrefab(), go.transform);
                _r.transform.localPosition = Vector3.zero;
                particles.Add(s);

                s.SetClip(content);
                s.SetReference(_r);
                s.Init();
                s.sfxInit();

                var c = s.Clip;
                if (toStore == null)
                {
                    toStore = TimelineGUIManager.TryGetTimelineByFreeField(c.start * Player.TimeFiexScale, c.length * Player.TimeFiexScale);
                }
                s.SetTimelineHost(toStore);
                return s;
            }


        }

        class PlayerCall : IPlayableObject
        {
            bool isPrepared = false;

            List<ParticleSystemJob> Jobs = new List<ParticleSystemJob>();

            public void Prepare()
            {
                isPrepared = true;
                Jobs.Clear();
                foreach (var sys in ParticleManager.particles)
                {
                    Jobs.Add(new ParticleSystemJob(sys));
                }
            }

            public void QuitPlay()
            {
                if (!isPrepared)
                {
                    return;
                }

                foreach (var job in Jobs)
                {
                    job.Pause();
                }
                Jobs.Clear();
                isPrepared = false;
            }

            public void Seek(float time)
            {

                if (Player.isPlaying)
                {
                    PlayAs(time);
                    return;
                }
                SeekAsFrame(time);
            }

            void PlayAs(float time)
            {
                foreach (var job in Jobs)
                {
                    var pr = job.main.Clip;
                    if (time >= pr.start && pr.end >= time)
                    {
                        var main = job.mainSys.main;
                        main.simulationSpeed = Player.ElapseSpeed;
                        if (!job.isPlaying)
                        {
                            job.mainSys.time = time - pr.start;
                            job.mainSys.Play();
                            job.isPlaying = true;
                        }
                    }


                    if (time >= job.main.Clip.end && job.isPlaying)
                    {
                        job.Clear();
                    }
                }
            }

            static void SeekAsFrame(float time)
            {
                List<SFXBehaviourParticleSystem> resetList = new List<SFXBehaviourParticleSystem>();
                foreach (var p in ParticleManager.particles)
                {
                    var clip = p.Clip;
                    if (time >= clip.start && time <= clip.end)
                    {
                        resetList.Add(p);
                    }
                    else
                    {
                        p.Clear();
                    }
                }

                foreach (var p in resetList)
                {
                    p.Seek(time);
                }
            }

            void print(object obj)
            {
                UnityEngine.Debug.Log(obj.ToString());
            }
        }

        class ParticleSystemJob
        {
            public SFXBehaviourParticleSystem main;
            public bool isPlaying;
            public UnityEngine.ParticleSystem mainSys;

            public ParticleSystemJob(SFXBehaviourParticleSystem item)
            {
                main = item;
                mainSys = main.main;
                mainSys.Stop(true, UnityEngine.ParticleSystemStopBehavior.StopEmittingAndClear);
            }
            internal void Pause()
            {
                isPlaying = false;
                mainSys.Pause();
            }

            internal void Clear()
            {
                UnityEngine.Debug.Log("Manual Clear.");
                isPlaying = false;
                mainSys.Stop(true, UnityEngine.ParticleSystemStopBehavior.StopEmitting);
            }
        }

        /// <summary>
        /// 属性监听
        /// 本来写了一种响应式的系统,不过考虑时间成本比较长
        /// 
        /// 暂时按照这种方式来做
        /// 
        /// 还有一些不同类型的组件不适用这个接口的Tag
        /// 
        /// 在编辑器重启的时候也需要Destroy并重新StartListenning
        /// </summary>
        public class PropertyListener
        {

            private abstract class HockPair
            {
                public abstract bool CheckValueChanged();
                public abstract void OnValueChangedCallback();
            }
            private class HockPair<T> : HockPair
            {
                T lastValue;
                UnityEngine.Object host;
                Func<T> hocker;
                Action<UnityEngine.Object, T> callback;
                public HockPair(Func<T> hock, UnityEngine.Object master, Action<UnityEngine.Object, T> callback)
                {
                    host = master;
                    hocker = hock;
                    this.callback = callback;
                    lastValue = hock.Invoke();
                }

                public override bool CheckValueChanged() 
                {
                    var newValue = hocker.Invoke();
                    bool isChanged = !(newValue.Equals(lastValue)) ;
                    lastValue = newValue;
                    return isChanged;
                }
                public override void OnValueChangedCallback()
                {
                    callback?.Invoke(host, lastValue);
                }
            }

            private class PropertyListenerBehaviour : UnityEngine.MonoBehaviour
            {
                void Start()
                {
                    map.Clear();
                    singleInstance = this;
                }

                void OnDestroy()
                {
                    map.Clear();
                    singleInstance = null;
                }

                void Update()
                {
                    foreach (var pair in map.Values)
                    {
                        foreach (var checker in pair)
                        {
                            if (checker.CheckValueChanged())
                            {
                                checker.OnValueChangedCallback();
                            }
                        }
                    }
                }
            }

            private static PropertyListenerBehaviour singleInstance;
            static Dictionary<UnityEngine.Object, List<HockPair>> map = new Dictionary<UnityEngine.Object, List<HockPair>>();
            internal static void CreateInstance()
            {
                GameObject gameObject = new GameObject("[PropertyListener]");
                gameObject.AddComponent<PropertyListenerBehaviour>();
            }
            public static void AddListener<T>(Func<T> hock, UnityEngine.Object master, Action<UnityEngine.Object, T> callback)
            {
                if (!map.ContainsKey(master))
                {
                    map.Add(master, new List<HockPair>());
                }
                map[master].Add(new HockPair<T>(hock, master, callback));
            }
        }

        public class Resource : ResourcesProvider
        {
            private static Editor.Resource singleton;
            List<ResourcesProvider> Providers;

            public static ResourcesProvider repo
            {
                get
                {
                    if (singleton == null)
                    {
                        INIT();
                    }
                    return singleton;
                }
            }

            public static void INIT()
            {
                singleton = new Resource();
            }

            public static void RegisterRepo(ResourcesProvider provider)
            {
                (repo as Editor.Resource).Providers.Add(provider);
            }

            internal static bool AlreadyLoad(string bundleName, out AssetBundle loadedBundle)
            {
                loadedBundle = null;
                return false;
            }

            public static void Query<T>(string keyword, Action<T[]> callback)
            {
                string name = typeof(T).Name;
                NetworkQueryUtils.Query(keyword, name, callback);
            }

            private Resource()
            {
                Providers = new List<ResourcesProvider>();
                Providers.Add(new LocalResourcesProvider());
                Providers.Add(new NetworkResourcesProviderVision3D());
                Providers.Add(new TelvarelResourcesProvider());
            }

            private T[] Collecte<T>(Func<ResourcesProvider, T[]> method)
            {
                List<T> collections = new List<T>();
                for (int i = 0; i < Providers.Count; i++)
                {
                    collections.AddRange(method.Invoke(Providers[i]));
                };
                return collections.ToArray();
            }

            public ResourceContentObject[] Get3DObjects()
            {
                return Collecte(provider => { return provider.Get3DObjects(); });
            }
            public ResourceContentAudio[] GetAudios()
            {
                return Collecte(provider => { return provider.GetAudios(); });
            }
            public ResourceContentCharacter[] GetCharacters()
            {
                return Collecte(provider => { return provider.GetCharacters(); });
            }
            public ResourceContentParticle[] GetParticles()
            {
                return Collecte(provider => { return provider.GetParticles(); });
            }
            public ResourceContentScene[] GetScenes()
            {
                return Collecte(provider => { return provider.GetScenes(); });
            }
            public ResourceContentSubtitle[] GetSubtitles()
            {
                return Collecte(provider => { return provider.GetSubtitles(); });
            }
            public ResourceContentText[] GetTexts()
            {
                return Collecte(provider => { return provider.GetTexts(); });
            }
            T[] ResourcesProvider.Get<T>()
            {
                List<T> collects = new List<T>();
                int rl = Providers.Count;
                for (int i = 0; i < rl; i++)
                {
                    var search = Providers[i].Get<T>();
                    if (search != null)
                    {
                        collects.AddRange(search);
                    }
                }
                return collects.ToArray();
            }

            public ResourceContent[] Get(System.Type t)
            {
                List<ResourceContent> collects = new List<ResourceContent>();
                int rl = Providers.Count;
                for (int i = 0; i < rl; i++)
                {
                    var search = Providers[i].Get(t);
                    if (search != null)
                    {
                        collects.AddRange(search);
                    }
                }
                return collects.ToArray();
            }

            public ResourceContentFontPreset[] GetFontPresets()
            {
                return Collecte(provider => { return provider.GetFontPresets(); });
            }
        }

        public class RuntimeEditor
        {

            private Dictionary<string, IRuntimeEditor> m_Editors = new Dictionary<string, IRuntimeEditor>();
            static RuntimeEditor editor = new RuntimeEditor();

            internal static void EditorReady()
            {
                TalbevikDebug.LogEditor("Editor Init Finished ", TalbevikDebugLogType.Normal_1);
                Object.FindObjectOfType<VisionEditorCameraView>()?.SetDirty();
                Editor.Importer.Clear();
            }

            private RuntimeEditor()
            {
                Type ieditor = typeof(IRuntimeEditor);
                foreach (var it in ieditor.Assembly.GetTypes().Where(t => (t.IsClass && ieditor.IsAssignableFrom(t) && !t.IsAbstract)))
                {
                    try
                    {
                        IRuntimeEditor obi = Activator.CreateInstance(it) as IRuntimeEditor;
                        string name = obi.target.Name;
                        if (!m_Editors.ContainsKey(name))
                        {
                            m_Editors.Add(name, null);
                        }
                        else
                        {
                            TalbevikDebug.LogError("already contains editor " + name + " , it will be replaced.");
                        }
                        m_Editors[name] = obi;
                    }
                    catch (Exception e)
                    {
                        TalbevikDebug.LogError(e.Message);
                    }
                }
            }

            public static void Delete(object target)
            {
                if (target == null)
                {
                    TalbevikDebug.LogError("Can not delete an empty object");
                    return;
                }
                deleteObjectByEditors(target);
            }

            private static void deleteObjectByEditors(object target)
            {
                GetEditorBy(target.GetType().Name)?.Delete(target);
            }

            private static IRuntimeEditor GetEditorBy(string name)
            {
                var _lib = editor?.m_Editors;
                if (_lib == null)
                {
                    TalbevikDebug.Exception(new NullReferenceException("RuntimeEditor.Editors is NUll"));
                    return null;
                }
                if (_lib.ContainsKey(name))
                {
                    return _lib[name];
                }
                TalbevikDebug.Exception(new Exception("无法处理类型 :" + name));
                return null;
            }
        }

        public class Selection
        {
        }

        public class Temp
        {

            private static Dictionary<string, Texture2D> downloadedImg = new Dictionary<string, Texture2D>();

            public static void DownloadImageAsync(string url, System.Action<bool, Texture2D> callback)
            {
                if (downloadedImg.ContainsKey(url))
                {
                    callback?.Invoke(true, downloadedImg[url]);
                    return;
                }
                UnityWebRequest request = UnityWebRequestTexture.GetTexture(url);
                request.SendWebRequest().completed += (req) =>
                {
                    if (req.isDone)
                    {
                        try
                        {
                            Texture2D img = DownloadHandlerTexture.GetContent(request);
                            downloadedImg[url] = img;
                            callback?.Invoke(true, downloadedImg[url]);
                        }
                        catch (Exception e)
                        {
                            UnityEngine.Debug.LogError(e.Message + "\n" + url);
                        }
                    }
                    else
                    {
                        callback?.Invoke(false, null);
                    }
                };
            }
        }

        public class UndoStack<T> : IEnumerable<UndoStack<T>.Node> where T : class
        {
            public class Node
            {
                public Node Next;
                public Node Prev;
                public T Data;
                UndoStack<T> m_stack;
                public UndoStack<T> Stack
                {
                    get
                    {
                        return m_stack;
                    }
                }
                public Node(UndoStack<T> stack)
                {
                    m_stack = stack;
                }
            }

            Node m_first;
            Node m_last;
            Node m_tos;
            int m_tosIndex;
            int m_count;
            T[] m_empty = new T[0];

            public int Count
            {
                get
                {
                    return m_count;
                }
            }

            public bool CanPop
            {
                get
                {
                    return m_tosIndex > 0;
                }
            }

            public bool CanRestore
            {
                get
                {
                    return m_tosIndex < m_count;
                }
            }

            public UndoStack(int size)
            {
                if (size < 1)
                {
                    throw new ArgumentOutOfRangeException("size", "size < 1");
                }
                //An extra node used to store the null element right after the last element
                size++;
                m_first = new Node(this);
                //Build double linked list
                Node prev = m_first;
                for (int i = 1; i < size; i++)
                {
                    Node n = new Node(this);
                    n.Prev = prev;
                    prev.Next = n;
                    prev = n;
                }
                m_last = prev;
                //Cyclify
                m_last.Next = m_first;
                m_first.Prev = m_last;
                m_tos = m_first;
            }

            public void Push(T item, List<T> purgeList = null)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("item");
                }
                if (m_tos == m_last)
                {
                    //Wrap around
                    m_last = m_last.Next;
                    m_first = m_first.Next;
                    //Discard first
                    if (purgeList != null)
                    {
                        if (m_tos.Next.Data != null)
                        {
                            purgeList.Add(m_tos.Next.Data);
                        }
                    }
                }
                else
                {
                    if (purgeList != null)
                    {
                        Node c = m_tos;
                        for (int i = 0; i < m_count - m_tosIndex; i++)
                        {
                            if (c.Data != null)
                            {
                                purgeList.Add(c.Data);
                            }
                            c = c.Next;
                        }
                    }
                    m_tosIndex++;
                    m_count = m_tosIndex;
                }
                m_tos.Data = item;
                m_tos = m_tos.Next;
                m_tos.Data = null;
            }

            public T Pop()
            {
                if (!CanPop)
                {
                    throw new InvalidOperationException("Stack is empty");
                }
                m_tos = m_tos.Prev;
                m_tosIndex--;
                return m_tos.Data;
            }

            public T Peek()
            {
                if (!CanPop)
                {
                    throw new InvalidOperationException("Stack is empty");
                }
                return m_tos.Prev.Data;
            }

            public T Restore()
            {
                if (!CanRestore)
                {
                    throw new InvalidOperationException("Nothing to restore");
                }
                T item = m_tos.Data;
                m_tos = m_tos.Next;
                m_tosIndex++;
                return item;
            }

            public void Clear()
            {
                Node node = m_first;
                do
                {
                    node.Data = null;
                    node = node.Next;
                } while ((node.Prev != m_last));
                m_tosIndex = 0;
                m_count = 0;
                m_tos = m_first;
            }

            public Node Find(T data)
            {
                Node n = m_first;
                do
                {
                    if (n.Data == data)
                    {
                        return n;
                    }
                    n = n.Next;
                } while (n != m_first);
                return null;
            }

            public T Purge(Node node)
            {
                if ((node.Stack != this))
                {
                    throw new ArgumentException("node does not belong to this stack");
                }
                if (m_count == 0)
                {
                    throw new InvalidOperationException("stack is empty");
                }
                if (node.Data == null)
                {
                    return null;
                }

                if (node != m_last)
                {
                    if (node == m_first)
                    {
                        m_first = m_first.Next;
                    }
                    if (m_tos == node)
                    {
                        m_tos = m_tos.Next;
                    }
                    Node prev = node.Prev;
                    Node next = node.Next;
                    if (prev != next)
                    {
                        prev.Next = next;
                        next.Prev = prev;
                    }
                    m_last.Next = node;
                    node.Prev = m_last;
                    m_last = node;
                    m_last.Next = m_first;
                    m_first.Prev = m_last;
                }
                m_count--;
                if (m_count < m_tosIndex)
                {
                    m_tosIndex = m_count;
                }
                T result = m_last.Data;
                m_last.Data = null;
                return result;
            }

            IEnumerator<Node> IEnumerable<Node>.GetEnumerator()
            {
                return _GetEnumerator();
            }

            IEnumerator<Node> _GetEnumerator()
            {
                int index = 0;
                Node node = m_first;
                while (true)
                {
                    if (index == m_count)
                    {
                        yield break;
                    }
                    index++;
                    yield return node;
                    node = node.Next;
                    if (node == m_first)
                    {
                        break;
                    }
                }
            }

            public IEnumerator GetEnumerator()
            {
                return _GetEnumerator();
            }
        }

        public class Record
        {
            private object m_oldState;
            private object m_newState;
            private object m_target;

            private UndoRedoCallback m_redoCallback;
            private UndoRedoCallback m_undoCallback;
            private PurgeCallback m_purgeCallback;
            private EraseReferenceCallback m_eraseCallback;

            public object Target
            {
                get
                {
                    return m_target;
                }
                set
                {
                    m_target = value;
                }
            }

            public object OldState
            {
                get
                {
                    return m_oldState;
                }
                set
                {
                    m_oldState = value;
                }
            }

            public object NewState
            {
                get
                {
                    return m_newState;
                }
                set
                {
                    m_newState = value;
                }
            }

            public Record(object target, object newState, object oldState, UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback, EraseReferenceCallback eraseCallback)
            {
                if (redoCallback == null)
                {
                    throw new ArgumentNullException("redoCallback");
                }
                if (undoCallback == null)
                {
                    throw new ArgumentNullException("undoCallback");
                }
                m_target = target;
                m_redoCallback = redoCallback;
                m_undoCallback = undoCallback;
                m_purgeCallback = purgeCallback;
                m_eraseCallback = eraseCallback;
                m_newState = newState;
                m_oldState = oldState;
            }

            public bool Undo()
            {
                return m_undoCallback(this);
            }

            public bool Redo()
            {
                return m_redoCallback(this);
            }

            public void Purge()
            {
                if (m_purgeCallback != null)
                {
                    m_purgeCallback(this);
                }
            }

            public bool Erase(object oldRef, object newRef)
            {
                bool continueIteration = false;
                if (m_eraseCallback != null)
                {
                    continueIteration = m_eraseCallback(this, oldRef, newRef);
                }
                return continueIteration;
            }
        }

        public interface IRuntimeUndo
        {
            event RuntimeUndoEventHandler BeforeUndo;
            event RuntimeUndoEventHandler UndoCompleted;
            event RuntimeUndoEventHandler BeforeRedo;
            event RuntimeUndoEventHandler RedoCompleted;
            event RuntimeUndoEventHandler StateChanged;

            bool Enabled
            {
                get;
                set;
            }

            bool CanUndo
            {
                get;
            }

            bool CanRedo
            {
                get;
            }

            bool IsRecording
            {
                get;
            }

            void BeginRecord();

            void EndRecord();

            void Redo();

            void Undo();

            void Purge();

            void Erase(object oldRef, object newRef, bool ignoreLock = false);

            void Store();

            void Restore();

            Record CreateRecord(UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null);

            Record CreateRecord(object target, object newState, object oldState, UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null);

            void Select(UnityEngine.Object[] objects, UnityEngine.Object activeObject);

            void RegisterCreatedObjects(Battlehub.RTCommon.ExposeToEditor[] createdObjects);

            void DestroyObjects(Battlehub.RTCommon.ExposeToEditor[] destoryedObjects);

            void RecordValue(object target, MemberInfo memberInfo);

            void RecordValue(object target, object accessor, MemberInfo memberInfo);

            void BeginRecordValue(object target, MemberInfo memberInfo);

            void BeginRecordValue(object target, object accessor, MemberInfo memberInfo);

            void EndRecordValue(object target, MemberInfo memberInfo);

            void EndRecordValue(object target, object accessor, MemberInfo memberInfo, Action<object, object> targetErased);

            void BeginRecordTransform(Transform target, Transform parent = null, int siblingIndex = -1);

            void EndRecordTransform(Transform target, Transform parent = null, int siblingIndex = -1);

            void AddComponent(ExposeToEditor obj, Type type);

            void DestroyComponent(Component destroy, MemberInfo[] memberInfo);
        }

        public delegate bool UndoRedoCallback(Record record);
        public delegate void RuntimeUndoEventHandler();

        public delegate void PurgeCallback(Record record);
        public delegate bool EraseReferenceCallback(Record record, object oldRef, object newRef);
        public class VisionUndo : IRuntimeUndo
        {
            public event RuntimeUndoEventHandler BeforeUndo;
            public event RuntimeUndoEventHandler UndoCompleted;
            public event RuntimeUndoEventHandler BeforeRedo;
            public event RuntimeUndoEventHandler RedoCompleted;
            public event RuntimeUndoEventHandler StateChanged;

            public bool Enabled { get; set; }

            public bool CanUndo { get; }

            public bool CanRedo { get; }

            public bool IsRecording { get; }

            public void AddComponent(ExposeToEditor obj, Type type)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void BeginRecord()
            {
                TalbevikDebug.NotImplementedException();
            }

            public void BeginRecordTransform(Transform target, Transform parent = null, int siblingIndex = -1)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void BeginRecordValue(object target, MemberInfo memberInfo)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void BeginRecordValue(object target, object accessor, MemberInfo memberInfo)
            {
                TalbevikDebug.NotImplementedException();
            }

            public Record CreateRecord(UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null)
            {
                TalbevikDebug.NotImplementedException();
                return null;
            }

            public Record CreateRecord(object target, object newState, object oldState, UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null)
            {
                TalbevikDebug.NotImplementedException();
                return null;
            }

            public void DestroyComponent(Component destroy, MemberInfo[] memberInfo)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void DestroyObjects(ExposeToEditor[] destoryedObjects)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void EndRecord()
            {
                TalbevikDebug.NotImplementedException();
            }

            public void EndRecordTransform(Transform target, Transform parent = null, int siblingIndex = -1)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void EndRecordValue(object target, MemberInfo memberInfo)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void EndRecordValue(object target, object accessor, MemberInfo memberInfo, Action<object, object> targetErased)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void Erase(object oldRef, object newRef, bool ignoreLock = false)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void Purge()
            {
                TalbevikDebug.NotImplementedException();
            }

            public void RecordValue(object target, MemberInfo memberInfo)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void RecordValue(object target, object accessor, MemberInfo memberInfo)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void Redo()
            {
                TalbevikDebug.NotImplementedException();
            }

            public void RegisterCreatedObjects(ExposeToEditor[] createdObjects)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void Restore()
            {
                TalbevikDebug.NotImplementedException();
            }

            public void Select(UnityEngine.Object[] objects, UnityEngine.Object activeObject)
            {
                TalbevikDebug.NotImplementedException();
            }

            public void Store()
            {
                TalbevikDebug.NotImplementedException();
            }

            public void Undo()
            {
                TalbevikDebug.NotImplementedException();
            }
        }

        public class Utility
        {
            public static VisionProgressBar progressBar
            {
                get
                {
                    return VisionProgressBar.singleton;
                }
            }

            public static void DisplayProgressBar(string title, string msg, float progress)
            {
                VisionProgressBar.singleton.UpdateDetails(title, msg, progress, false);
            }

            public static bool DisplayCancelableProgressBar(string title, string msg, float progress)
            {
                VisionProgressBar.singleton.UpdateDetails(title, msg, progress, true);
                return VisionProgressBar.CancelClicked;
            }

            public static void ClearProgressBar()
            {
                VisionProgressBar.singleton.gameObject.SetActive(false);
            }

            public static bool isProgressBarActived()
            {
                return VisionProgressBar.singleton.gameObject.activeInHierarchy;
            }
        }

        internal static class App
        {
            public static string AppName { get; } = "VisionMovieDirector";

            public static void LoadHomePage()
            {
                bool isEmptyScene = true;
                try
                {
                    isEmptyScene = false;
                }
                catch
                {

                }

                if (!isEmptyScene)
                {
                    DialogResult res = TalbevikCor.Win32.MessageBox.ShowTopMost("未保存的内容将会丢失, 是否保存?", "退出", DefaultButtons.YESNOCANCEL);
                    switch (res)
                    {
                        case DialogResult.Cancel:
                            break;
                        case DialogResult.Yes:
                            ProjectSaver.nextSaveDoneCallback = IfSuccessBackHome;
                            ProjectSaver.SaveProject(false);
                            break;
                        case DialogResult.No:
                            Editor.BackHomepage();
                            break;
                    }
                    return;
                }
                else
                {
                    Editor.BackHomepage();
                    return;
                }
            }

            private static void IfSuccessBackHome(bool success)
            {
                if(success)
				{
                    Editor.BackHomepage();
                }
				else
				{
                    TalbevikCor.Win32.MessageBox.ShowTopMost("保存失败");
                }
            }

            public static void LoadEditor()
            {
                SceneManager.LoadScene(2, LoadSceneMode.Single);
            }

            public static void Load3DMapEditor()
            {
                SceneManager.LoadScene(6, LoadSceneMode.Single);
            }

            public static void LoadEditorByProj()
            {
                SceneManager.LoadScene(5, LoadSceneMode.Single);
            }

            public static void LoadEditorUI()
            {
                SceneManager.LoadScene(3, LoadSceneMode.Additive);
            }

            internal static void LoadDebugModule()
            {
                SceneManager.LoadScene(4, LoadSceneMode.Additive);
            }

            internal static void ForceQuit(bool ignoreReasons = true)
            {
                if (ignoreReasons)
                {
                    Editor.killApp();
                }

                if (VAEditor.Actived)
                {
                    bool requestsSave = false;
                    if (!ignoreReasons)
                    {
                        requestsSave = VAEditor.RuntimeEditor_BT.Undo.CanUndo;
                    }

                    if (requestsSave)
                    {
                        DialogResult ret = TalbevikCor.Win32.MessageBox.ShowTopMost("有内容尚未保存, 是否保存?", "退出程序", DefaultButtons.YESNOCANCEL);
                        switch (ret)
                        {
                            case DialogResult.Cancel:
                                break;
                            case DialogResult.Yes:
                                ProjectSaver.nextSaveDoneCallback = Editor.IfSuccessKillApp;
                                ProjectSaver.SaveProject(false);
                                break;
                            case DialogResult.No:
                                Editor.killApp();
                                break;
                        }
                    }
					else
					{
                        Editor.killApp();
                    }

                }
				else
				{
                    Editor.killApp();
				}
            }
        }
    }
}
