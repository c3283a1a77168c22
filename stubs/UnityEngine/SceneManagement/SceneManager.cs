// Stand-in for UnityEngine.SceneManagement.SceneManager (UnityEngine.CoreModule). The scenes "in the build
// settings" are the names, in build-index order, of the environment variable VISION_BUILD_SCENES
// (separated by ';'); a name or index not on it fails to load as in Unity. As in Unity, a load takes effect
// at the end of the frame (EngineLoop.RunFrame): LoadSceneMode.Single first destroys the objects of the
// scenes it replaces, but for those kept with DontDestroyOnLoad, and makes the new scene the only one;
// Additive adds it. No scene content is made: sceneLoaded tells whoever makes it (the start program), and
// the scripts made in it wake (Awake, OnEnable) together after it, once all the scene's objects are there.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private const string BuildScenesVariable = "VISION_BUILD_SCENES";

        private static readonly List<Scene> s_Loaded = new List<Scene>();
        // the scene each root object was made in, by instance id
        private static readonly Dictionary<int, int> s_SceneOfRoot = new Dictionary<int, int>();
        private static Scene s_Active;
        private static int s_NextHandle;
        // the loads asked for in this frame: build index and mode
        private static readonly List<KeyValuePair<int, LoadSceneMode>> s_Pending = new List<KeyValuePair<int, LoadSceneMode>>();

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount
        {
            get
            {
                EnsureFirstScene();
                return s_Loaded.Count;
            }
        }

        public static Scene GetActiveScene()
        {
            EnsureFirstScene();
            return s_Active;
        }

        public static Scene GetSceneAt(int index)
        {
            EnsureFirstScene();
            if (index < 0 || index >= s_Loaded.Count)
            {
                throw new ArgumentException("Index out of range");
            }
            return s_Loaded[index];
        }

        public static void LoadScene(string sceneName)
        {
            int index = Array.FindIndex(BuildScenes(), n => Matches(n, sceneName));
            Load(index, sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Load(sceneBuildIndex, null, mode);
        }

        // Destroys the scene's objects (at the end of the frame) and takes it off the loaded scenes.
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            EnsureFirstScene();
            if (!s_Loaded.Contains(scene))
            {
                throw new ArgumentException("Scene to unload is invalid");
            }
            if (s_Loaded.Count == 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + scene.name + ", is not supported. Please use SceneManager.LoadScene()/EditorSceneManager.OpenScene() to switch to another scene.");
                return null;
            }
            AssignNewRoots();
            DestroyObjectsOf(scene);
            s_Loaded.Remove(scene);
            if (s_Active == scene)
            {
                s_Active = s_Loaded[0];
            }
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        // sceneName is null for a load by build index.
        private static void Load(int buildIndex, string sceneName, LoadSceneMode mode)
        {
            EnsureFirstScene();
            string[] names = BuildScenes();
            if (buildIndex < 0 || buildIndex >= names.Length)
            {
                Debug.LogError(sceneName == null
                    ? "Scene with build index: " + buildIndex + " couldn't be loaded because it has not been added to the build settings."
                    : "Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            s_Pending.Add(new KeyValuePair<int, LoadSceneMode>(buildIndex, mode));
        }

        // The frame loop's end: the loads asked for, in order.
        internal static void LoadPending()
        {
            while (s_Pending.Count > 0)
            {
                KeyValuePair<int, LoadSceneMode> load = s_Pending[0];
                s_Pending.RemoveAt(0);
                AssignNewRoots();
                Scene scene = NewScene(BuildScenes(), load.Key);
                if (load.Value == LoadSceneMode.Single)
                {
                    foreach (Scene old in s_Loaded)
                    {
                        DestroyObjectsOf(old, true);
                    }
                    s_Loaded.Clear();
                    s_Loaded.Add(scene);
                    s_Active = scene;
                }
                else
                {
                    s_Loaded.Add(scene);
                }
                GameObject.BeginSceneLoad();
                try
                {
                    sceneLoaded?.Invoke(scene, load.Value);
                }
                finally
                {
                    GameObject.EndSceneLoad();
                }
            }
        }

        // The scene a player starts with: build scene 0, or an untitled one when there is no build list.
        private static void EnsureFirstScene()
        {
            if (s_Loaded.Count > 0)
            {
                return;
            }
            string[] names = BuildScenes();
            s_Active = names.Length > 0 ? NewScene(names, 0) : new Scene(++s_NextHandle, "", -1);
            s_Loaded.Add(s_Active);
        }

        private static Scene NewScene(string[] names, int buildIndex)
        {
            return new Scene(++s_NextHandle, System.IO.Path.GetFileNameWithoutExtension(names[buildIndex]), buildIndex);
        }

        // The root objects made since the last scene change belong to the scene active meanwhile.
        private static void AssignNewRoots()
        {
            List<GameObject> roots = Roots();
            HashSet<int> alive = new HashSet<int>(roots.Select(go => go.m_InstanceId));
            foreach (int gone in s_SceneOfRoot.Keys.Where(id => !alive.Contains(id)).ToList())
            {
                s_SceneOfRoot.Remove(gone);
            }
            foreach (GameObject go in roots)
            {
                if (!s_SceneOfRoot.ContainsKey(go.m_InstanceId))
                {
                    s_SceneOfRoot[go.m_InstanceId] = s_Active.m_Handle;
                }
            }
        }

        private static void DestroyObjectsOf(Scene scene, bool now = false)
        {
            foreach (GameObject go in Roots())
            {
                if (!go.m_DontDestroyOnLoad && s_SceneOfRoot.TryGetValue(go.m_InstanceId, out int handle) && handle == scene.m_Handle)
                {
                    s_SceneOfRoot.Remove(go.m_InstanceId);
                    if (now) Object.DestroyImmediate(go);
                    else Object.Destroy(go);
                }
            }
        }

        private static List<GameObject> Roots()
        {
            return Object.LiveObjects().OfType<GameObject>().Where(go => go.transform.parent == null).ToList();
        }

        private static string[] BuildScenes()
        {
            string list = Environment.GetEnvironmentVariable(BuildScenesVariable);
            return string.IsNullOrEmpty(list) ? new string[0] : list.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()).ToArray();
        }

        // A scene is named by its name or by its path in the project ("Assets/Scenes/m02-home.unity").
        private static bool Matches(string buildScene, string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                return false;
            }
            string bare = System.IO.Path.GetFileNameWithoutExtension(buildScene);
            return string.Equals(buildScene, sceneName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(bare, System.IO.Path.GetFileNameWithoutExtension(sceneName), StringComparison.OrdinalIgnoreCase);
        }
    }
}
