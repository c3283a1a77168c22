/*
 * Declares a compile output handler that invokes the process event with VisionCompileResult.错误 and
 * a fixed message without producing anything, plus two UnityEvent types carrying a
 * VisionCompileResult and a message.
 */
using TalbevikCor.Unity;
using System.Diagnostics;
using System.Security.Cryptography;
using UnityEngine;
using Vision.Assets;
using Vision.Manager.Compile;
using Debug = UnityEngine.Debug;
using VImage = UnityEngine.UI.Image;
internal class Exeoutputor : Vision.Manager.Compile.IOutputExe
{
    public void AsyncOutputExe(VisionCompileProcessEvent process)
    {
        process.Invoke(VisionCompileResult.错误, "还没有");
    }

    public bool OutputExe(string exeName, out string error)
    {
        // Returns false with an empty error on every call.
        error = string.Empty;
        return false;
    }
}
public class VisionCompilerEvent : UnityEngine.Events.UnityEvent<VisionCompileResult, string>
{

}

public class VisionCompileProcessEvent : UnityEngine.Events.UnityEvent<VisionCompileResult, string>
{

}
