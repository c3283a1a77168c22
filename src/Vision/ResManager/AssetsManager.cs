/*
 * Maps bundle names to registered temporary files and loads each AssetBundle lazily on first use,
 * caching it by name. Images are stored under their name and checked by key. Registering a name
 * again replaces its file and drops the cached bundle, so the next lookup reloads it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VisionManager.Assets.Image;

namespace Vision.ResManager
{
    /// <summary>
    /// 运行时从临时文件系统登记的资源: 按名字登记的 AssetBundle 文件, 以及按键保存的图片.
    /// </summary>
    public class AssetsManager
    {
        private readonly Dictionary<string, TempItem> m_BundleFiles = new Dictionary<string, TempItem>();
        private readonly Dictionary<string, AssetBundle> m_Bundles = new Dictionary<string, AssetBundle>();
        private readonly Dictionary<string, ImageAsset> m_Images = new Dictionary<string, ImageAsset>();

        /// <summary>
        /// 同名再次登记时以新文件为准.
        /// </summary>
        public void RegisterBundle(string bundleName, TempItem file)
        {
            m_BundleFiles[bundleName] = file;
            m_Bundles.Remove(bundleName);
        }

        /// <summary>
        /// 未登记的包抛出 ManagedBundleNotExistException.
        /// </summary>
        public bool ObjectAvailable(string bundleName, string objectName)
        {
            // A bundle that comes back null gives false here, and null from LoadPrefab, through
            // the ?. operator.
            return GetBundle(bundleName)?.LoadAsset<Object>(objectName) != null;
        }

        public GameObject LoadPrefab(string bundleName, string objectName)
        {
            return GetBundle(bundleName)?.LoadAsset<GameObject>(objectName);
        }

        public bool ExistImage(string key)
        {
            return m_Images.ContainsKey(key);
        }

        public void AddImage(ImageAsset image)
        {
            m_Images[image.name] = image;
        }

        // 登记时文件已被探测性地加载过 (取包名), 已加载的包按名字找回, 否则从文件加载.
        private AssetBundle GetBundle(string bundleName)
        {
            TempItem file;
            if (!m_BundleFiles.TryGetValue(bundleName, out file))
                throw new ManagedBundleNotExistException(bundleName);
            AssetBundle bundle;
            // A cached bundle that Unity has destroyed equals null, so it is searched for or
            // loaded again.
            if (!m_Bundles.TryGetValue(bundleName, out bundle) || bundle == null)
            {
                bundle = Object.FindObjectsOfType<AssetBundle>().FirstOrDefault(b => b.name == bundleName)
                    ?? AssetBundle.LoadFromFile(file.ReferenceFileName);
                // The result is cached even when null; the null check above then retries on the
                // next call.
                m_Bundles[bundleName] = bundle;
            }
            return bundle;
        }
    }
}
