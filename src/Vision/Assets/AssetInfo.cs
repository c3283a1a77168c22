/*
 * Describes one object inside an asset bundle and caches its thumbnail texture in a static map
 * keyed by the AssetInfo itself. A thumbnail enters the cache in three ways: SetThumbnailData
 * decodes PNG bytes passed in, AsyncLoadTextureData runs a coroutine that fetches the bytes from
 * SQLDAO on a worker task, and the implicit conversion to Texture2D fetches them synchronously.
 * ClearThumbnailReference empties the cache, so the next request fetches again.
 */
using LitJson;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Vision.Assets
{
    public class AssetInfo
    {
        public string Thumbnail { get; set; }
        public string ObjectName { get; set; }
        public string BundleFileName { get; set; }
        /// <summary>
        /// Computed on every read. A bundle the asset manager does not know counts as unavailable
        /// instead of throwing.
        /// </summary>
        [IgnoreAttribute]
        public bool available
        {
            get
            {
                try
                {
                    return VisionApp.assets.ObjectAvailable(BundleFileName, ObjectName);
                }
                catch (ManagedBundleNotExistException)
                {
                    return false;
                }
            }
        }
        private static Dictionary<AssetInfo, Texture2D> ThumbnailPack = new Dictionary<AssetInfo, Texture2D>();

        public void SetThumbnailData(byte[] pngdat)
        {
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(pngdat);
            if (!ThumbnailPack.ContainsKey(this))
            {
                ThumbnailPack.Add(this, tex);
            }
            else
                ThumbnailPack[this] = tex;
        }

        public static void ClearThumbnailReference()
        {
            ThumbnailPack.Clear();
        }

        /// <summary>
        /// Per-instance flag that makes a second load of the same asset wait one frame at a time
        /// until the first load finishes, so the data is fetched once.
        /// </summary>
        bool isRunAsyncLoader = false;
        public void AsyncLoadTextureData(Action<Texture2D> OnFinished)
        {
            TalbevikCor.Unity.CoroutineHelper.Run(asyncLoadTextureData(OnFinished));
        }

        IEnumerator asyncLoadTextureData(Action<Texture2D> onFinished)
        {
            while (isRunAsyncLoader)
            {
                yield return new WaitForEndOfFrame();
            }
            // Checked again after waiting: if the earlier load filled the cache, the callback gets
            // that texture without another fetch.
            if (!ThumbnailPack.ContainsKey(this))
            {
                isRunAsyncLoader = true;
                Texture2D t = new Texture2D(1, 1);
                var getdat = System.Threading.Tasks.Task.Run(() =>
                {
                    return SQLDAO.GetThumbnailData(this);
                });
                while (!getdat.IsCompleted)
                {
                    yield return new WaitForEndOfFrame();
                }
                if (getdat.IsFaulted || getdat.IsCanceled)
                    isRunAsyncLoader = false;
                var dat = getdat.Result;
                t.LoadImage(dat);
                // While the task ran, the slot may have been filled by SetThumbnailData or the
                // implicit conversion, so it is overwritten rather than added.
                if (!ThumbnailPack.ContainsKey(this))
                    ThumbnailPack.Add(this, null);
                ThumbnailPack[this] = t;
                isRunAsyncLoader = false;
            }
            onFinished.Invoke(ThumbnailPack[this]);
        }

        public static implicit operator Texture2D(AssetInfo info)
        {
            // On a miss the caller blocks on the database read. Later conversions of the same
            // asset return the cached texture.
            if (!ThumbnailPack.ContainsKey(info))
            {
                Texture2D t = new Texture2D(1, 1);
                byte[] dat = SQLDAO.GetThumbnailData(info);
                t.LoadImage(dat);
                ThumbnailPack.Add(info, t);
            }
            return ThumbnailPack[info];
        }
        
    }
}
