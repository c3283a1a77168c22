using System;
using System.Collections.Generic;
using Battlehub.RTCommon;
using UnityEngine;
using Xunit;

public class StartTests
{
    // The start sets up statics and scenes of its own: it runs in an application domain of its own, so the
    // other tests' objects and settings don't meet it.
    [Fact]
    public void SetUpStartsTheEditor()
    {
        AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            var probe = (StartProbe)domain.CreateInstanceAndUnwrap(typeof(StartProbe).Assembly.FullName, typeof(StartProbe).FullName);
            string[] seen = probe.Run(90);
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "IRTE", "Editor3D_3DSceneEditor", "running" }, seen);
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    public class StartProbe : MarshalByRefObject
    {
        // runs the start's set-up and the given frames; gives the log lines looked for, what the editor
        // resolves, and VAEditor's state, or the first error logged
        public string[] Run(int frames)
        {
            var seen = new List<string>();
            string error = null;
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception) error = error ?? message;
                else if (message.Contains("Editor started") || message.Contains("Runtime Editor Init Finished")) seen.Add(message.Contains("Editor started") ? "Editor started" : "Runtime Editor Init Finished");
            };
            VisionStart.SetUp();
            for (int i = 0; i < frames && error == null; i++) EngineLoop.RunFrame(1 / 30f);
            if (error != null) return new[] { error };
            if (IOC.Resolve<IRTE>() != null) seen.Add("IRTE");
            if (VisionEditor.Editor.Get<Editor3D_3DSceneEditor>() != null) seen.Add(nameof(Editor3D_3DSceneEditor));
            seen.Add(UiKit.Get(UiKit.Get(typeof(VAEditor), "Editor"), "m_EditorState").ToString());
            return seen.ToArray();
        }
    }
}
