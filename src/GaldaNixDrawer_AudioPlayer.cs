/*
 * Previews a GaldaNix_AudioClip. Play copies the clip, pitch and volume from the property's
 * AudioSource into a separate AudioSource on this object, and Update moves the progress slider and
 * swaps the play and stop buttons.
 */
using UnityEngine;
using TalbevikCor;
using UnityEngine.UI;

public class GaldaNixDrawer_AudioPlayer : PropertyDrawer<GaldaNix_AudioClip>
{
    [SerializeField]
    private Button play;
    [SerializeField]
    private Button stop;
    [SerializeField]
    private Slider progress;

    AudioSource player;
    // Use this for initialization
    void Start()
    {
        stop.gameObject.SetActive(false);
        play.onClick.AddListener(playAudio);
        stop.onClick.AddListener(stopAudio);
        // Playback uses this added source, so the property's own source is only read.
        player = gameObject.AddComponent<AudioSource>();
        progress.value = 0;

        // Start reads reference, so the property must be set before this object's first frame.
        GetComponentInChildren<Text>().text = this.reference.FieldName;
    }

    // Update is called once per frame
    void Update()
    {
        if (player.isPlaying)
        {
            // The slider shows the played fraction; for example, 1.5 seconds into a 3-second clip
            // gives 0.5.
            progress.value = player.time / player.clip.length;

            if (Player.isPlaying)
            {
                stopAudio();
            }
        }

        play.gameObject.SetActive(!player.isPlaying);
        stop.gameObject.SetActive(player.isPlaying);
    }

    protected override void onSetProperty()
    {
    }

    void stopAudio()
    {
        player.Stop();
    }

    void playAudio()
    {
        AudioSource copy = reference.GetAudioSource();
        player.clip = copy.clip;
        player.pitch = copy.pitch;
        player.volume = copy.volume;
        player.Play();
    }
}
