/*
 * Plain settings object: its public fields are the stored values, CreateDetault gives the starting
 * values, and one computed property maps the TTS file format to a Unity AudioType.
 */
using Evravel.TTS.Data;
using UnityEngine;

/// <summary>
/// 编辑器的用户设置, 以 JSON 存在临时文件夹的 editorsetting.json (Vision.MovieDirector.Editor.Setting).
/// </summary>
public class EditorSetting
{
    // 场景与舞台
    public bool AskViewAlignWhenSceneLoaded;
    public bool AskViewAlignWhenSceneLoadedDefaultVal;
    public bool ClearStageOnLoadStage;
    public bool ignoreShowClearStageNotificateOnLoadStage;
    public bool AllowDrop3DOntheGround;

    // 选择与锁定
    public bool CanselectLockItem;
    public bool NotlockedObjectSelectedFirst;
    public bool ShowOutlineWhileItemLocked;

    // 时间轴
    public bool DisplayTimelineMenu_RoleTransform;
    public bool HideTimelineHandleWhileCreateCameraIconEnabled;
    public CameraFlag QuickCreateCameraDefaultFlag;
    public float TimelineClipMiniwidth;
    public float MinimalValueOfEditorWidth;
    public bool PathPreviewAgentVisible;
    public bool PathPreviewAgentIndexVisible;

    // 音频与配音
    public bool AutoConfigSubtitleWhileTTSGen;
    public AudioFormat DefaultTTSConfigFormat;
    /// <summary>
    /// This is a separate stored value; it is not derived from DefaultTTSConfigFormat.
    /// </summary>
    public AudioType CustomEditorAudioType;

    // 其他
    public bool UsingSystemFontOs;
    public bool Autologin;

    /// <summary>
    /// 配音文件按 DefaultTTSConfigFormat 读入时的音频类型 (AudioType): wav 为 WAV, mp3 为 MPEG.
    /// </summary>
    public AudioType DefaultTTSConfigFormatUnity => DefaultTTSConfigFormat == AudioFormat.mp3 ? AudioType.MPEG : AudioType.WAV;

    /// <summary>
    /// 没有设置文件或读取失败时用的默认设置; 不自动登录.
    /// </summary>
    public static EditorSetting CreateDetault()
    {
        // Fields not listed here keep C# defaults (false or 0), for example ClearStageOnLoadStage,
        // AllowDrop3DOntheGround, CanselectLockItem and Autologin.
        return new EditorSetting
        {
            AskViewAlignWhenSceneLoaded = true,
            AskViewAlignWhenSceneLoadedDefaultVal = true,
            NotlockedObjectSelectedFirst = true,
            ShowOutlineWhileItemLocked = true,
            DisplayTimelineMenu_RoleTransform = true,
            HideTimelineHandleWhileCreateCameraIconEnabled = true,
            QuickCreateCameraDefaultFlag = CameraFlag.Flash,
            TimelineClipMiniwidth = 4f,
            MinimalValueOfEditorWidth = 20f,
            PathPreviewAgentVisible = true,
            PathPreviewAgentIndexVisible = true,
            AutoConfigSubtitleWhileTTSGen = true,
            DefaultTTSConfigFormat = AudioFormat.wav,
            CustomEditorAudioType = AudioType.WAV,
            UsingSystemFontOs = true,
        };
    }
}
