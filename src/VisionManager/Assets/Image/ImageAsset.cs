/*
 * Decodes an image file into a new texture and names both the texture and the asset by the file
 * name without its extension, so "tmp/logo.png" gives the key "logo".
 */
using System.IO;
using UnityEngine;

namespace VisionManager.Assets.Image
{
    /// <summary>
    /// 从临时文件读入的图片资源, 以不带扩展名的文件名为键.
    /// </summary>
    public class ImageAsset
    {
        public string name { get; private set; }
        public Texture2D texture { get; private set; }

        /// <summary>
        /// 读入图片文件; 文件不存在或不是可解码的图片时返回 false.
        /// </summary>
        public static bool CreateFromFile(string fileName, out ImageAsset asset)
        {
            asset = null;
            if (!File.Exists(fileName))
                return false;
            // The 2x2 size is only a starting size, because LoadImage resizes the texture to the
            // decoded image. On failure the texture is dropped and asset stays null.
            var tex = new Texture2D(2, 2);
            if (!tex.LoadImage(File.ReadAllBytes(fileName)))
                return false;
            var key = Path.GetFileNameWithoutExtension(fileName);
            tex.name = key;
            asset = new ImageAsset { name = key, texture = tex };
            return true;
        }
    }
}
