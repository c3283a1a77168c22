/*
 * Takes the "bak" handler key; its Handle receives a name and a temp item and leaves both
 * untouched.
 */
using Vision.Manager;

namespace Vision.Manager.TempFileSys
{
    /// <summary>
    /// Terrain烤焙文件的处理流
    /// </summary>
    public class FormatBakHandler : ITempFileHandler
    {
        public string Handler => "bak";
        public void Handle(string name, TempItem temp)
        {
        }
    }
}
