/*
 * Previews a video asset in a window. A VideoPlayer renders into a temporary RenderTexture shown
 * by a RawImage, buttons play or pause, and a slider both shows and seeks playback. Init must run
 * once to wire everything before ApplyConfig loads a URL and stores the action the apply button
 * triggers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoPreviewWindow : IVisionWindow
{
    [SerializeField]
    Button play, pause, apply;
    [SerializeField]
    Slider progessSlider;

    public RawImage displayer;
    public VideoPlayer player;
    [SerializeField]
    Text playbackStateField;

    RenderTexture temp_rt;
    private Action callback;

    internal void ApplyConfig(TelvarelAssetInfo asset, string previewUrl, Action onApply)
    {
        SetTitle(asset.name + " - 预览");
        player.url = previewUrl;
        player.Play();
        callback = onApply;
    }

    /// <summary>
    /// The texture is sized from the displayer's rect at the moment Init runs. On apply, the stored
    /// action runs before the window is deactivated, following listener order.
    /// </summary>
    internal void Init()
    {
        play.onClick.AddListener(playVideo);
        pause.onClick.AddListener(pauseVideo);
        apply.onClick.AddListener(applyAsset);
        apply.onClick.AddListener(Deactive);
        progessSlider.onValueChanged.AddListener(tryUpdateProgress);
        Rect rect = displayer.rectTransform.rect;
        temp_rt = RenderTexture.GetTemporary((int)rect.width, (int)rect.height);
        player.targetTexture = temp_rt;
        displayer.texture = temp_rt;
    }

    /// <summary>
    /// Seeks only while UserInputUtility.Get(0) holds, so the slider updates made by updateStatues
    /// do not move playback. The slider value is a fraction of the length from 0 to 1.
    /// </summary>
    private void tryUpdateProgress(float arg0)
    {
        if (UserInputUtility.Get(0))
        {
            float length = (float)player.length;
            if (length > 0)
                player.time = arg0 * length;
        }
    }


    /// <summary>
    /// The status refresh pauses while any key is held, so it does not overwrite the slider during
    /// a drag.
    /// </summary>
    void Update()
    {
        if (!UserInputUtility.Anykey)
            updateStatues();
    }

    private void updateStatues()
    {
        var isPlaying = player.isPlaying;
        play.gameObject.SetActive(!isPlaying);
        pause.gameObject.SetActive(isPlaying);

        float length = (float)player.length;
        float time = (float)player.time;
        if (length <= 0)
        {
            this.progessSlider.value = 0;
            playbackStateField.text = "-- / --";
        }
        else
        {
            this.progessSlider.value = time / length;
            playbackStateField.text = string.Format("{0} / {1}", GetTimeString(time), GetTimeString(length));
        }
    }

    /// <summary>
    /// Gives minutes and seconds without padding: 125.7 seconds becomes '2:5'.
    /// </summary>
    private object GetTimeString(float curr)
    {
        int allSeconds = (int)curr;
        int minute = allSeconds / 60;
        int second = allSeconds % 60;
        return string.Format("{0}:{1}", minute, second);
    }

    private void pauseVideo()
    {
        player.Pause();
    }

    private void applyAsset()
    {
        callback?.Invoke();
    }

    private void playVideo()
    {
        player.Play();
    }
}
