/*
 * Drives the editor's main viewport. The main camera renders into a temporary texture that is
 * shown in this object's RawImage, and its size comes from the dropdown choice. The 2D view
 * receives a texture of the same size. A dropdown change or SetDirty makes Update recompute the
 * AUTO entry from this rect and the project aspect ratio. The textures are rebuilt only when
 * UserInputUtility.Anykey is false. While a video render runs, the RawImage is hidden and a
 * coroutine shows it again when rendering ends.
 */
using TalbevikCor;
using TalbevikCor.Unity;
using Vision.MovieDirector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/* 摄像机视口输出控制器 */
[AddComponentMenu("_Hide_/编辑器主摄像机采集组件")]
public class VisionEditorCameraView : MonoBehaviour
{
    // 暴露设置接口：允许选择输出视口的分辨率
    [SerializeField]
    private Dropdown resolutionOptions;
    // 展示当前编辑器采集分辨率范围
    [SerializeField]
    private Text currentRenderedInfomation;
    // 引擎使用 RawImage 我们也用这个来接受
    private RawImage img;

    // 记录临时的渲染纹理，不过不使用固定的窗口分辨率了，这个可以不用。
    private RenderTexture TempRt;
    private VisionEditorRoot2DView displayer2d;

    /// <summary>
    /// Dropdown index maps directly into this list; entry 0 is the AUTO size, rewritten by
    /// ReCreateMainMonitor.
    /// </summary>
    List<ResolutionOptions> runtimeRenderResolutions = new List<ResolutionOptions>();

    /// <summary>
    /// A dropdown option that carries its pixel size, so the same objects serve as dropdown entries
    /// and resolution records.
    /// </summary>
    public class ResolutionOptions : Dropdown.OptionData
    {
        public int width, height;
    }

    void Start()
    {
        resolutionOptions.ClearOptions();

        // 1280x720 is only the starting AUTO size; ReCreateMainMonitor replaces it unless no
        // project config is loaded.
        runtimeRenderResolutions.Add(new ResolutionOptions() { text = "AUTO", width = 1280, height = 720 });
        runtimeRenderResolutions.Add(new ResolutionOptions() { text = "450P", width = 800, height = 450 });
        runtimeRenderResolutions.Add(new ResolutionOptions() { text = "720P", width = 1280, height = 720 });
        runtimeRenderResolutions.Add(new ResolutionOptions() { text = "1080P", width = 1920, height = 1080 });
        runtimeRenderResolutions.Add(new ResolutionOptions() { text = "2.5K", width = 2560, height = 1440 });
        runtimeRenderResolutions.Add(new ResolutionOptions() { text = "4K", width = 3840, height = 2160 });

        // Copied into a list of the base type because AddOptions takes List<Dropdown.OptionData>.
        resolutionOptions.AddOptions(new List<Dropdown.OptionData>(runtimeRenderResolutions));

        resolutionOptions.onValueChanged.AddListener(customRenderResolutionChanged);
        img = GetComponent<RawImage>();

        // 如果非设计器分辨率扩增模式则激发自动分辨率适应。动态分辨率模式由激发源的组件自行解决
        ReCreateMainMonitor();

        displayer2d = VisionEditorRoot2DView.InitAsContainer(transform.parent);
    }

    private bool isResolutionChanged = false;
    private void customRenderResolutionChanged(int index)
    {
        // The first flag makes Update recompute the AUTO entry; the second requests a texture
        // rebuild.
        isResolutionChanged = true;
        isValueChanged = true;
    }

    bool isValueChanged = false;
    private void Update()
    {
        // 設定視口解析度
        if (isResolutionChanged)
        {
            ClearDirty();
        }
        // 在使用者非輸入狀態套用影片解析度
        if (!UserInputUtility.Anykey)
        {
            // Deferred while a key is held, so one rebuild follows a burst of changes.
            if (isValueChanged)
            {
                reCreateRenderTexture();
            }
        }

        /*************************************************
         * 
         * 动态解析度模式不会自动等待渲染完成在关闭渲染相机
         * 需要在渲染过程中禁用主控视窗
         * 
         * *************************************************
         */
        if (EditorUtil.isVideoRendering && img.gameObject.activeInHierarchy)
        {
            // Once hidden, activeInHierarchy is false, so later frames skip this until the
            // coroutine re-enables it.
            img.gameObject.SetActive(false);
            CoroutineHelper.PushCoroutine(waitNotRenderingEnable());
        }
    }

    IEnumerator waitNotRenderingEnable()
    {
        while (EditorUtil.isVideoRendering)
        {
            yield return new WaitForEndOfFrame();
        }
        img.gameObject.SetActive(true);
    }

    internal ResolutionOptions GetCurrent()
    {
        // Follows the dropdown's selected index.
        return runtimeRenderResolutions[resolutionOptions.value];
    }

    void reCreateRenderTexture()
    {
        // Cleared first so each request triggers exactly one rebuild.
        isValueChanged = false;
        if (TempRt)
            RenderTexture.ReleaseTemporary(TempRt);
        var resolution = runtimeRenderResolutions[resolutionOptions.value];
        int width = resolution.width, height = resolution.height;
        var cam = Camera.main;
        var tempRt = CreateTempCameraRenderTexture(width, height);
        TempRt = tempRt;
        cam.targetTexture = tempRt;
        cam.forceIntoRenderTexture = true;
        cam.depthTextureMode = DepthTextureMode.Depth;       // 使用深度材质

        img.texture = TempRt;

        if (currentRenderedInfomation)
        {
            currentRenderedInfomation.text = string.Format("CRR: {0} × {1}", width, height);
        }

        // The scene rect and the 2D view get the same size, keeping all outputs at one resolution.
        SceneMainRectToCamera.SetRenderSize(width, height);
        // The 2D view ignores this until its setup coroutine has found the scene camera.
        this.displayer2d?.UpdateViewRect(width, height);

        System.GC.Collect();
        // Full normalized viewport, so the camera fills the whole texture.
        cam.rect = new Rect(Vector2.zero, Vector2.one);
    }

    /// <summary>
    /// 建立一个适配用当前分辨率的渲染输出贴图
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    internal static RenderTexture CreateTempCameraRenderTexture(int width, int height)
    {
        // Float ARGB color, 32-bit depth and 8x MSAA, with the multisample buffer requested as
        // memoryless.
        var tempRt = RenderTexture.GetTemporary(width, height, 32, RenderTextureFormat.ARGBFloat, RenderTextureReadWrite.sRGB, 8, RenderTextureMemoryless.MSAA, VRTextureUsage.None, false);
        tempRt.dimension = UnityEngine.Rendering.TextureDimension.Tex2D;

        tempRt.isPowerOfTwo = false;
        tempRt.useMipMap = false;
        tempRt.autoGenerateMips = false;
        tempRt.useDynamicScale = false;

        tempRt.anisoLevel = 0;
        tempRt.filterMode = FilterMode.Point;

        return tempRt;
    }

    private void ClearDirty()
    {
        isResolutionChanged = false;
        ReCreateMainMonitor();
    }

    public void ReCreateMainMonitor()
    {
        RectTransform rect = transform as RectTransform;
        float pixScale = Player.ScreenPixelScale;

        // Divides the rect size by Player.ScreenPixelScale and truncates to int.
        int initWidth = (int)(rect.rect.width / pixScale), initHeight = (int)(rect.rect.height / pixScale);

        // 校验严格遵从项目的宽高分辨率
        var config = Editor.Project?.Config;
        if (config == null)
        {
            TalbevikDebug.LogEditor("can not load conf file , project is empty", TalbevikDebugLogType.Warming_1);
            return;
        }
        int maxRenderSizeOnSingleBox = 256;
        int minRenderSizeOnSingleBox = 20;
        // Only out-of-range sizes are replaced, each by an exact ratio multiple: with 16:9, a
        // 5000-wide rect becomes 4096x2304, and anything under 320x180 becomes 320x180.
        if (initHeight > maxRenderSizeOnSingleBox * config.AspectRatioHeight || initWidth > maxRenderSizeOnSingleBox * config.AspectRatioWidth)
        {
            initWidth = maxRenderSizeOnSingleBox * config.AspectRatioWidth;
            initHeight = maxRenderSizeOnSingleBox * config.AspectRatioHeight;
        }
        if (initHeight < minRenderSizeOnSingleBox * config.AspectRatioHeight || initWidth < minRenderSizeOnSingleBox * config.AspectRatioWidth)
        {
            initWidth = minRenderSizeOnSingleBox * config.AspectRatioWidth;
            initHeight = minRenderSizeOnSingleBox * config.AspectRatioHeight;
        }

        runtimeRenderResolutions[0].width = initWidth;
        runtimeRenderResolutions[0].height = initHeight;
        // With the dropdown hidden no choice can be made, so AUTO is selected.
        if (!resolutionOptions.gameObject.activeInHierarchy)
        {
            resolutionOptions.value = 0;
        }
        // Only marks a rebuild; Update recreates the texture.
        isValueChanged = true;
    }

    /// <summary>
    /// Lets other components request the AUTO recomputation on the next Update.
    /// </summary>
    public void SetDirty()
    {
        this.isResolutionChanged = true;
    }
}
