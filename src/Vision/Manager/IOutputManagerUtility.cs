/*
 * Shares one static IOutputExe, an Exeoutputor built once when the class is first used.
 */
using Vision.Manager.Compile;

namespace Vision.Manager
{
    public class IOutputManagerUtility
    {
        public static readonly IOutputExe ExeMaster = new Exeoutputor();
    }
}
