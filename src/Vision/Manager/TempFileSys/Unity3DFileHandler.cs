/*
 * Handles "u3d" temp files by loading the referenced file as an AssetBundle and registering the
 * temp item with VisionApp under that bundle's name.
 */
using UnityEngine;

namespace Vision.Manager.TempFileSys
{
    /// <summary>
    /// AssetBundle流的处理管理器
    /// </summary>
    public class Unity3DFileHandler : ITempFileHandler
    {
        public string Handler => "u3d";
        public void Handle(string name, TempItem tmp)
        {
            VisionApp.RegisterBundleFile(AssetBundle.LoadFromFile(tmp.ReferenceFileName).name, tmp);
        }
    }
}
