/*
 * Wraps an asset's bytes, which are either loaded lazily from a URI or supplied up front. For a
 * URI, the Data getter calls the given loader, or File.ReadAllBytes if none was given, on first
 * access and keeps the result in an AssetData. An instance built from a byte array starts already
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

namespace Vision.Assets
{
    public class AssetsInfo
    {
        public ulong uid { get; protected set; }
        public string Uri { get; protected set; }
        /// <summary>
        /// Joins the uid with the URI after swapping backslashes for underscores. For example, uid
        /// 42 and a\b.png give 42a_b.png.
        /// </summary>
        public string GUID => uid + Uri.Replace('\\', '_');
        protected AssetData assetData { get; private set; }
        public bool HasLoad => assetData.HasLoad;
        private Func<string, byte[]> dataLoader;
        readonly Func<string, byte[]> fileLoaderFallBack = File.ReadAllBytes;
        public AssetsInfo(string uri, Func<string, byte[]> dl = null)
        {
            assetData = new AssetData();
            Uri = uri;
            uid = WinAPIHelper.GetUnipueFileID(uri);
            dataLoader = dl;
        }
        public AssetsInfo (byte[] data)
        {
            assetData = new AssetData() { HasLoad = true, data = data };
            uid = (ulong)GetHashCode() + int.MaxValue;
        }
        public List<AssetsTag> tags = new List<AssetsTag>();

        public byte[] Data
        {
            get
            {
                if (!HasLoad)
                {
                    // HasLoad is set before the loader runs. A loader that throws is therefore not
                    // called again, and Data then returns null.
                    assetData.HasLoad = true;
                    if (dataLoader == null) dataLoader = fileLoaderFallBack;
                    assetData.data = dataLoader.Invoke(Uri);
                }
                return assetData.data;
            }
        }
        public AssetData GetAssetData()
        {
            if (assetData == null)
            {
                assetData = new AssetData() { HasLoad = false };
            }
            // Reading Data here triggers the lazy load. Null data yields null rather than an
            // AssetData.
            if (Data == null)
            {
                return null;
            }
            assetData.HasLoad = true;
            return assetData;
        }
        public override string ToString()
        {
            return assetData.ToString();
        }
    }
    public class AssetData
    {
        public byte[] data;
        public bool HasLoad { get; set; }
        public override string ToString()
        {
            return Convert.ToBase64String(data);
        }
    }
}
