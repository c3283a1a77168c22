/*
 * Per-character capability data: feature strings plus motions and emotions. The advance_ flags are
 * false whenever Features is null or empty, which is why CharacterBehaviour fills empty features
 * before reading them.
 */
using System.Collections.Generic;
using Evravel.Data.Character;

public class VisionCharacter {
    public static string FEATURE_TRIGGER_ANIM = "trigger-animator-controller";
    public static string FEATURE_EMOTION = "emotion";
    public static string FEATURE_BLINK = "blink";
    public static string FEATURE_MOUTH_SHAPE = "mouthshape";

    public string[] Features { get; set; }
    public List<VisionCharacterMotion> Motions = new List<VisionCharacterMotion>();
    public List<EmotionDetail> Emotions = new List<EmotionDetail>();

    /// <summary>
    /// Linear ordinal, case-sensitive match; for example, Features {"Blink"} does not satisfy
    /// "blink".
    /// </summary>
    private bool isFeature(string feature) {
        if (EmptyFeatures) {
            return false;
        }

        for (int i = 0, len = Features.Length; i < len; i++) {
            if (string.Equals(Features[i], feature)) {
                return true;
            }
        }
        return false;
    }

    public bool EmptyFeatures {
        get { return Features == null || Features.Length == 0; }
    }

    public bool advance_Speaking {
        get { return isFeature(FEATURE_MOUTH_SHAPE); }
    }

    public bool advance_Blink {
        get { return isFeature(FEATURE_BLINK); }
    }
}
