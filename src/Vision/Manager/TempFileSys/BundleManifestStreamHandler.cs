/*
 * Handles temp files tagged "mf" by parsing their JSON text into a Manifest and adding it to
 * VisionApp.BundlesManifest, keyed by the file name without its last extension. A key that is
 * already present is left untouched, and read or parse failures are logged instead of thrown.
 */
using UnityEngine;
using LitJson;
using System.IO;
using System;

namespace Vision.Manager.TempFileSys
{
    /// <summary>
    /// XBundle文件的处理流
    /// </summary>
    public class BundleManifestStreamHandler : ITempFileHandler
    {
        public string Handler => "mf";
        public void Handle(string name, TempItem temp)
        {
            HandleBundleManifestStream(name, temp);
        }
        private static void HandleBundleManifestStream(string name, TempItem tmp)
        {
            if(name.Contains("."))
            {
                // Only the last extension is removed, so "a.b.json" becomes the key "a.b".
                name = name.Remove(name.LastIndexOf('.'));
            }

            if (!VisionApp.BundlesManifest.ContainsKey(name))
                try
                {
                    Manifest manifest = JsonMapper.ToObject<Manifest>(File.ReadAllText(tmp.ReferenceFileName));
                    VisionApp.BundlesManifest.Add(name, manifest);
                }
                catch (Exception err)
                {
                    Debug.LogError(err);
                }
        }
    }
}
