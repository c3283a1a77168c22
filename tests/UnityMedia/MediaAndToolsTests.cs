/*
 * Tests two pieces of background work: an audio mix operation that a coroutine can yield on, and a
 * mesh import that runs on its own thread. The first test pushes progress through the mixer's
 * progress callback, finishes the operation with Done, and then steps frames so the waiting
 * coroutine can resume. The second imports a one-face OBJ through Assimp and hands its first mesh
 * to the import tool's thread entry. It then checks the finished mesh and its name.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class MediaAndToolsTests
{
    [Fact]
    public void AnAudioMixHoldsItsCoroutineUntilDoneAndFollowsTheMixersProgress()
    {
        var mixer = new AudioMixer();
        // The constructor is not public, so the operation is built by reflection with the mixer as
        // its only argument.
        var op = (Vision.Video.AudioMixAsyncOption)Activator.CreateInstance(typeof(Vision.Video.AudioMixAsyncOption),
            BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { mixer }, null);
        int completed = 0;
        op.completed += () => completed++;
        bool resumed = false;
        IEnumerator Wait() { yield return op; resumed = true; }
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(Wait());
        ((Action<float>)UiKit.Get(mixer, "m_ProgressHandler"))(0.4f);
        for (int i = 0; i < 3; i++) EngineLoop.RunFrame(0.02f);
        Assert.Equal((0.4f, false, false), (op.progress, op.isDone, resumed));

        op.Done();
        Assert.Equal((1f, true, 1), (op.progress, op.isDone, completed));
        EngineLoop.RunFrame(0.02f);
        EngineLoop.RunFrame(0.02f);
        Assert.True(resumed);
    }

    [Fact]
    public void AnImportedMeshIsBuiltOnItsThreadAndNamedWithoutSpacesOrGivenANameWhenBlank()
    {
        var obj = "o old chair\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nf 1 2 3 4\n";
        foreach (var (name, expected) in new[] { (" old chair ", "^old_chair$"), ("   ", "^mesh_[0-9]+$") })
        {
            var ori = new Assimp.AssimpContext().ImportFileFromStream(new MemoryStream(Encoding.ASCII.GetBytes(obj))).Meshes[0];
            ori.Name = name;
            Mesh built = null;
            var po = new ProcessingOperationMesh { Mesh = new Mesh(), onFinished = m => built = m };
            // The tool returns the thread's start delegate, and the Join with a 10 s limit stops a
            // stuck import from hanging the run.
            var thread = new System.Threading.Thread(Talbevik.Graphic3D.Tools.AssimpMeshImportTool.ImportMeshFromAssimpMesh(po, ori));
            thread.Start();
            Assert.True(thread.Join(10000));
            Assert.True(po.isDone);
            Assert.Same(po.Mesh, built);
            Assert.Equal(4, built.vertexCount);
            // the face is cut as a fan around its first point
            Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, built.triangles);
            Assert.Matches(expected, built.name);
        }
    }
}
