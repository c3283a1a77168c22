/*
 * When a ContentContainerFile is created, starts a coroutine that waits for the timeline GUI to be
 * ready, creates a new timeline, assigns the file to it, rebuilds sounds and then particles from
 * the file's clip data, and finally refreshes the timeline. Sounds are restored one at a time,
 * each waiting for its audio clip to load, while particles are created in one pass with no yield
 * between them. Handle ignores files of any other type.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Vision.MovieDirector;
using static Vision.MovieDirector.Editor;
using UnityEngine;
using UnityEngine.UI;
using SFB;
using TalbevikCor.Unity;

public class VisionFileCreateContentTimeline : IVisionFileCreateHandler
{
    public void Handle(VisionFile file)
    {
        if (file is ContentContainerFile ff)
        {
            CoroutineHelper.PushCoroutine(waitInstanceInitFinishedAndRestoreItems(ff));

        }
    }

    IEnumerator waitInstanceInitFinishedAndRestoreItems(ContentContainerFile file)
    { 
        // The first wait lets the current frame finish; the loop then polls IsReady once per end
        // of frame, with no limit.
        yield return new WaitForEndOfFrame();

        while (!TimelineGUIManager.IsReady )
        {
            yield return new WaitForEndOfFrame();
        } 
        TimelineContent container = TimelineGUIManager.CreateNewTimeline();
       container.Asign(file);

        ContentContainerFile.ClipData data = file.GetData();

        // Sounds finish before particles start, and Refresh runs only after both.
        yield return AsyncCreate(data.Sounds, container);
        yield return AsyncCreate(data.Particles, container);

        container.Refresh();
        
    }


    /// <summary>
    /// 創建特效對象，創建完之後初始化ParticleSystemBehaviour對象，
    /// 從文件提示的屬性
    /// </summary>
    IEnumerator AsyncCreate(ParticleClip[] particles, TimelineContent container)
    {
        int length = particles.Length;
        int i = 0; 
        while (i < length)
        {
            ParticleClip particle = particles[i];

            // Source path: the clip's ObjectPath if that file exists, otherwise the original file
            // name linked to the clip's LinkedMD5 in the current scene.
            var src = particle.ObjectPath;
            if (string.IsNullOrEmpty(src) || !System.IO.File.Exists(src))
            {
                var filelink = AssetDatabase.CurrentScene.GetLink(particle.LinkedMD5);
                src = filelink?.originFileName;
            }
             

            if (string.IsNullOrEmpty(src) || !System.IO.File.Exists(src))
            {  TalbevikDebug.LogError("Unable to create load or instance an particle obj , source not exist :" + VisionHelper.ToJson(particle, true));
            }

            AssetDatabase.CurrentScene.CheckMD5ForFile(src);

            ResourceContentParticle prefab = new ResourceContentParticleLocalBundle(src);


            var mr = TimelineClipManager.CreateOrFindParticlePlayer();
            var p = prefab.GetPrefab().GetComponentInChildren<ParticleSystem>();

            if (!p)
            {
                TalbevikDebug.LogError("無法正確創建特效對象：" + src);
            }

            // The instance is built from the prefab and the clip's transform, then bound to the
            // timeline and given the clip's saved properties before the timeline registers it.
            SFXBehaviourParticleSystem instance = ParticleManager.CreateParticle(prefab,particle.transform, container);

            instance.SetTimelineHost(container);
            instance.UpdateProperties(particle);
            container.AddParticle(instance);

            i++;
        }  

        yield return null;
    }



    /// <summary>
    /// 創建音頻對象，初始化AudioBehaviourLocalAudio 
    /// </summary>
    IEnumerator AsyncCreate(SoundClip[] audios, TimelineContent container)
    {
        int i = 0;
        int length = audios.Length;
       
        while (i < length)
        {
            var file = audios[i]; 
            yield return RestoreContentTo(file, container);
            i++; 
        }
        yield return new WaitForEndOfFrame();
    }

    IEnumerator RestoreContentTo(SoundClip clip, TimelineContent container)
    {
        // A clip that is not already a LocalAudioClip is converted by a JSON round trip, so fields
        // with matching names carry over into a new LocalAudioClip.
        LocalAudioClip clip_local = clip as LocalAudioClip;
        if (clip_local == null)
        {
            string json =VisionHelper.ToJson(clip,false);
            clip_local = VisionHelper.ToObject<LocalAudioClip>(json);
        }


        // The audio path is looked up from the clip's md5 in the current scene, not taken from a
        // stored path.
        string src = clip.md5;
        string filepath = AssetDatabase.CurrentScene.CheckFileNameForMd5(src);

        ResourceContentAudio Reference = AudioSystemUtil.CreateWith(filepath);

        // The callback stores the loaded clip and the clip's type on the resource before the
        // behaviour below is set up.
        yield return AudioClipUtil.LoadAudioYield(filepath, (audioclip) =>
        {
            Reference.AudioClip = audioclip;
            Reference.audioType = clip.type;
        },clip.type);

        // Each sound gets its own new GameObject at the world origin to hold its behaviour.
        var target = new GameObject()
        {  
            transform={
                position=Vector3.zero 
            }
        };
        
        var bhvAudio = target.gameObject.AddComponent<AudioBehaviourLocalAudio>( ); 

        bhvAudio.SetClip(clip_local); 
        bhvAudio.SetReference(Reference);
        bhvAudio.InitAudioBehaviour();
        container.AddAudio(bhvAudio);
    }
    
}
