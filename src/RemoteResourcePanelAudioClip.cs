/*
 * A panel entry that previews a downloaded audio asset and can add it to the timeline. Once the
 * asset checker reports Ready, the local file is loaded into a private AudioSource, and its play,
 * pause, stop and add buttons are enabled and tinted. Update mirrors playback in the buttons and
 * progress slider. A request counter discards loads that finish after the entry was recycled or
 * reloaded.
 */
using TalbevikCor.Unity.Common;
using TalbevikCor.Win32;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class RemoteResourcePanelAudioClip : EvravelAssetPanelClip
{
    [SerializeField] private Button play;
    [SerializeField] private Color notReady = VisionHelper.ToColor(0x999999);
    [SerializeField] private Color loaded = VisionHelper.ToColor(0x558CFA);
    [SerializeField] private Button pause;
    [SerializeField] private Button stop;
    [SerializeField] private Button add;
    [SerializeField] private Slider progressSlide;
    private AudioSource audio;
    [Header("GUI")]
    [SerializeField] private Graphic txtBgGraphic;
    private AudioType audioType;
    /// <summary>
    /// Incremented on each load and on Recycle; a load's result is applied only if the counter has
    /// not moved since that load started.
    /// </summary>
    private int loadRequestId;

    protected override bool isUsingLargeFile { get { return true; } }

    private void Awake()
    {
        // Created in Awake so the AudioSource exists when Start binds the buttons to it.
        InitPreListenModule();
    }

    protected override void Start()
    {
        base.Start();
        //智慧试听
        play.onClick.AddListener(audio.Play);
        pause.onClick.AddListener(audio.Pause);
        stop.onClick.AddListener(audio.Stop);
        // Listeners run in order, so Stop halts playback before the position and slider are reset
        // to zero.
        stop.onClick.AddListener(onStopClicked);

        //add clip to timeline here
        add.onClick.AddListener(addToTimeline);
    }

    private void addToTimeline()
    {
        AudioSystemUtil.AddAudioFile(GetLocalFileName(), audio.clip, audioType, loadedAssetInfo.name);
    }

    protected override void OnItemWasSet()
    {
        base.OnItemWasSet();
        // If the file is already on disk the load starts now; otherwise the Ready status change
        // below starts it.
        if (assetChecker.Status == RemoteAssetStatus.Ready)
        {
            OnFileCheckReady();
        }
    }
    private void OnFileCheckReady()
    {
        int requestId = ++loadRequestId;
        AudioClipUtil.LoadOrGetAudioAsync(new FileInfo(GetLocalFileName()).FullName, clip =>
        {
            // E.g. load 3 starts, Recycle moves the counter to 4, and the late clip for load 3 is
            // dropped.
            if (requestId == loadRequestId) afi(clip);
        });
    }
    private void SetAudioFileReady(bool v)
    {
        this.SetButtonInteractable(v);
        txtBgGraphic.color = (v ? loaded : notReady);
    }

    private void SetButtonInteractable(bool v)
    {
        play.interactable = v;
        stop.interactable = v;
        pause.interactable = v;
        add.interactable = v;
    }

    private void onStopClicked()
    {
        if (audio)
        {
            audio.time = 0;
        }
        progressSlide.value = 0;
    }

    private void Update()
    {
        if (audio.isPlaying)
        {
            if (play.gameObject.activeInHierarchy) play.gameObject.SetActive(false);
            if (!pause.gameObject.activeInHierarchy) pause.gameObject.SetActive(true);
            // The slider shows the played fraction, e.g. 30 s into a 120 s clip gives 0.25.
            progressSlide.value = (audio.time / audio.clip.length);
        }
        else
        {
            if (!play.gameObject.activeInHierarchy) play.gameObject.SetActive(true); ;
            if (pause.gameObject.activeInHierarchy) pause.gameObject.SetActive(false);
        }
    }

    public override void Recycle()
    {
        // Moving the counter makes any pending load ignore its result for this recycled entry.
        loadRequestId++;
        if (audio)
        {
            audio.clip = null;
        }
        SetAudioFileReady(false);
        onStopClicked();
        base.Recycle();
    }

    public override void Prepare()
    {
        SetAudioFileReady(false);
        onStopClicked();
        base.Prepare();
    }

    private void InitPreListenModule()
    {
        audio = VisionHelper.RawComponent<AudioSource>(this);
        audio.playOnAwake = false;
    }

    private void afi(AudioClip _audioclip)
    {
        audio.clip = _audioclip;
        // Length uses the 'F' format, e.g. 93.456 seconds shows as 93.46; a null clip leaves the
        // length blank.
        this.title.text = $"{this.loadedAssetInfo.name}" + $"\n时长:{_audioclip?.length.ToString("F")}秒";
        SetAudioFileReady(true);
    }

    protected override void OnPointerClicked()
    {
        base.OnPointerClicked();
    }

    protected override void referenceFileAssetStatusChanged(RemoteAssetStatus arg0)
    {
        switch (arg0)
        {
            case RemoteAssetStatus.unknow:
                break;
            case RemoteAssetStatus.None:
                break;
            case RemoteAssetStatus.NotDownloaded:
                break;
            case RemoteAssetStatus.Downloading:
                break;
            case RemoteAssetStatus.Ready:
                //if local file status changed to `Ready` , we can begin some furthur steps here
                OnFileCheckReady();
                break;
            default:
                break;
        }
    }
}
