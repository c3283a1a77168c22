/*
 * Keeps a process-wide cache of dependency bundles by name. A bundle is first registered in
 * BundleDatas, falling back to the Download folder, and is then loaded either synchronously or
 * through the returned coroutine and stored once.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class VisionAssetsUtility
{
	// 已加载的依赖包, 每个依赖只加载一次.
	private static readonly Dictionary<string, AssetBundle> LoadedDependences = new Dictionary<string, AssetBundle>();

	/// <summary>
	/// 确保依赖包已加载: 数据没有登记时从 Download 目录读入; 返回是否可用.
	/// </summary>
	public static bool CheckDependenceBundle(string bundleName)
	{
		if (LoadedDependences.ContainsKey(bundleName)) return true;
		if (!registerDependence(bundleName)) return false;
		LoadedDependences[bundleName] = Getbundle(bundleName);
		return true;
	}

	/// <summary>
	/// continues 为依赖是否可用 (调用时就确定); 返回的迭代器异步加载还没加载的依赖包.
	/// </summary>
	public static IEnumerator CheckDependenceBundleAsync(string bundleName, out bool continues)
	{
		// This is true when the bundle is already cached or can be registered. Null comes back
		// when there is nothing to wait for, either because registration failed or because the
		// bundle is already loaded.
		continues = LoadedDependences.ContainsKey(bundleName) || registerDependence(bundleName);
		if (!continues || LoadedDependences.ContainsKey(bundleName)) return null;
		return loadDependence(bundleName);
	}

	private static bool registerDependence(string bundleName)
	{
		if (BundleDatas == null) Init();
		if (BundleDatas.Contains(bundleName)) return true;
		Register(bundleName, Path.Combine("Download", bundleName));
		return BundleDatas.Contains(bundleName);
	}

	private static IEnumerator loadDependence(string bundleName)
	{
		var request = GetbundleAsync(bundleName);
		yield return request;
		// The check is repeated after the wait because a synchronous call may have stored the same
		// bundle while the request ran; the first stored bundle is kept.
		if (!LoadedDependences.ContainsKey(bundleName))
			LoadedDependences[bundleName] = request.assetBundle;
	}
}
