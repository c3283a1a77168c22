/*
 * Plays a VisionFileSrt through the subtitle player singleton when one exists; the
 * obsolete-as-error mark makes any code using this type fail to compile.
 */
using System;
using Vision.MovieDirector;
using UnityEngine;
using UnityEngine.UI;

[Obsolete("不再使用SRT",true)]
public class VisionFileCreateSRT : IVisionFileCreateHandler
{
    public void Handle(VisionFile file)
    {
        if (file is VisionFileSrt ff)  
        {
            CreateDefaultSrtFile(ff);
        }
    }

    private void CreateDefaultSrtFile(VisionFileSrt source)
    {
        SubtitlePlayer.singleton ?.Play(source);
    }
}
