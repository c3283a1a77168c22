/*
 * Creates subtitle audio from an Audio_TTS_File, only while a timeline is being instantiated.
 */
using Vision.MovieDirector;
using UnityEngine;
using UnityEngine.UI;

public class VisionFileCreateTTSAudio : IVisionFileCreateHandler
{
    public void Handle(VisionFile fff)
    {


        if (!TimelineGUIManager.TIMELINE_INSTANTIATE_ING) return;
        Timeline_SubtitleAudio.CreateAudio(fff as Audio_TTS_File);
    }
}
