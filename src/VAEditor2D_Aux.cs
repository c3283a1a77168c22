/*
 * Holds the 2D editor's shared initialization state, a selection holder type, and the audio
 * playback pair. VisionAudioPlayer is fetched through VisionInstanceManager and registers itself
 * with Player. It owns one VisionAudioSource child GameObject per registered IVisionAudioSource
 * and passes Seek, Prepare and QuitPlay on to each. Each VisionAudioSource adds its Unity
 * AudioSource lazily in Prepare. During playback it starts the clip at the player's offset inside
 * the audio content range and stops it after the range ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vision;

public partial class VAEditor2D
{
    /// <summary>
    /// Cached in Init from the 2D scene root; static, so it is shared across the partial class.
    /// </summary>
    private static CanvasGroup canvasGroup;
    /// <summary>
    /// Set last in Init and read by EditorReady to gate Select.
    /// </summary>
    private bool editorInitFinished;

}

/// <summary>
/// VESelection [editor for selection]
/// </summary>
public class VESelection
{
    public UnityEngine.Object[] objects { get; set; }
    public int activeInstanceID { get; set; }
    public UnityEngine.Object activeContext { get; }
    public UnityEngine.Object activeObject { get; set; }
    public GameObject activeGameObject { get; set; }
    public GameObject[] gameObjects { get; }
    public Transform activeTransform { get; set; }
    public Transform[] transforms { get; }
    public int[] instanceIDs { get; set; }
    public string[] assetGUIDs { get; }
    public System.Action selectionChanged;

    /// <summary>
    /// Values are powers of two, so they can be combined; OnlyUserModifiable is an alias with the
    /// same value as Editable (8).
    /// </summary>
    public enum SelectionMode
    {
        Unfiltered = 0,
        TopLevel = 1,
        Deep = 2,
        ExcludePrefab = 4,
        Editable = 8,
        OnlyUserModifiable = Editable,
        Assets = 16,
        DeepAssets = 32
    }
    public bool Contains(UnityEngine.Object obj)
    {
        return false;
    }

    public bool Contains(int instanceID)
    {
        return false;
    }

    public UnityEngine.Object[] GetFiltered(System.Type type, SelectionMode mode)
    {
        return null;
    }
    public T[] GetFiltered<T>(SelectionMode mode)
    {
        return null;
    }
    public Transform[] GetTransforms(SelectionMode mode)
    {
        return null;
    }

    public void SetActiveObjectWithContext(UnityEngine.Object obj, UnityEngine.Object context)
    {

    }

}


/// <summary>
/// 音频播放器.
/// 为了减少对PlayableBehaviour的开销问题。 改为注册更新。
/// </summary>
public class VisionAudioPlayer : IPlayableObject
{
    /// <summary>
    /// Parent transform for the GameObject created for each registered source.
    /// </summary>
    private Transform monoRoot;
    private List<VisionAudioSource> audioSources = new List<VisionAudioSource>();

    public VisionAudioPlayer()
    {
        var go = new GameObject("[audio player]");
        monoRoot = go.transform;
        // Registered with Player as an IPlayableObject as soon as the player is constructed.
        Player.RegisterObject(this);
    }

    private void unRegister(IVisionAudioSource source)
    {
        // Removes every wrapper bound to this source, matched by reference in isUse.
        audioSources.RemoveAll(com => com.isUse(source));
    }
    /// <summary>
    /// 确保source 的unity音乐组件对象实体的类型是VisionAudioSource类型(用于更新音乐时间轴使用.)
    /// </summary>
    private VisionAudioSource register(IVisionAudioSource source)
    {
        string sourceRefName = "audio_{0}";
        VisionAudioSource defaultsource;
        // The object name uses the audio clip's hash code; a null source or clip leaves the name
        // as "audio_".
        var sourceObject = new GameObject(string.Format(sourceRefName, source?.audio?.GetHashCode()));
        sourceObject.transform.SetParent(monoRoot);
        defaultsource = sourceObject.gameObject.AddComponent<VisionAudioSource>();
        defaultsource.Init(source);
        // No duplicate check: registering the same source twice adds two wrappers.
        audioSources.Add(defaultsource);
        return defaultsource;
    }

    public void Seek(float time)
    {
        int count = audioSources.Count;
        for (int i = 0; i < count; i++)
        {
            // Each source is wrapped on its own, so an exception from one source does not stop the
            // rest from seeking; the same pattern is used in Prepare and QuitPlay.
            try
            {
                audioSources[i].Seek(time);
            }
            catch (UnassignedReferenceException)
            {
            }
            catch (Exception)
            {
            }
        }
    }

    
    public void Prepare()
    {
        int count = audioSources.Count;
        for (int i = 0; i < count; i++)
        {
            try
            {
                audioSources[i].Prepare();
            }
            catch (UnassignedReferenceException)
            {
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// 退出播放的时候调用
    /// [影片管理器]
    /// </summary>
    public void QuitPlay()
    {
        int count = audioSources.Count;
        for (int i = 0; i < count; i++)
        {
            try
            {
                audioSources[i].QuitPlay();
            }
            catch (UnassignedReferenceException)
            {
            }
            catch (Exception)
            {
            }
        }
    }


    public static void UnRegister(IVisionAudioSource source)
    {
        // Tolerates a missing player instance; Register passes true to Get, while this path passes
        // false.
        getInstance()?.unRegister(source);
    }

    public static VisionAudioSource Register(IVisionAudioSource source)
    {
        return VisionInstanceManager.EditorInstance.Get<VisionAudioPlayer>(true).register(source);
    }

    private static VisionAudioPlayer getInstance()
    {
        return VisionInstanceManager.EditorInstance.Get<VisionAudioPlayer>(false);
    }
}

/// <summary>
/// 绑定在AudioSource组件上的播放器
/// </summary>
public class VisionAudioSource : MonoBehaviour, IPlayableObject
{
    /// <summary>
    /// 关联的数据
    /// </summary>
    private IVisionAudioSource reference;
    /// <summary>
    /// 本地目前 播放的位置
    /// </summary>
    public float relativeTime => Player.Time.time - reference.audioContent.start;
    /// <summary>
    /// End of the audio content range in player time; Seek stops playback once the player passes
    /// it.
    /// </summary>
    public float end => reference.audioContent.end;


    /// <summary>
    /// 关联的音乐.
    /// 
    /// </summary>
    public AudioClip Source => reference.audio;
    /// <summary>
    /// 音频播放的音调
    /// </summary>
    public float Pitch
    {
        get
        {
            // The getter never returns zero: a pitch of 0 reads back as 1e-8.
            if (com.pitch == 0)
            {
                return 0.00000001f;
            }
            return com.pitch;
        }
        set
        {
            com.pitch = value;
        }
    }
    public float Volume { get { return com.volume; } set { com.volume = value; } }

    /// <summary>
    /// Added lazily by Prepare; Seek uses it without a null check, so Prepare must run before
    /// playback seeks.
    /// </summary>
    private AudioSource com;

    public void Prepare()
    {
        // The component is added only once, but the clip is reassigned on every call.
        if (!com) com = this.gameObject.AddComponent<AudioSource>();
        com.clip = reference.audio;
        com.playOnAwake = false;
        //默认false 打开的时候不应该马上播放出来了.
    }

    public void QuitPlay()
    {
        com?.Stop();
    }

    public void Seek(float time)
    {
        // Does nothing during video rendering or while the player is stopped.
        if (EditorUtil.isVideoRendering) return;
        if (Player.isPlaying)
        {
            if (Player.Time.time > end)
            {
                if (com.isPlaying)
                    com.Stop();
                return;
            }
            else
            {
                if (!com.isPlaying)
                {
                    // Before the content range starts, playback waits.
                    if (relativeTime < 0) return;
                    // Starts at the player's offset into the content, scaled by pitch and wrapped
                    // to the clip length. For example, start 5, player time 7, pitch 1 and clip
                    // length 1.5 give 2 % 1.5 = 0.5.
                    com.time = (relativeTime * Pitch) % Source.length;
                    com.Play();
                }
            }
        }
    }

    internal void Init(IVisionAudioSource source)
    {
        reference = source;
    }

    internal bool isUse(IVisionAudioSource source)
    {
        // Reference equality; used by unRegister to find this source's wrappers.
        return source == reference;
    }

    /// <summary>
    /// 获取或者初始化内部的音乐组件.
    /// 初始化.
    /// </summary>
    internal AudioSource GetUnityAudioSource()
    {
        // Goes through Prepare on every call, so the component exists and its clip is rebound
        // before it is returned.
        Prepare();
        return com;
    }
}
