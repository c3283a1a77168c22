/*
 * Defines posture playback as nested IEnumerator sequences. A clip's handle yields its four
 * virtual stages in a fixed order, and each stage is a single null yield that subclasses can
 * override. PostureData waits on its abstract entry step, then yields each clip's handle in array
 * order.
 */
using System.Collections;

namespace Vision.Data
{
    /// <summary>
    ///     关键帧运行的基础逻辑，复杂的关键帧中的片段可能需要更复杂的运作逻辑。
    /// </summary>
    public class PostureClip
    {
        protected virtual IEnumerator GetReady()
        {
            yield return null;
        }

        protected virtual IEnumerator PlayLoop()
        {
            yield return null;
        }

        /// <summary>
        ///     跳出循环或者执行完毕后触发时调用
        /// </summary>
        protected virtual IEnumerator Quit()
        {
            yield return null;
        }

        /// <summary>
        ///     跳出前的准备处理，比如尾柔性处理，淡出等。
        /// </summary>
        protected virtual IEnumerator QuckFinish()
        {
            yield return null;
        }

        public virtual IEnumerator handle()
        {
            yield return GetReady();
            yield return PlayLoop();
            yield return Quit();
            yield return QuckFinish();
        }
    }

    public abstract class PostureData
    {
        protected abstract PostureClip[] Clips { get; }

        /// <summary>
        /// Runs before any clip, so a subclass can use it to hold playback until its frame should
        /// start.
        /// </summary>
        protected abstract IEnumerator WaitEnterFrame();

        /// <summary>
        ///     该数据是否已经播放完毕
        /// </summary>
        internal IEnumerator WaitFinished()
        {
            yield return WaitEnterFrame();
            // A null clip array ends the sequence right after the entry wait, and an empty array
            // adds nothing more.
            if (Clips == null) yield break;
            for (int i = 0; i < Clips.Length; i++)
            {
                yield return Clips[i].handle();
            }
        }

    }
}
