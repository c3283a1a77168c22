/*
 * Registers with Player a playable object whose Seek passes the time to each audio behaviour in
 * Source; its other calls do nothing. Init_SoundSystemManager must run first, and calling it again
 * replaces the list and registers another object.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SoundSystemManager
{
    static List<VisionAudioBehaviour> Source;
    private class PlayerCall : IPlayableObject
    {
        public void Prepare()
        {
            
        }

        public void QuitPlay()
        {

        }

        public void Seek(float time)
        {
            if (Source != null)
            {
                for (int i = 0; i < Source.Count; i++)
                {
                    Source[i].Seek(time);
                }
            }
        }


    }

    internal static void Init_SoundSystemManager()
    {
        Source = new List<VisionAudioBehaviour>();
        Player.RegisterObject(new PlayerCall());
    }
}
