/*
 * Base for audio mixer events that supply an option and a preparation coroutine.
 */
using System.Collections;
using UnityEngine;

namespace Vision.Video
{
	public abstract class AudioMixerEvent
	{
        public abstract AudioMixOption GetOption();
		internal abstract IEnumerator Prepare();
		
	}
}
