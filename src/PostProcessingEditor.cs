/*
 * Controls one global post-processing volume with a static on/off flag. Start adds a global
 * PostProcessVolume that uses the serialized profile, deactivates the object and stores it as the
 * static editor. SetOutputPostProcessingSetting, called from the UI toggle, stores the flag and
 * activates or deactivates that object; for free users it forces the flag off, unchecks the toggle
 * and shows a message. The has* properties report whether the profile contains each effect type.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProcessingEditor : MonoBehaviour
{
    /// <summary>
    /// Static, so the flag and the editor reference are shared; the last instance to run Start
    /// becomes the editor.
    /// </summary>
    private static bool effectEnabled;
    private static PostProcessingEditor editor;

    [SerializeField]
    private PostProcessVolume volume;

    [SerializeField]
    private PostProcessProfile globalOutputProfile;

    public bool hasProfile
    {
        get { return globalOutputProfile != null; }
    }

    public bool hasAmbientOcclusion
    {
        get { return hasProfile && globalOutputProfile.HasSettings<AmbientOcclusion>(); }
    }

    public bool hasAutoExposure
    {
        get { return hasProfile && globalOutputProfile.HasSettings<AutoExposure>(); }
    }

    public bool hasBloom
    {
        get { return hasProfile && globalOutputProfile.HasSettings<Bloom>(); }
    }

    public bool hasChromaticAberration
    {
        get { return hasProfile && globalOutputProfile.HasSettings<ChromaticAberration>(); }
    }

    public bool hasColorGrading
    {
        get { return hasProfile && globalOutputProfile.HasSettings<ColorGrading>(); }
    }

    public bool hasDepthOfField
    {
        get { return hasProfile && globalOutputProfile.HasSettings<DepthOfField>(); }
    }

    public bool hasGrain
    {
        get { return hasProfile && globalOutputProfile.HasSettings<Grain>(); }
    }

    public bool hasLensDistortion
    {
        get { return hasProfile && globalOutputProfile.HasSettings<LensDistortion>(); }
    }

    public bool hasMotionBlur
    {
        get { return hasProfile && globalOutputProfile.HasSettings<MotionBlur>(); }
    }

    public bool hasScreenSpaceReflections
    {
        get { return hasProfile && globalOutputProfile.HasSettings<ScreenSpaceReflections>(); }
    }

    public bool hasVignette
    {
        get { return hasProfile && globalOutputProfile.HasSettings<Vignette>(); }
    }

    public static PostProcessingEditorBuiltInToggle AeSwitch { get; internal set; }

    private void Start()
    {
        // Replaces any serialized volume with a new component built from the profile.
        volume = gameObject.AddComponent<PostProcessVolume>();
        volume.profile = globalOutputProfile;
        volume.isGlobal = true;
        // Starts inactive whatever the flag says, and Update does not run on inactive objects, so
        // only SetOutputPostProcessingSetting can turn it on.
        gameObject.SetActive(false);
        editor = this;
    }

    private void Update()
    {
        if (!effectEnabled)
        {
            gameObject.SetActive(false);
        }
    }

    internal static void SetOutputPostProcessingSetting(bool val)
    {
        // The non-short-circuit & evaluates both operands, but the result is the same as &&.
        // Unchecking the toggle raises its onValueChanged, which calls this method again with
        // false before the outer call finishes.
        if (EvravelLoginWindow.isFreeUser & val)
        {
            val = false;
            AeSwitch.SetDisable();
            MessageBox.Show("暂无使用权限, 请获取专业版本", "通知", (System.Action)null);
        }
        effectEnabled = val;
        // Before any Start has run, only the flag is stored.
        editor?.gameObject.SetActive(val);
    }
}
