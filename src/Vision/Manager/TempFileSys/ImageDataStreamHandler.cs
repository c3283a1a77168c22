/*
 * Handles "img" temp files by loading an ImageAsset from the item's referenced file and adding it
 * to VisionApp.assets, unless an image already exists under the key. The key is the name with its
 * last extension removed, and a failed load is logged.
 */
using VisionManager.Assets.Image;
using UnityEngine;

namespace Vision.Manager.TempFileSys
{
    /// <summary>
    /// 图片文件的处理管
    /// </summary>
    public class ImageDataStreamHandler : ITempFileHandler
    {
        public string Handler => "img"; 
        public void Handle(string name, TempItem temp)
        {
            HandleImageDataStream(name, temp);
        }
        private static void HandleImageDataStream(string name, TempItem tmp)
        {
            string keyName = name;
            if (name.Contains("."))
            {
                keyName = name.Remove(name.LastIndexOf('.'));
            }

            if (!VisionApp.assets.ExistImage(keyName))
            {
                ImageAsset t;
                // CreateFromFile reports success through its return value; when it returns false,
                // nothing is added and the file path is logged.
                if (ImageAsset.CreateFromFile(tmp.ReferenceFileName, out t))
                {
                    VisionApp.assets.AddImage(t);
                }
                else
                {
                    Debug.LogError("Unable to get image file from " + tmp.ReferenceFileName);
                }
            }
        }
    }
}
