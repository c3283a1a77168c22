/*
 * Declares a static class marked obsolete whose only member, Test, takes no arguments and does
 * nothing.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.TalbevikCor.AudioMixer
{
    [Obsolete("先使用MixingAudio方案")]
    public static class TalbevikDemo_AudioMixer
    {
        public static void Test()
        {

        }
    }
}
