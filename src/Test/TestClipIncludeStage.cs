/*
 * Test stage built on StageSample that plays the clips it is given and logs its life-cycle steps
 * to the Unity console. Each step sets its matching Finished flag at once. Enter immediately calls
 * MoveForward to start advancing through the clips, and each TestAnimateClip's Finish calls
 * MoveForward again on the stage set by SetStage.
 */
using System;
using UnityEngine;

namespace Test
{
    public class TestClipIncludeStage : StageSample
    {
        /// <summary>
        /// A single static provider is shared by all instances and forwards the stage's logging to
        /// Unity's log, warning and error calls.
        /// </summary>
        static readonly unityDebug debug = new unityDebug();

        private class unityDebug : IAnimateLogProvider
        {
            public void log(object log)
            {
                UnityEngine.Debug.Log(log.ToString());
            }

            public void logError(object error)
            {
                UnityEngine.Debug.LogError(error.ToString());
            }

            public void logWarming(object warming)
            {
                UnityEngine.Debug.LogWarning(warming.ToString());
            }
        }

        private string name;

        public TestClipIncludeStage(IAnimateClip[] clips) : base(clips)
        {
        }

        protected override IAnimateLogProvider Debug
        {
            get
            {
                return debug;
            }
        }

        public override void Enter()
        {
            UnityEngine.Debug.Log(name + " Enter, with clips " + m_Clips.Count);
            // The flag is set before MoveForward, so the stage already counts as entered when the
            // first clip starts.
            EnterFinished = true;
            MoveForward();
        }

        public override void Instantiate()
        {
            UnityEngine.Debug.Log(name + " Instantiate");
            InstantiateFinished = true;
        }

        public override void Init()
        {
            base.Init();

            InitFinished = true;
        }

        public override void Quit()
        {
            UnityEngine.Debug.Log(name +" Quit");

            QuitFinished = true;
        }
    }
}
