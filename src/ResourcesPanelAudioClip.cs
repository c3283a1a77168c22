/*
 * A list entry for one audio asset that shows its name, duration and size, previews the asset
 * through its own audio source, and adds a copy of it to a free timeline track. If the clip is not
 * loaded yet, playback loads it first. The play and pause buttons are swapped so that only the one
 * that applies is visible. Prepare and Recycle only toggle the object's active state for the
 * pooling panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ResourcesPanelAudioClip : MonoBehaviour, IRecyclable
{
    [SerializeField]
    Text NameText
        , InfoText;

    [SerializeField]
    Button Play, Pause, AddToScene;
    [SerializeField]
    AudioSource source;
    [SerializeField]
    alt_Image detail;

    public ResourceContentAudio Reference
    {
        get; private set;
    }
    [SerializeField]
    Animator anim;
    internal void DisableAltImage()
    {
        detail.SetAltImage(false);
    }

    void Start()
    {
        // Freezes the animator on its current frame.
        anim.speed = 0;
        detail.InstantiateAltObject(); 
        this.Play.onClick.AddListener(PlayAudioClip);
        this.Pause.onClick.AddListener(PauseAudioPlay);
        this.AddToScene.onClick.AddListener(tryAddAudioClipToScene);

        // Runs once at start so the button visibility matches the stopped source.
        PauseAudioPlay();
    }

    private void PauseAudioPlay()
    {
        if (source.isPlaying)
        {
            source.Pause();
        }
        UpdatePlayerState();
    }

    private void UpdatePlayerState()
    {
        // Exactly one of the two buttons is shown, chosen by isPlaying.
        Pause.gameObject.SetActive(source.isPlaying);
        Play.gameObject.SetActive(!source.isPlaying);
    }

    private void PlayAudioClip()
    {
        if (!source.isPlaying)
        {
            // If the clip is not loaded, a coroutine loads it, plays it and updates the buttons
            // itself, so this path returns before UpdatePlayerState.
            if (!Reference.AudioClip)
            {
                StartCoroutine(playOnLoaded());
                return;
            }
            if (source.clip != Reference.AudioClip)
                source.clip = Reference.AudioClip;
            source.Play();
        }
        UpdatePlayerState();
    }

    private IEnumerator playOnLoaded()
    {
        yield return Reference.PrepareAudio();
        source.clip = Reference.AudioClip;
        source.Play();
        UpdatePlayerState();
    }

    void tryAddAudioClipToScene()
    {
        var cloned = CloneAnClip();
        // Asks for a timeline with free space at the clip's start and length, both multiplied by
        // the player's time scale.
        var free = TimelineGUIManager.TryGetTimelineByFreeField(cloned.start * Player.TimeFiexScale, cloned.length * Player.TimeFiexScale);
        cloned.AudioName = Reference.Name;
        // Creates an empty object at the origin to host the audio behaviour, which receives the
        // cloned clip and the asset reference.
        var pro = new GameObject()
        {
            transform =
                        {
                            position=Vector3.zero
                        }
        }.gameObject.AddComponent<AudioBehaviourLocalAudio>();
        pro.SetClip( cloned);
        Reference.CheckPrepareAudio();
        pro.SetReference(Reference);
        pro.InitAudioBehaviour();
        free.DrawContent("localaudioclip",pro);
    }

    LocalAudioClip CloneAnClip()
    {
        LocalAudioClip clip = new LocalAudioClip();
        var file = Reference.GetFilePath();
        clip.ReferenceSoundFile = file;
        clip.md5 = Vision.MovieDirector.Editor.AssetDatabase.CurrentScene.CheckMD5ForFile(file);
        clip.start = Player.Time.time;
        // The clip starts at the current player time and spans the asset's full duration, so a
        // start of 4 with a 2.5-second asset gives an end of 6.5.
        clip.length = (float)Reference.Length.TotalSeconds;
        clip.end = clip.start + clip.length;
        return clip;
    }

    void tryPlayOneShootAudioClip()
    {
        // Uses the audio source on the parent rather than this entry's own. A press while that
        // source plays stops it; otherwise the clip plays once, after loading if needed.
        var com = VisionHelper.RawComponent<AudioSource>(transform.parent);
        if (com.isPlaying)
        {
            com.Stop();
            return;
        }
        if (Reference.AudioClip)
        {
            com.PlayOneShot(Reference.AudioClip);
            return;
        }
        StartCoroutine(playOneShootOnLoaded(com));

    }

    IEnumerator playOneShootOnLoaded(AudioSource com)
    {
        yield return Reference.PrepareAudio();
        com.PlayOneShot(Reference.AudioClip);
    }
    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }

    internal void SetAudioInfo(ResourceContentAudio audio)
    {
        Reference = audio;
        string length = audio.Length.ToString();
        // The TimeSpan text is cut to 12 characters, so "00:01:23.4567890" becomes "00:01:23.456".
        if (length.Length > 12)
            length = length.Remove(12);
        // The size is divided by 1024 and shown in fixed-point format, so 1536 bytes shows as 1.50
        // Kb.
        InfoText.text = string.Format("{0} | {1} Kb", length, ((audio.Size / 1024f).ToString("F")));
        NameText.text = audio.Name;
    }
}
