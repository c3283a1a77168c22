/*
 * Minimal IStage and step-provider pair for exercising the stage player. testStage only logs each
 * call and keeps an index that starts at 3. testPlayer answers step questions from static
 * GradientColorFieldWithAnimation queries and from the state of TestAnimateClip.current.
 */
using UnityEngine;

namespace Test
{
    public class testStage : IStage
    {
        private string kage;

        public bool InstantiateFinished { get; private set; }

        public bool InitFinished { get; private set; }

        public bool EnterFinished { get; private set; }

        public bool QuitFinished { get; private set; }

        public testStage(string kage)
        {
            this.kage = kage;
        }

        public void Enter()
        {
            logN("enter");
            EnterFinished = true;
        }

        private void logN(object n)
        {
            // Each line carries the stage label and the current index, so the log shows how steps
            // move the counter.
            Debug.Log($"{kage}--{index}   {n}");
        }

        public void Init()
        {
            logN("init");
            InitFinished = true;
        }

        public void Instantiate()
        {
            logN("instantiate");
            InstantiateFinished = true;
        }

        int index = 3;

        /// <summary>
        /// Returns false once index reaches 0. From 3, the first two calls return true and the
        /// third returns false.
        /// </summary>
        public bool MoveBackward()
        {
            index--;
            logN("--");
            return index > 0;
        }

        /// <summary>
        /// Returns false once index reaches 6. From 3, the calls give 4 and 5 (true), then 6
        /// (false).
        /// </summary>
        public bool MoveForward()
        {
            index++;
            logN("++");
            return index < 6;
        }

        public void Quit()
        {
            Debug.Log(kage + " quit.");
            QuitFinished = true;
            logN("#");
        }
    }

    public class testPlayer : StagePlayerSample, IStepProvider
    {
        public bool AnyStep()
        {
            return GradientColorFieldWithAnimation.GetAny();
        }

        public bool CanQuit()
        {
            if (GradientColorFieldWithAnimation.GetE())
            {
                Debug.Log("---shut--");
                return true;
            }
            return false;
        }

        public bool StepBackward()
        {
            if (GradientColorFieldWithAnimation.GetL())
            {
                Debug.Log("<<<");
                return true;
            }
            return false;
        }

        /// <summary>
        /// A clip that is prepared but neither finished nor playing makes this return true without
        /// any input, so playback advances to it on its own. Otherwise GetR decides.
        /// </summary>
        public bool StepForward()
        {
            if(TestAnimateClip.current != null)
            {
                if (!TestAnimateClip.current.Finished && TestAnimateClip.current.CanPlay())
                {
                    Debug.Log(TestAnimateClip.current.ClipName + " >->");
                    return true;

                }
            }

            if(GradientColorFieldWithAnimation.GetR())
            {
                Debug.Log(">>>");
                return true;
            }

            return false;
        }

        protected override IStepProvider GetStepProvider()
        {
            return this;
        }

        /// <summary>
        /// The value is ignored, so GetStepProvider always returns this player.
        /// </summary>
        protected override void SetStepProvider(IStepProvider value)
        {
           
        }
    }
}
