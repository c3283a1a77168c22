/*
 * Compiles C# source at run time against the LoopScript assembly and drives the resulting script
 * through Start, Update and End. Compile reports failure three ways: its return value, a null data
 * output and the exception handed to the callback.
 */
using System;
using v3dCharacter.RuntimeScripts;
using Xunit;

public class RuntimeScriptsTests
{
    [Fact]
    public void ASourceScriptCompilesLoadsAndRunsAsALoopScript()
    {
        const string source = @"
public class program : LoopScript
{
    int frames;
    public void Start() { }
    public void Update() { frames++; }
    public void End() { System.AppDomain.CurrentDomain.SetData(""runtime-script-frames"", frames); }
}
public class helper { }";
        Exception error = null;
        Assert.True(RuntimeScripts.Compile(new[] { source }, new[] { typeof(LoopScript).Assembly.Location }, e => error = e, out var data), error?.Message);

        var script = RuntimeScripts.GetRuntimeInstantiate(data);
        script.Start();
        script.Update();
        script.Update();
        script.End();
        // End stores the Update count in AppDomain data, since the compiled type cannot be
        // referenced here; two Updates give 2.
        Assert.Equal(2, AppDomain.CurrentDomain.GetData("runtime-script-frames"));
        Assert.Single(RuntimeScripts.GetRuntimeAllInstantiate(data));
        // Only program derives from LoopScript, and asking for helper by name gives null.
        Assert.Null(RuntimeScripts.GetRuntimeInstantiate(data, "helper"));
    }

    [Fact]
    public void ABrokenSourceIsReportedToTheHandlerAndGivesNoAssembly()
    {
        Exception error = null;
        Assert.False(RuntimeScripts.Compile(new[] { "public class program { int x = ; }" }, new string[0], e => error = e, out var data));
        Assert.Null(data);
        Assert.IsType<ApplicationException>(error);
    }
}
