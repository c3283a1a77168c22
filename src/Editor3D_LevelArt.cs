/*
 * Places a level-art scene prefab into the editing scene and keeps derived state that must be
 * rebuilt together: the instance, a content hash, the disabled scene cameras, and raycast wrappers
 * for the colliders. The configuration overload of Deploy ends in the prefab overload, which
 * clears the old scene, adds missing mesh colliders, and then calls the listeners whose owners are
 * alive. The configuration field tracks the project entry; UpdateXmlFile and UnloadSceneIfLoaded
 * remove the old entry from the project cache before replacing or dropping it. The remaining
 * helpers compute bounds, route selection to the property panel, and hide or restore the transform
 * tool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Battlehub.RTCommon;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 关卡美术 (场景素材) 编辑器: 把一个场景预制体摆进编辑场景, 记下它里面保存的机位和碰撞体,
/// 应用它带的环境光照, 把它作为 levelart.json 写进工程. 同一时间只有一个场景; 换场景先卸载旧的.
/// 最近创建的实例是 lastEditor.
/// </summary>
public class Editor3D_LevelArt : editorbase
{
    /// <summary>
    /// Only configurations whose SceneType equals this string can be restored by
    /// Deploy(SceneConfiguration).
    /// </summary>
    const string _TYPE_ASSETBUNDLE = "assetsbundle";

    public static Editor3D_LevelArt lastEditor { get; private set; }

    private GameObject deployed;
    /// <summary>
    /// RemoveDeployed resets this to 0. It is only compared while deployed is alive, so 0 never
    /// matches by itself.
    /// </summary>
    private int deployedHash;
    private SceneConfiguration configuration;
    /// <summary>
    /// SetHandleVisible(true) restores this tool. It starts as Move, so showing handles from None
    /// before they were ever hidden selects the move tool.
    /// </summary>
    private RuntimeTool toolBeforeHidden = RuntimeTool.Move;
    private readonly List<IVisionRaycastObject> colliders = new List<IVisionRaycastObject>();
    /// <summary>
    /// Each listener is paired with its owner. Pairs whose owner has been destroyed are dropped on
    /// the next Deploy.
    /// </summary>
    private readonly List<KeyValuePair<Object, Action>> sceneLoadedListeners = new List<KeyValuePair<Object, Action>>();

    /// <summary>
    /// 场景里保存的机位 (场景自带的相机), 按场景里的顺序. 这些相机本身被关掉, 只作为视角用.
    /// </summary>
    public List<Transform> cameras { get; } = new List<Transform>();

    public Editor3D_LevelArt()
    {
        EditorName = "关卡场景";
        lastEditor = this;
    }

    /// <summary>
    /// 摆放场景预制体. hash 标识场景内容, 与当前已摆放的相同时什么也不做.
    /// </summary>
    internal void Deploy(GameObject scene, int hash)
    {
        // A null or destroyed prefab is ignored. The same hash with a live instance keeps the
        // current instance, cameras and colliders untouched.
        if (!scene || (deployed && deployedHash == hash))
            return;
        // Must run before instantiating, because it empties the cameras and colliders lists, which
        // are refilled below for the new instance only.
        RemoveDeployed();
        deployed = Object.Instantiate(scene);
        // Instantiate appends "(Clone)" to the name; this restores the prefab's name.
        deployed.name = scene.name;
        deployedHash = hash;

        // includeInactive is true, so cameras on inactive children are also disabled and listed.
        foreach (var camera in deployed.GetComponentsInChildren<Camera>(true))
        {
            camera.enabled = false;
            cameras.Add(camera.transform);
        }
        // 场景素材常常不带碰撞体; 没有的网格补一个, 让点选和放置能落在地面上.
        foreach (var meshFilter in deployed.GetComponentsInChildren<MeshFilter>())
        {
            if (!meshFilter.GetComponent<Collider>())
                meshFilter.gameObject.AddComponent<MeshCollider>().sharedMesh = meshFilter.sharedMesh;
        }
        // This overload returns only active objects, so colliders on inactive children, including
        // ones just added, are not wrapped.
        foreach (var collider in deployed.GetComponentsInChildren<Collider>())
            colliders.Add(new ColliderRaycast(collider));

        // 监听者所在的物体已销毁的, 顺便去掉.
        sceneLoadedListeners.RemoveAll(l => !l.Key);
        // The loop runs over a copy, so a callback may add listeners; those added listeners are
        // first called on a later deploy.
        foreach (var listener in sceneLoadedListeners.ToArray())
            listener.Value();
    }

    /// <summary>
    /// 从工程里的 levelart.json 恢复场景: 场景资源包的数据以 Base64 存在配置里.
    /// </summary>
    internal void Deploy(SceneConfiguration config)
    {
        if (config == null || config.SceneType != _TYPE_ASSETBUNDLE || string.IsNullOrEmpty(config.RawData))
            return;
        // Convert.FromBase64String throws FormatException on malformed data, and nothing here
        // catches it.
        var bundle = AssetBundle.LoadFromMemory(Convert.FromBase64String(config.RawData));
        if (bundle == null)
        {
            TalbevikDebug.LogError("无法读取场景资源: " + config.SceneName);
            return;
        }
        var scene = bundle.LoadAllAssets<GameObject>().FirstOrDefault();
        // Unload(false) frees the bundle but keeps the loaded prefab usable, so it can still be
        // instantiated below.
        bundle.Unload(false);
        if (!scene)
        {
            TalbevikDebug.LogError("场景资源里没有场景: " + config.SceneName);
            return;
        }
        // The hash comes from SceneFile, so the same file name with the scene already deployed
        // changes nothing; a null name hashes as the empty string.
        Deploy(scene, (config.SceneFile ?? string.Empty).GetHashCode());
        // This is assigned even when the prefab call returned early on a matching hash.
        configuration = config;
    }

    /// <summary>
    /// 应用场景带的环境设置 (环境光, 雾, 反射); 没有配置时保持当前设置.
    /// </summary>
    internal void UpdateEnv(SceneConfig config)
    {
        if (config == null)
            return;
        var env = config.environment;
        RenderSettings.haloStrength = env.haloStrength;
        RenderSettings.defaultReflectionResolution = env.defaultReflectionResolution;
        RenderSettings.defaultReflectionMode = env.defaultReflectionMode;
        RenderSettings.reflectionBounces = env.reflectionBounces;
        RenderSettings.reflectionIntensity = env.reflectionIntensity;
        RenderSettings.subtractiveShadowColor = env.subtractiveShadowColor;
        RenderSettings.flareStrength = env.flareStrength;
        RenderSettings.ambientMode = env.ambientMode;
        RenderSettings.ambientSkyColor = env.ambientSkyColor;
        RenderSettings.ambientEquatorColor = env.ambientEquatorColor;
        RenderSettings.ambientGroundColor = env.ambientGroundColor;
        RenderSettings.ambientIntensity = env.ambientIntensity;
        RenderSettings.fog = env.fog;
        RenderSettings.fogMode = env.fogMode;
        RenderSettings.fogColor = env.fogColor;
        RenderSettings.fogDensity = env.fogDensity;
        RenderSettings.fogStartDistance = env.fogStartDistance;
        RenderSettings.fogEndDistance = env.fogEndDistance;
        RenderSettings.flareFadeSpeed = env.flareFadeSpeed;
    }

    /// <summary>
    /// 把摆放的场景记进工程 (levelart.json), 替换之前记下的. 只有本地资源包形式的场景能记.
    /// </summary>
    internal void UpdateXmlFile(ResourceContentScene content)
    {
        // Any other content type leaves both the current configuration and the project unchanged.
        if (!(content is ResourceContentSceneLocalPureAB ab))
            return;
        // The old entry leaves the project cache before the new configuration replaces the field.
        RemoveConfiguration();
        configuration = new SceneConfiguration(ab);
    }

    /// <summary>
    /// 工程里记的天空盒 (sky.json) 在编辑器准备好之后重新摆放.
    /// </summary>
    internal void Reload(SkyboxConf file)
    {
        file.InstantiateDeploy();
    }

    internal bool CanUnloadScene() => deployed != null;

    /// <summary>
    /// 卸载当前场景, 并从工程里去掉它的记录.
    /// </summary>
    internal void UnloadSceneIfLoaded()
    {
        // When nothing is deployed, the recorded configuration also stays in the project.
        if (!deployed)
            return;
        RemoveDeployed();
        RemoveConfiguration();
    }

    /// <summary>
    /// 当前场景里所有碰撞体.
    /// </summary>
    internal IEnumerable<IVisionRaycastObject> GetColliders() => colliders;

    /// <summary>
    /// 静态 3D 场景 (导入的模型) 的碰撞体; 静态场景编辑器还没有根物体时为空.
    /// </summary>
    internal IEnumerable<IVisionRaycastObject> GetStaticSceneColliders()
    {
        var root = Editor3DSceneStatic.Editor?.root;
        return root ? root.ComputeColliders() : Enumerable.Empty<IVisionRaycastObject>();
    }

    /// <summary>
    /// 每次摆放新场景后调用 callback; owner 销毁后不再调用.
    /// </summary>
    internal void AddListenToOnSceneLoaded(Object owner, Action callback)
    {
        // Duplicates are not checked, so registering the same pair twice calls the callback twice
        // on each deploy.
        sceneLoadedListeners.Add(new KeyValuePair<Object, Action>(owner, callback));
    }

    /// <summary>
    /// 当前场景所有渲染器合起来的包围盒; 没有场景或场景里没有渲染器时返回 false.
    /// </summary>
    internal bool TryCalculateSceneBounds(out Bounds bounds)
    {
        bounds = default;
        if (!deployed)
            return false;
        var renderers = deployed.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
            return false;
        // The min and max start from the first renderer, so the world origin is not pulled in.
        // Example: x ranges 2..4 and 6..10 give a centre of 6 and a size of 8.
        Vector3 min = renderers[0].bounds.min, max = renderers[0].bounds.max;
        foreach (var renderer in renderers)
        {
            min = Vector3.Min(min, renderer.bounds.min);
            max = Vector3.Max(max, renderer.bounds.max);
        }
        // The Bounds constructor takes a full size, not extents, so max minus min is passed as is.
        bounds = new Bounds((min + max) * 0.5f, max - min);
        return true;
    }

    /// <summary>
    /// 选中变了: 属性面板显示新选中物体的属性, 没有选中或它没有属性时显示默认内容.
    /// </summary>
    internal void onSelectionStateChanged()
    {
        var selected = VAEditor.RuntimeEditor_BT.Selection.activeGameObject;
        // With no selection or no provider this is null, and SetOn then shows the default
        // properties.
        var provider = selected ? selected.GetComponent<IPropertiesProvider>() : null;
        VAEditor.Editor.GetMainDynamicPropertiesPanel()?.SetOn(provider);
    }

    /// <summary>
    /// 显示或藏起移动/旋转手柄. 藏起时记下当前工具, 再显示时恢复它.
    /// </summary>
    internal void SetHandleVisible(bool visible)
    {
        var tools = VAEditor.RuntimeEditor_BT.Tools;
        if (visible)
        {
            // The tool is restored only from None, so a tool picked while the handles are visible
            // is not overwritten.
            if (tools.Current == RuntimeTool.None)
                tools.Current = toolBeforeHidden;
        }
        else if (tools.Current != RuntimeTool.None)
        {
            // Hiding twice keeps the first saved tool, because the second call already sees None.
            toolBeforeHidden = tools.Current;
            tools.Current = RuntimeTool.None;
        }
    }

    private void RemoveDeployed()
    {
        if (deployed)
            Object.Destroy(deployed);
        deployed = null;
        deployedHash = 0;
        cameras.Clear();
        colliders.Clear();
    }

    private void RemoveConfiguration()
    {
        if (configuration != null)
            Vision.MovieDirector.Editor.cache.Root.Remove(configuration);
        configuration = null;
    }

    /// <summary>
    /// 让场景里的碰撞体 (Collider) 参加编辑器的射线检测.
    /// </summary>
    private class ColliderRaycast : IVisionRaycastObject
    {
        private readonly Collider collider;

        public ColliderRaycast(Collider collider)
        {
            this.collider = collider;
        }

        public bool IntersectRay(Ray ray, out RaycastHit hitinfo)
        {
            // hitinfo must be assigned on every path; a destroyed collider returns false with a
            // default hit.
            hitinfo = default;
            // 65535 是编辑器射线检测的最远距离.
            return collider && collider.Raycast(ray, out hitinfo, 65535);
        }
    }
}
