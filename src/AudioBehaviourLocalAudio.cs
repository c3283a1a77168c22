/*
 * Plays one local audio clip in step with the movie player's timeline. SetReference supplies the
 * audio resource and SetClip the timeline clip with its start, end and volume. InitAudioBehaviour
 * then adds an AudioSource loaded with the resource's clip and parents this object under the
 * object tagged "3d", so SetReference has to come first. Each Update stops sound while the player
 * is halted and otherwise calls seek, which starts playback at the matching offset inside the
 * clip's window and stops it outside. Volume lives on the AudioSource while editing and is copied
 * back into the clip by GetClip.
 */
using System.Collections.Generic;
using Vision.MovieDirector;
public class AudioBehaviourLocalAudio : VisionAudioBehaviour
{
    internal const string type = "localaudioclip";
    private UnityEngine.AudioSource source;
    /// <summary>
    /// Created anew by every SetClip call and handed out by GetConfigFile; null before the first
    /// SetClip.
    /// </summary>
    private ConfigFile File;

    /// <summary>
    /// Returns the cached AudioSource, else one already on the object, else a newly added one, so
    /// callers never get null.
    /// </summary>
    public UnityEngine.AudioSource audioSource
    {
        get
        {
            if (!source)
            {
                source = GetComponent<UnityEngine.AudioSource>();
            }

            if (!source)
            {
                source = gameObject.AddComponent<UnityEngine.AudioSource>();
            }

            return source;
        }
    }

    public LocalAudioClip reference { get; private set; }
    public ResourceContentAudio Source { get; private set; }

    /// <summary>
    /// Seconds of player time since the clip's start, negative before it; time 12 with start 10
    /// gives 2.
    /// </summary>
    private float relativeTime
    {
        get
        {
            return Player.Time.time - reference.start;
        }
    }

    void Update()
    {
        if (!Player.isPlaying && audioSource.isPlaying)
        {
            audioSource.Stop();
            return;
        }
        seek();
    }

    /// <summary>
    /// Reads Source.AudioClip, so SetReference must have run. Volume is copied only if SetClip
    /// already ran; otherwise SetClip copies it later.
    /// </summary>
    internal void InitAudioBehaviour()
    {
        source = gameObject.AddComponent<UnityEngine.AudioSource>();
        source.clip = Source.AudioClip;
        if (reference != null)
        {
            source.volume = reference.volume;
        }
        name = "audioclip#" + UidGenerator.GetShortId();
        // An object tagged 3d must exist, since its transform becomes the parent.
        var parent = UnityEngine.GameObject.FindGameObjectWithTag("3d");
        transform.SetParent(parent.transform);
    }

    /// <summary>
    /// Copies the live AudioSource volume into the clip before returning it, so edits made through
    /// the volume property are kept. With no source or no clip it only logs and returns reference
    /// as it is.
    /// </summary>
    internal override SoundClip GetClip()
    {

        if (source && reference != null)
        {
            //save volume to instance
            reference.volume = source.volume;
        }
        else
        {
            TalbevikDebug.LogWarning("Accessing an none audio object");
        }

        return reference;
    }

    internal override VisionFile GetConfigFile()
    {
        return File;
    }

    internal override string GetDependence()
    {
        // Gives a file name only when the resource's source is a ContentSource_AudioFile; any
        // other source gives null and logs an error.
        string fileDependence = (Source.Source as ContentSource_AudioFile)?.FileName;
        if(string.IsNullOrEmpty(fileDependence))
        {
            TalbevikDebug.LogError("Cannot find file while audio load dependence");
        }

        return fileDependence;
    }

    /// <summary>
    /// Keeps playback inside the clip's window: before the start or past the end it stops, and
    /// while the player is halted it stops.
    /// </summary>
    void seek()
    {
        if (Player.isPlaying)
        {
            if (relativeTime < 0 || Player.Time.time > reference.end)
            {
                //not yet play or over play time
                stopIfAudioPlaying();
                return;
            }

            if (Player.Time.time > reference.end)
            {
                //play over
                stopIfAudioPlaying();
                return;
            }
            // The clip is loaded lazily: while the resource has no AudioClip, PrepareAudio is
            // called and playback waits for a later call.
            if (source.clip == null)
            {
                if (Source.AudioClip == null)
                {
                    Source.PrepareAudio();
                    return;
                }
                source.clip = Source.AudioClip;
            }
            // Pitch follows the player's speed, so faster or slower playback stays in step.
            audioSource.pitch = Player.ElapseSpeed;
            if (!audioSource.isPlaying)
            {
                // During video rendering playback is not started here.
                if (EditorUtil.isVideoRendering)
                {
                    return;
                }
                // The start position wraps around the clip length: 75 s into a 60 s clip starts at
                // 15 s.
                audioSource.time = relativeTime % (float)Source.Length.TotalSeconds;
                audioSource.Play();
                UnityEngine.Debug.LogWarning("Play " + this.name);
            }
        }
        else
        {
            stopIfAudioPlaying();
        }
    }


    /// <summary>
    /// The time argument is not read; the position is recomputed from Player.Time.time.
    /// </summary>
    public override void Seek(float time)
    {
        UnityEngine.Debug.LogWarning("SEEK");
        seek();
    }

    private void stopIfAudioPlaying()
    {
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
            UnityEngine.Debug.LogWarning("Stop " +this.name);
        }
    }

    public void SetClip(LocalAudioClip clip)
    {
        reference = clip;
        File = new ConfigFile();

        if (source != null)
        {
            source.volume = reference.volume;
        }
    }

    internal void SetReference(ResourceContentAudio reference)
    {
        Source = reference;
    }

    /// <summary>
    /// The range entry edits the AudioSource volume between 0.01 and 1. The second entry reads
    /// reference.AudioName, so SetClip must have run.
    /// </summary>
    public override IProperty[] GetProperties()
    {
        return new IProperty[]
        {
            new GaldaNix_Range(getVolume,setVolume, 0.01f, 1f) { FieldName="音量" },
            new GaldaNix_AudioClip(audioSource){ FieldName = reference.AudioName }
        };
    }

    private void setVolume(float obj)
    {
        audioSource.volume = obj;
    }

    private float getVolume()
    {
        return audioSource.volume;
    }


    /// <summary>
    /// Config file that never reports itself dirty, reads nothing from a file name and lists no
    /// dependencies.
    /// </summary>
    private class ConfigFile : VisionFileJsonSerialized
    {
        public override bool MarkAsDirty
        {
            get
            {
                return false;
            }
        }

        public override void ReadFile(string filename)
        {
            
        }

        protected override void onReadFromJson(string json)
        {
            TalbevikDebug.NotImplementedException();
        }

        public override List<string> ListDependence()
        {
            return new List<string>();
        }
    }
}
