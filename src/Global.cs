/*
 * Holds the editor's app-wide state and helpers: a named-event registry, lazily loaded editor and
 * hotkey configs, user settings read from config.json, typed parameter getters, UI scale handling,
 * the global lighting panel, and temp and download paths. GlobalEvents is built once, as
 * Global.Event, when Global is first used. It registers the fixed editor pages and then every
 * method marked with VisionGlobalEventsAttribute, which callers later fetch by name with GetEvent.
 * UI scale comes from the -uiscale launch argument or from SetUIScaleLevel, which then notifies
 * the scalers in the scene. Lighting setters write both the runtime light and the project data,
 * then refresh the properties drawer.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

using IO = System.IO;

using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System.Linq;

using Vision;

using Environment = System.Environment;
using TalbevikCor.Unity;
using LitJson;
using Vision.MovieDirector;
using Vision.Reporter;
using Vision.Config;

 /// <summary>
 /// Maps event names to parameterless actions; the single instance lives in Global.Event, so the
 /// registry is filled once, the first time Global is touched.
 /// </summary>
 internal class GlobalEvents
{
    private Dictionary<string, System.Action> globalEvents = new Dictionary<string, Action>();
    /// <summary>
    /// DeclaredOnly lists each method only under the type that declares it, so an inherited method
    /// is not registered twice; Instance and NonPublic widen the search beyond public statics.
    /// </summary>
    private const BindingFlags ALL = BindingFlags.Public
                         | BindingFlags.NonPublic
                         | BindingFlags.Static
                         | BindingFlags.Instance
                         | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Fixed editor pages go in first and reflection-found events after, so an attributed method
    /// whose event name matches one of these keys replaces that entry.
    /// </summary>
    internal GlobalEvents()
    {
        // 工作台
        AddEvent("editor-md-help", VisionMovieDirector.OpenHelpPage);
        AddEvent("editor-md-report", VisionMovieDirector.OpenReportPage);
        AddEvent("editor-md-aboutv3d", VisionMovieDirector.OpenAboutPage);
        AddEvent("editor-md-alphatest", VisionMovieDirector.OpenAlphaTest);
        
        // The timing covers only the attribute scan below, which is logged as TotalCost in
        // milliseconds.
        var start = DateTime.Now;
        var typeAssemblyInfo = typeof(VisionGlobalEventsAttribute).Assembly;
        foreach (var t in typeAssemblyInfo.GetCustomAttributes<VisionGlobalEventsAttribute>().Select(t => t.TypeId))
        {
            Debug.LogError(t?.ToString());
        }
        // Scans every type in the assembly that defines VisionGlobalEventsAttribute, not the
        // caller's assembly.
        foreach (var method in typeAssemblyInfo.GetTypes().SelectMany(t => t.GetMethods(ALL))
            .Where(m => m.GetCustomAttribute<VisionGlobalEventsAttribute>() != null)
            )
        {
            var obj = method.GetCustomAttribute<VisionGlobalEventsAttribute>();
            if (obj != null)
            {
                var name = obj.eventName;
                // An empty eventName falls back to the method name, so a method Foo registers as
                // "Foo".
                if (string.IsNullOrEmpty(name))
                    name = method.Name;
                AddEvent(name, InvokeMethod(method));
                TalbevikDebug.LogEditor("add global " + name, "green", TalbevikDebugLogType.Normal_1);
            }
            else
            {
                TalbevikDebug.LogError("ErrorMethod:" + method.Name);
            }
        }
        var totalTime = DateTime.Now - start;
        TalbevikDebug.LogEditor("TotalCost:" + totalTime.TotalMilliseconds.ToString("F") + " ms", "green", TalbevikDebugLogType.Normal_1);
    }

    /// <summary>
    /// Invoke(null, null) calls the method with no target and no arguments, so only static
    /// parameterless methods run; any other attributed method is still registered but throws when
    /// its event fires.
    /// </summary>
    private Action InvokeMethod(MethodInfo method)
    {
        return () =>
        {
            method.Invoke(null, null);
        };
    }


    /// <summary>
    /// Adds or replaces: a second call with the same name overwrites the earlier action rather than
    /// chaining it.
    /// </summary>
    public void AddEvent(string method, System.Action caller)
    {
        if (!globalEvents.ContainsKey(method))
            globalEvents.Add(method, null);
        globalEvents[method] = caller;
    }

    /// <summary>
    /// Removing a name that is not registered does nothing.
    /// </summary>
    public void RemoveEvent(string method)
    {
        if (globalEvents.ContainsKey(method))
        {
            globalEvents.Remove(method);
        }
    }
    
    /// <summary>
    /// An unknown name logs an error and returns null, so callers must check the result before
    /// invoking it.
    /// </summary>
    public System.Action GetEvent(string eventName)
    {
        if (globalEvents.ContainsKey(eventName)) return globalEvents[eventName];
        TalbevikDebug.LogError("No such event '" + eventName + "'");
        return null;
    }
    
}

/// <summary>
/// Its static fields and static constructor run on first use of Global, and that also builds Event,
/// which scans the assembly.
/// </summary>
internal static class Global
{
    public const string UpgradeUrl = "http://www.vendor.example/app/buy";

    public const string OnlineHelpUrl = "http://www.vendor.example/help-517.html";

    public const string ProductUrl = "http://www.vendor.example/app/";

    public const string WelcomeUrl = "http://www.vendor.example/client/webpage/app-promotion.html";

    /// <summary>
    ///     用户登录服务器地址
    /// </summary>
    public const string LoginServer = "http://www.vendor.example/app/clientapi/login/";

    //用户注册服务器
    public const string RegisterServer = "http://www.vendor.example/app/clientapi/register";

    //模板分类元数据
    public static readonly string TemplateTaxonomy = ServerAddress.Resource("http://www.vendor.example/client/resource/fsvs-template2/taxonomy");

    //模板分类详情
    /// <summary>
    ///     4个参数，catid version page pagesize
    /// </summary>
    public static readonly string TemplateCategoryDetail = ServerAddress.Resource(
        "http://www.vendor.example/client/resource/fsvs-template2?catid={0}&version={1}&page={2}&pagesize={3}");

    //天空盒
    public static readonly string SkyboxTaxonomy = ServerAddress.Resource("http://www.vendor.example/client/resource/fsvs-skybox/taxonomy");

    /// <summary>
    ///     4 paramaters: catid page pagesize search
    /// </summary>
    public static readonly string SkyboxCategoryDetail = ServerAddress.Resource(
        "http://www.vendor.example/client/resource/fsvs-skybox?catid={0}&page={1}&pagesize={2}&search={3}");

    /// <summary>
    /// Characters rejected in a single file name.
    /// </summary>
    public const string FilePathNotLeagelChars = "<>/\\|:\"*?";

    /// <summary>
    /// The same set without '/', '\\' and ':', so a full path with separators or a drive colon
    /// passes the check.
    /// </summary>
    public const string FilePathNotLeagelCharsSan = "<>|\"*?";

    private static Vision.Config.EditorConfig m_EditorConf;

    /// <summary>
    /// Loaded lazily from Resources at Data/Data; while that load returns null, it is retried on
    /// every access.
    /// </summary>
    public static Vision.Config.EditorConfig Data
    {
        get
        {
            if (m_EditorConf == null) m_EditorConf = Resources.Load<Vision.Config.EditorConfig>("Data/Data");
            return m_EditorConf;
        }
    }

    /// <summary>
    /// This and GetErrorImage both go through Data, so they depend on the EditorConfig asset
    /// loading.
    /// </summary>
    internal static string GetAnimateNameTranslate(string name)
    {
        return Data.GetTranslateCH(name);
    }


    /// <summary>
    /// Frame number that must be passed before CLC collects again.
    /// </summary>
    private static int gccount;
    /// <summary>
    /// Get-only; set once in the static constructor, either from config.json or from the defaults.
    /// </summary>
    public static _ProgramSetting Setting { get; }

    /// <summary>
    /// Throttles full garbage collections: after a collect on frame 10, gccount becomes 15, so the
    /// next call that collects is on frame 16 or later, and calls in between do nothing.
    /// </summary>
    internal static void CLC()
    {
        if (gccount < Time.frameCount)
        {
            GC.Collect();
            gccount = Time.frameCount + 5;
        }
    }

    /// <summary>
    /// This property initializer runs before the static constructor body, so GlobalEvents is built
    /// before the settings are read.
    /// </summary>
    public static GlobalEvents Event { get; private set; } = new GlobalEvents();

    static Global()
    {
        gccount = 0;
        // A relative path, so the file is looked up in the process's current working directory.
        var configJson = "config.json";
        // load user configs;
        if (File.Exists(configJson))
        {
            // A malformed or unreadable config.json falls back to the default settings.
            try
            {
                Setting = JsonMapper.ToObject<_ProgramSetting>
                    (File.ReadAllText(configJson));
            }
            catch (Exception)
            {
                Setting = _ProgramSetting.GetDefaultPage();
            }
        }

        else
        {
            // A missing config file gives the default settings, the same as a failed parse.
            Setting = _ProgramSetting.GetDefaultPage();
        }
    }

    internal static Texture GetErrorImage(string tag = "")
    {
        
        return Data.GetErrorT(tag);
    }

    /// <summary>
    /// Registry of typed parameter getters. Providers are keyed by the short type name
    /// (typeof(T).Name, e.g. "Single" for float), and each maps parameter names to Func&lt;T&gt;
    /// getters that run on every Get, so the values are read live.
    /// </summary>
    public static class Param
    {
        static Dictionary<string, ParamProvider> providers;

        static Param()
        {
            providers = new Dictionary<string, ParamProvider>();
            addSampleProviders();
        }

        /// <summary>
        /// Returns default(T) when no provider is registered for T, and the provider in turn
        /// returns default(T) for an unknown parameter name.
        /// </summary>
        public static T Get<T>(string paramName)
        {
            var tname = typeof(T).Name;
            if (providers.ContainsKey(tname))
            {
                return ((providers[tname]) as ParamProvider<T>).GetValue(paramName);
            }

            return default(T);
        }

        public static bool Contains(string paramName)
        {
            return providers.ContainsKey(paramName);
        }

        /// <summary>
        /// Registers providers for string, float, int, Vector2 and RectTransform;
        /// ParamProviderColor exists but is not registered here, so Get&lt;Color&gt; returns
        /// default until one is added.
        /// </summary>
        private static void addSampleProviders()
        {
            UpdateProvider(new ParamProviderString());
            UpdateProvider(new ParamProviderFloat());
            UpdateProvider(new ParamProviderInt());
            UpdateProvider(new ParamProviderVector2());
            UpdateProvider(new ParamProviderRectTransform());
        }

        /// <summary>
        /// Replaces any provider already stored under T's short name, which drops the getters that
        /// provider held.
        /// </summary>
        public static void UpdateProvider<T>(ParamProvider<T> provider)
        {
            var tname = typeof(T).Name;
            if (!providers.ContainsKey(tname))
                providers.Add(tname, null);
            providers[tname] = provider;
        }

        /// <summary>
        /// Returns false and registers nothing when T has no provider or its provider is not a
        /// ParamProviderGen&lt;T&gt;; otherwise it adds or replaces the getter.
        /// </summary>
        public static bool TryUpdateParamGetter<T>(string paramName, Func<T> getter)
        {
            var tname = typeof(T).Name;
            if (providers.ContainsKey(tname))
            {
                var provider = providers[tname];
                if (provider is ParamProviderGen<T>)
                {
                    (provider as ParamProviderGen<T>).UpdateGetter(paramName, getter);
                    return true;
                }

                return false;
            }

            return false;
        }

        public class ParamProviderFloat : ParamProviderGen<float>
        {
        }

        public class ParamProviderInt : ParamProviderGen<int>
        {
        }

        public class ParamProviderString : ParamProviderGen<string>
        {
        }

        public class ParamProviderRectTransform : ParamProviderGen<RectTransform>
        {
        }

        public class ParamProviderVector2 : ParamProviderGen<Vector2>
        {
        }

        public class ParamProviderColor : ParamProviderGen<Color>
        {
        }

        /// <summary>
        /// An untyped base lets providers of different T share one dictionary.
        /// </summary>
        public abstract class ParamProvider
        {
            public abstract object GetParam(string paramName);
        }

        public abstract class ParamProvider<T> : ParamProvider
        {
            /// <summary>
            /// Boxes value types, so a float getter's result comes back as an object.
            /// </summary>
            public override object GetParam(string paramName)
            {
                return GetValue(paramName);
            }

            public virtual T GetValue(string paramName)
            {
                if (getters.ContainsKey(paramName))
                {
                    return getters[paramName]();
                }

                return default(T);
            }

            /// <summary>
            /// Filled only through ParamProviderGen.UpdateGetter.
            /// </summary>
            protected Dictionary<string, Func<T>> getters = new Dictionary<string, Func<T>>();
        }

        public abstract class ParamProviderGen<T> : ParamProvider<T>
        {
            /// <summary>
            /// Overwrites any existing getter for the same parameter name.
            /// </summary>
            public void UpdateGetter(string paramName, Func<T> getter)
            {
                if (!getters.ContainsKey(paramName)) getters.Add(paramName, null);
                getters[paramName] = getter;
            }
        }
    }

    /// <summary>
    ///     用户设置
    /// </summary>
    public class _ProgramSetting
    {
        /// <summary>
        /// Returns a fresh instance on each call; no default object is shared.
        /// </summary>
        internal static _ProgramSetting GetDefaultPage()
        {
            return new _ProgramSetting();
        }
    }


    public static class Program
    {
        /// <summary>
        /// Defaults to 1; set by the -uiscale argument and by SetUIScaleLevel.
        /// </summary>
        public static float UIScale = 1;

        [Obsolete("Using Scale instead")]
        public static int ProgramWidth
        {
            get { return 1920; }
        }

        [Obsolete("Using Scale instead")]
        public static int ProgramHeight
        {
            get { return 1035; }
        }

        /// <summary>
        /// Runs on first use of Program and scans the launch arguments for "-uiscale" followed by a
        /// value. Repeated flags apply in order, so the last valid one wins, and a trailing flag
        /// with no value is ignored.
        /// </summary>
        static Program()
        {
            #region init args
            var args = VisionApp.application_args;
            if (args == null || args.Length == 0) return;
            for (int i = 0, len = args.Length; i < len; i++)
            {
                var arg = args[i];
                if (arg == "-uiscale")
                {
                    if (i + 1 < len)
                        SetUIScaleFromArgs(args[i + 1]);
                }
            }
            #endregion

        }

        /// <summary>
        /// Only assigns UIScale; unlike SetUIScaleLevel, it does not call onSetUIScale.
        /// </summary>
        private static void SetUIScaleFromArgs(string nextArg)
        {
            if (string.IsNullOrWhiteSpace(nextArg)) return;
            var str = nextArg;
            // A leading dot gets a zero in front, so ".75" becomes "0.75".
            if (nextArg[0] == '.') str = "0" + nextArg;
            // Parsed with the invariant culture, so "1.5" means one and a half on every system.
            if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out var x))
            {
                // Keeps the scale between 0.5 and 5, so "8" gives 5 and "0.2" gives 0.5.
                x = Mathf.Clamp(x, 0.5f, 5);
                UIScale = x;
            }
            else
            {
                Debug.LogError("Unknow scale string. " + nextArg);
            }
        }


        /// <summary>
        /// Cached hotkey config shared by the Hotkey getter and setter.
        /// </summary>
        private static HotkeyConfig m_config;

        /// <summary>
        /// The setter replaces the cache, so later reads return that object without loading from
        /// Resources.
        /// </summary>
        public static HotkeyConfig Hotkey
        {
            get { return GetHotKeyConfig(); }
            set { SetHotkeyCOnfig(value); }
        }

        internal static void AdaptResolutionScale()
        {
            AdaptResolutionScale(NewWin32Api.currentWorkingArea);
        }

        /// <summary>
        /// Maps the display's scale to a preset level and applies it, which also notifies the UI
        /// scalers.
        /// </summary>
        internal static void AdaptResolutionScale(DisplayRectangle displayRectangle)
        {
            SetUIScaleLevel(displayToScledRect(displayRectangle));
        }
       
        /// <summary>
        /// Truncates scale×100 to an int and matches exact percentages: 1.25 gives 125 and
        /// X125_CENT, while a value with no case, such as 1.1 giving 110, maps to X100_CENT.
        /// </summary>
        private static AppUiScale displayToScledRect(DisplayRectangle rect)
        {
            var s = (int)(rect.UIScale*100);
            switch (s)
            {
                case 100:
                    return AppUiScale.X100_CENT;
                case 75:
                    return AppUiScale.X75_CENT;
                case 125:
                    return AppUiScale.X125_CENT;
                case 150:
                    return AppUiScale.X150_CENT;
                case 175:
                    return AppUiScale.X175_CENT;
                case 200:
                    return AppUiScale.X200_CENT;
                case 225:
                    return AppUiScale.X225_CENT;
            }
            return AppUiScale.X100_CENT;
        }

        /// <summary>
        /// Tries the local loader, then Resources at Config/Hotkey; if both leave the cache null,
        /// it returns null and tries again on the next read.
        /// </summary>
        private static HotkeyConfig GetHotKeyConfig()
        {
            if (m_config == null) tryLocalLocalConfigFile();
            if (m_config == null) tryLoadSystemDefaultConfigFile();
            return m_config;
        }

        private static void tryLoadSystemDefaultConfigFile()
        {
            m_config = Resources.Load<HotkeyConfig>("Config/Hotkey");
        }

        private static void tryLocalLocalConfigFile()
        {
        }

        private static void SetHotkeyCOnfig(HotkeyConfig conf)
        {
            m_config = conf;
        }

        /// <summary>
        /// Maps the level to a numeric scale (X175_CENT sets 1.75, and an unlisted value sets 1),
        /// then notifies the scene.
        /// </summary>
        internal static void SetUIScaleLevel(AppUiScale uiScale)
        {
            switch (uiScale)
            {
                case AppUiScale.X100_CENT:
                    UIScale = 1;
                    break;

                case AppUiScale.X125_CENT:
                    UIScale = 1.25f;
                    break;

                case AppUiScale.X150_CENT:
                    UIScale = 1.5f;
                    break;

                case AppUiScale.X175_CENT:
                    UIScale = 1.75f;
                    break;

                case AppUiScale.X200_CENT:
                    UIScale = 2;
                    break;

                case AppUiScale.X225_CENT:
                    UIScale = 2.25f;
                    break;

                case AppUiScale.X250_CENT:
                    UIScale = 2.5f;
                    break;

                case AppUiScale.X75_CENT:
                    UIScale = 0.75f;
                    break;

                default:
                    UIScale = 1;
                    break;
            }

            onSetUIScale();
        }

        /// <summary>
        /// Tells each VisionAppUIScaler that FindObjectsOfType returns to rescale, then passes the
        /// current screen size to a SceneMainRectToCamera if one is found.
        /// </summary>
        private static void onSetUIScale()
        {
            var ls = GameObject.FindObjectsOfType<VisionAppUIScaler>();
            foreach (var item in ls)
            {
                item?.OnScaleChanged();
            }
            // 因为后期会修改分辨率，所以在分辨率修改之后再更新
            GameObject.FindObjectOfType<SceneMainRectToCamera>()
                ?.OnResolutionChanged?.Invoke(Screen.width, Screen.height);
            // Marks the resolution as changed again 0.2 seconds later.
            CoroutineHelper.DoInLater(SceneMainRectToCamera.MarkAsResolutionChanged,.2f);
        }

        internal static float GetUIScale()
        {
            return UIScale;
        }
    }

    /// <summary>
    /// Backs the global lighting panel: its accessors read and write the runtime main light and the
    /// project's GlobalLighting data, then refresh the properties drawer.
    /// </summary>
    public static class EditorSetting
    {
        private static GaldaNix_LightPreset _preset;
        private static GaldaNix_Title _title;

        /// <summary>
        /// Created by a field initializer before the static constructor runs Init, which builds the
        /// _preset and _title items that GetProperties returns.
        /// </summary>
        public static IPropertiesProvider Properties = new GlobalProperties();

        /// <summary>
        /// Null-safe: with no project or lighting, reads give white and writes are ignored.
        /// </summary>
        public static Color MainLightColor
        {
            get
            {
                var conf = Vision.MovieDirector.Editor.Project?.GlobalLighting?.light;
                if (conf != null) return conf.color;
                return Color.white;
            }
            set
            {
                var conf = Vision.MovieDirector.Editor.Project?.GlobalLighting?.light;
                if (conf != null)
                    conf.color = value;
            }
        }

        /// <summary>
        /// The setter changes the transform's Euler angles, writes the transform back to
        /// GlobalLighting, then reloads the light angles so the change reaches the scene.
        /// </summary>
        public static Vector3 LightAngle
        {
            get { return Vision.MovieDirector.Editor.Project.GlobalLighting.transform.EulerAngles; }
            set
            {
                var trans = Vision.MovieDirector.Editor.Project.GlobalLighting.transform;
                trans.EulerAngles = value;
                Vision.MovieDirector.Editor.Project.GlobalLighting.transform = trans;
                Vision.MovieDirector.Editor.Lighting.ReloadLightAngles();
            }
        }

        private class GlobalProperties : IPropertiesProvider
        {
            public virtual string PannelIdentity { get { return "GlobalProperties"; } }

            /// <summary>
            /// Builds a new list on each call; only _preset and _title are shared across calls. The
            /// unload-scene button comes first, and only when a scene can be unloaded, followed by
            /// preset, title, intensity, colour, height, direction and ambient items.
            /// </summary>
            public IProperty[] GetProperties()
            {
                GaldaNix_Color c = new GaldaNix_Color
                {
                    FieldName = "主灯光颜色",
                    OnValueChanged = Global.EditorSetting.MainLightColorChanged
                };

                // The slider runs from 0 to 250 in percent, and its getter and setter convert to
                // and from light intensity by a factor of 100.
                GaldaNix_Range d = new GaldaNix_Range(Global.EditorSetting.GetGlobalLightIntensity,
                    Global.EditorSetting.SetGlobalLightIntensity,
                    0,
                    250)
                {
                    FieldName = "主灯光强度",
                    OnValueChanged = Global.EditorSetting.MainLightIntensityChanged
                };

                GaldaNix_LightHeight e = new GaldaNix_LightHeight
                {
                    FieldName = "太阳高度",
                    Get = Global.EditorSetting.getMainLightHeight,
                    Set = Global.EditorSetting.setMainLightHeight
                };

                GaldaNix_LightDirection f = new GaldaNix_LightDirection
                {
                    FieldName = "照射角度",
                    Get = Global.EditorSetting.getMainLightDirection,
                    Set = Global.EditorSetting.setMainLightDirection
                };

                c.Get = Global.EditorSetting.GetMainLightColor;
                c.Set = Global.EditorSetting.SetMainLightColor;
                var list = new List<IProperty>();
                if (Editor3D_LevelArt.lastEditor.CanUnloadScene())
                {
                    // Unloads the scene, then reactivates the main dynamic properties panel.
                    list.Add(new GaldaNix_Button( ()=>{
                                Editor3D_LevelArt.lastEditor.UnloadSceneIfLoaded();
                                VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn();
                            }){
                         FieldName = "管理场景",
                         ButtonText= "卸载当前场景"});
                }

                list.AddRange(new  IProperty[] { _preset, _title, d, c, e, f ,
                                                          new GaldaNix_AmbientTriHDR()});

                return list.ToArray();
            }

            public void OnPropertiesPanelActive() {  }
            public void OnPropertiesPanelDeactive() {  }
        }


        /// <summary>
        /// Called from the static constructor; it also makes Properties the default provider of the
        /// main dynamic properties panel.
        /// </summary>
        public static void Init()
        {
            _preset = new GaldaNix_LightPreset
            {
                FieldName = "预设灯光",
            };
            _preset.UpdateGlobalLightingCalls = onSetPresetLightting;

            _title = new GaldaNix_Title
            {
                FieldName = "自定义灯光"
            };
            VAEditor.Editor.GetMainDynamicPropertiesPanel().DefaultPropertiesProvider = () => Properties;
        }

        /// <summary>
        /// Replaces the project's lighting with the chosen preset's data, reapplies it and
        /// refreshes the panel.
        /// </summary>
        private static void onSetPresetLightting()
        {
            var data = GaldaNix_LightPreset.GlobalLighting;
            Vision.MovieDirector.Editor.Project.GlobalLighting = data;
            Vision.MovieDirector.Editor.Lighting.UpdateGlobalLighting();
            RefreshPropertiesPanel();
        }

        static EditorSetting()
        {
            Init();
        }

        /// <summary>
        /// Height is the Euler X angle and direction the Y angle; each setter goes through
        /// LightAngle, so the angles are reloaded on every change.
        /// </summary>
        private static void setMainLightHeight(float v)
        {
            var anle = LightAngle;
            anle.x = v;
            LightAngle = anle;
        }

        private static float getMainLightHeight()
        {
            return LightAngle.x;
        }

        private static float getMainLightDirection()
        {
            return LightAngle.y;
        }

        private static void setMainLightDirection(float v)
        {
            var anle = LightAngle;
            anle.y = v;
            LightAngle = anle;
        }

        private static void RefreshPropertiesPanel()
        {
            VAEditor.Editor.PropertiesDrawer.Refresh();
        }

        /// <summary>
        /// Writes the runtime light and then the project data through MainLightColor, so both match
        /// before the light details reload.
        /// </summary>
        private static void SetMainLightColor(Color value)
        {
            MD_GlobalLighting.Light.MainLight.color = value;
            MainLightColor = value;
            Vision.MovieDirector.Editor.Lighting.ReloadLightDetails();
            RefreshPropertiesPanel();
        }

        private static Color GetMainLightColor()
        {
            return MainLightColor;
        }

        /// <summary>
        /// Converts to percent, so an intensity of 1.5 reads as 150; returns 0 when the main light
        /// tests false.
        /// </summary>
        private static float GetGlobalLightIntensity()
        {
            var light = MD_GlobalLighting.Light.MainLight;
            if (light) return light.intensity * 100;
            return 0;
        }

        /// <summary>
        /// Divides by 100, so 150 from the slider stores 1.5 on both the runtime light and the
        /// project data.
        /// </summary>
        private static void SetGlobalLightIntensity(float value)
        {
            var v = value / 100;
            MD_GlobalLighting.Light.MainLight.intensity = v;
            Vision.MovieDirector.Editor.Project.GlobalLighting.light.intensity = v;
            RefreshPropertiesPanel();
        }

        private static void MainLightColorChanged()
        {
            Vision.MovieDirector.Editor.Lighting.ReloadLightDetails();
            RefreshPropertiesPanel();
        }

        private static void MainLightIntensityChanged()
        {
            Vision.MovieDirector.Editor.Lighting.ReloadLightDetails();
            RefreshPropertiesPanel();
        }

        /// <summary>
        /// The Conditional attribute removes calls, including the evaluation of their arguments,
        /// from builds without UNITY_EDITOR.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        private static void print(object obj)
        {
            Debug.Log(obj.ToString());
        }
    }


    [Serializable]
    public enum BookMarkType
    {
        None,
        OnlyPos,
        EventMap,
        Audio,
        PresentableFlag
    }

    public static class Notification
    {
        /// <summary>
        /// Shows a top-most message box and returns the user's choice.
        /// </summary>
        public static TalbevikCor.Win32.DialogResult Show(string message)
        {
            return TalbevikCor.Win32.MessageBox.ShowTopMost(message);
        }
    }

    /// <summary>
    /// Inside Global this name hides System.Environment, which is why System.Environment is written
    /// out in full below.
    /// </summary>
    public static class Environment
    {
        private static string programName = "com.studio.vision3dmovie";

        /// <summary>
        ///     工作目录缓存路径
        /// </summary>
        private static readonly string tempFolder =
            IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                programName);

        /// <summary>
        /// Creates the temp folder if needed but not the cache subfolder.
        /// </summary>
        public static string GetTempCacheFolder()
        {
            return IO.Path.Combine(GetTempFolder(), "cache");
        }

        public static string GetTempFolder()
        {
            if (!IO.Directory.Exists(tempFolder))
            {
                IO.Directory.CreateDirectory(tempFolder);
            }

            return tempFolder;
        }

        /// <summary>
        /// 获取完整下载链接
        /// </summary>
        /// <param name="shortName">使用GetSaveNameCurrDir获取</param>
        /// <returns></returns>
        public static string GetDownloadedFullName(string shortName)
        {
            // Uses the first two characters of shortName as a subfolder, so shortName needs at
            // least two characters or Substring throws; nothing is created on disk.
            var dir = shortName.Substring(0, 2);
            return IO.Path.Combine(tempFolder, "Download", dir, shortName);
        }

        /// <summary>
        /// An empty source is replaced by the current tick count, so each such call gives a
        /// different name. A hash string starting "3f" lands in Download/3f/ under the temp folder.
        /// </summary>
        public static string GetSaveName(string source = "")
        {
            if (string.IsNullOrEmpty(source))
                source = DateTime.Now.Ticks.ToString();
            var md5 = MD5.Create();
            var bs = Encoding.UTF8.GetBytes(source);
            var str = Converter.HashBytesToString(md5.ComputeHash(bs));

            var dir = str.Substring(0, 2);
            return IO.Path.Combine(tempFolder, "Download", dir, str);
        }

        /// <summary>
        /// Returns a relative path with forward slashes, not rooted at the temp folder; empty input
        /// gives an empty string.
        /// </summary>
        public static string GetSaveNameCurrDir(string identitySource)
        {
            if (string.IsNullOrEmpty(identitySource)) return string.Empty;
            var md5 = MD5.Create();
            var bs = Encoding.UTF8.GetBytes(identitySource);
            var str = Converter.HashBytesToString(md5.ComputeHash(bs));
            return "Download/Raw/" + str;
        }

        /// <summary>
        /// Creates fileName's parent folder if it is missing; any error is swallowed, so the folder
        /// may still be absent afterwards.
        /// </summary>
        internal static void CheckFolderFor(string fileName)
        {
            try
            {
                var info = new FileInfo(fileName);
                if (!info.Directory.Exists)
                {
                    info.Directory.Create();
                }
            }
            catch { }
        }
    }

    public static class CONST
    {
        public const float __SINGLE_DOUBLE_CLICK_TIMESPACING = 0.5f;
        public const int __LAYER_INVISIBLE_PREVIEW = 26;
        public const string transform = "transform";

        /// <summary>
        /// Read from Screen on each access, so it follows resolution changes.
        /// </summary>
        public static Vector2 HalfScreenSize
        {
            get { return ScreenSize / 2; }
        }

        public static Vector2 ScreenSize
        {
            get { return new Vector2(Screen.width, Screen.height); }
        }
    }

    public static class Converter
    {
        /// <summary>
        /// Each byte is written as lowercase hex without padding, so 0x0A gives "a" and 0xFF gives
        /// "ff"; a 16-byte MD5 gives 16 to 32 characters.
        /// </summary>
        public static string HashBytesToString(byte[] bs)
        {
            StringBuilder str = new StringBuilder();
            for (var i = 0; i < bs.Length; i++)
            {
                str.Append(bs[i].ToString("x"));
            }

            return str.ToString();
        }
    }

    /// <summary>
    /// Forwards messages to the reporter console with an empty stack trace.
    /// </summary>
    public static class Log
    {
        internal static void Warning(string v)
        {
            VisionReporterUtility.Console.Application_logMessageReceived(v, string.Empty, LogType.Warning);
        }

        internal static void Normal(string v)
        {
            VisionReporterUtility.Console.Application_logMessageReceived(v, string.Empty, LogType.Log);
        }

        internal static void Error(string v)
        {
            VisionReporterUtility.Console.Application_logMessageReceived(v, string.Empty, LogType.Error);
        }
    }

    /// <summary>
    /// X75_CENT is -1, so X100_CENT is 0 and default(AppUiScale) means 100%; the numbers are
    /// levels, not percentages, and SetUIScaleLevel maps them to scales.
    /// </summary>
    public enum AppUiScale
    {
        X75_CENT = -1,
        X100_CENT = 0,
        X125_CENT = 1,
        X150_CENT = 2,
        X175_CENT = 3,
        X200_CENT = 4,
        X225_CENT = 5,
        X250_CENT = 6
    }
}
