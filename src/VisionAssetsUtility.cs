/*
 * Keeps a static registry that maps bundle names to bundle bytes. Init creates it and must run
 * before any Register, and the Getbundle methods build AssetBundles from the stored bytes. The
 * logged Register overloads report progress and errors through a LogHandle instead of throwing.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static partial class VisionAssetsUtility
{
	public static BundleCollectionDatas BundleDatas;
	public static void Init() {
		BundleDatas = new BundleCollectionDatas();
		InitFinished = true;
	}

	public static void Register(string bundleName,string fileName) {
		// A missing file is skipped silently, and any earlier entry for the name stays in place.
		if (File.Exists(fileName)) BundleDatas[bundleName] = File.ReadAllBytes(fileName);
	}
	public static void Register(string bundleName, byte[] datas)
	{
		BundleDatas[bundleName] = datas;
	}

	public static void Register(string bundleName, string fileName, LogHandle log) {
		try
		{
			log.logHandle(0, string.Format("Start loading bundle {0} from {1}", bundleName, fileName));
			if (File.Exists(fileName))
				BundleDatas[bundleName] = File.ReadAllBytes(fileName);
			else {
				log.ErrorHandle(string.Format("File {0} not exist.", fileName));
			}
			log.logHandle(1, string.Format("Success loading {0}", bundleName, fileName));
		}
		catch (Exception ex) {
			log.ErrorHandle(string.Format("unknow exception:{0}", ex.ToString().ellipsis(64)));
		}
	}

	internal static System.Collections.IEnumerator AsyncLoadBundle(string depenceName, LogHandle handle)
	{
		// Registers the bundle from the Download folder unless it is registered already.
		if (!registerDependence(depenceName))
			handle.ErrorHandle(string.Format("bundle {0} not found in Download.", depenceName));
		yield return null;
	}

	public static bool InitFinished { get; private set; } = false;

	/// <summary>
	/// Null or empty data is reported as an error but is still stored under the name.
	/// </summary>
	public static void Register(string bundleName, byte[] datas, LogHandle log)
	{
		
		log.logHandle(0, string.Format("start loading {0}, data length {1}", bundleName, datas?.Length));

		if (datas == null || datas.Length == 0)
		{
			log.ErrorHandle(string.Format("datas is Null, bundle {0} could not load.", bundleName));
		}

		BundleDatas[bundleName] = datas;
		log.logHandle(1, string.Format("success load {0}, data length {1}", bundleName, datas?.Length));
    }

	/// <summary>
	/// An unregistered name throws KeyNotFoundException from the registry lookup.
	/// </summary>
	internal static AssetBundle Getbundle(string bundleName)
	{
		return AssetBundle.LoadFromMemory(BundleDatas[bundleName]);
	}
	internal static AssetBundleCreateRequest GetbundleAsync(string bundleName)
	{
		return AssetBundle.LoadFromMemoryAsync(BundleDatas[bundleName]);
	}

	/// <summary>
	/// Cuts a string to at most length characters; a 100-character message keeps its first 64.
	/// </summary>
	static string ellipsis(this string str, int length)
	{ 
		return str.Length <= length ? str : str.Remove(length); 
	}
}

/// <summary>
/// Implemented by ManagedBundle and dependenceBundle. Drop and DropAll differ in whether objects
/// already loaded from the bundle are destroyed.
/// </summary>
public interface IBundleLoader {
	AssetBundle Load();
	void AsyncLoad(Action<AssetBundle> onfinished);
	void Drop();
	void DropAll();
}

public interface IDataLoader {

	byte[] LoadData();
	
	void LoadDataAsync(Action<byte[]> onLoadFinished);

}
