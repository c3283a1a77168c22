/*
 * Test clip that fades a UI Graphic from white to a given colour, then hands control back to its
 * owning stage. Prepare queues a reset to white and records the clip in the static current field.
 * Play starts a coroutine that cross-fades and then waits. Finish queues the final colour, clears
 * the flags and current, calls the stage's MoveForward and then OnAnimateQuit. SetStage must run
 * before a clip finishes, because Finish calls MoveForward on that stage.
 */
using TalbevikCor.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Test
{
    public class TestAnimateClip : IAnimateClip
    {
        public static readonly Color WhiteColor = Color.white;



        /// <summary>
        /// Most recently prepared clip. Finish clears it only if it still points to this clip, and
        /// the test player reads it to decide whether to step forward.
        /// </summary>
        public static TestAnimateClip current;
        public bool Prepared { get; protected set; }
        public bool Finished { get; protected set; }
        public bool isPlaying { get; protected set; }

        public string ClipName;

        Graphic g;
        Color c;

        TestClipIncludeStage father;

        public Action OnAnimateQuit{ get; set; }

        public TestAnimateClip(Graphic graphic , Color fadeColor)
        {
            g = graphic;
            c = fadeColor;
        }

        /// <summary>
        /// A clip that is playing cannot be played again through this check; a prepared clip can.
        /// </summary>
        public bool CanPlay()
        {
            if (isPlaying) return false;

            if (Prepared) return true;

            return true;
        }

        public void Finish()
        {
            Debug.Log("Clip Finished " + ClipName);
            CoroutineHelper.PushJob(() => g.color = c);

            isPlaying = false;
            Prepared = false;
            Finished = true;

            if(current!=null&&current ==this)
            {
                current = null;
            }

            father.MoveForward();


            OnAnimateQuit?.Invoke();
        }

        internal void SetStage(TestClipIncludeStage testClipIncludeStage)
        {
            this.father = testClipIncludeStage;
        }

        public void Play()
        {

            // The log line comes before the guard, so a call on a playing clip is still logged but
            // changes nothing.
            Debug.Log(ClipName + " playing.");

            if (isPlaying) return;

            Finished = false;
            Prepared = false;
            isPlaying = true;

            
            CoroutineHelper.PushCoroutine(fadeAnimation());

        }

        IEnumerator fadeAnimation()
        {
            yield return new WaitForEndOfFrame();
            g.color = Color.white;
            // The cross-fade lasts 0.5 s and ignores time scale, while the wait below uses scaled
            // time, so Finish runs about one scaled second after the fade starts.
            g.CrossFadeColor(c, 0.5f, true, false);
            yield return new WaitForSeconds(1.0f);

            Finish();
        }



        public void Prepare()
        {
            // The reset to white is queued through CoroutineHelper, while the flags and current
            // change at once.
            CoroutineHelper.PushJob(() =>
            {
                g.color = WhiteColor;
                g.CrossFadeColor(Color.white, 0.1f, true, false);

            });



            isPlaying = false;
            Finished = false;
            current = this;
            Prepared = true;
            Debug.Log(ClipName + " prepared.");
        }
    }
}
