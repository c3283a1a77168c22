using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static partial class VisionAssetsUtility
{
	// 已加载的依赖包, 每个依赖只加载一次.
	private static readonly Dictionary<string, AssetBundle> LoadedDependences = new Dictionary<string, AssetBundle>();

	/// <summary>
	/// 确保依赖包已从登记的数据加载; 没有登记的依赖抛出 MissingDependenceBundleException.
	/// </summary>
	public static AssetBundle CheckDependenceBundle(string dependenceName)
	{
		AssetBundle bundle;
		if (LoadedDependences.TryGetValue(dependenceName, out bundle))
			return bundle;
		if (BundleDatas == null || !BundleDatas.Contains(dependenceName))
			throw new MissingDependenceBundleException(dependenceName);
		bundle = Getbundle(dependenceName);
		LoadedDependences[dependenceName] = bundle;
		return bundle;
	}

	/// <summary>
	/// 异步加载依赖包, 返回可以 yield 的等待; continues 为 false 表示依赖没有登记, 不必再等.
	/// </summary>
	public static IEnumerator CheckDependenceBundleAsync(string dependenceName, out bool continues)
	{
		continues = LoadedDependences.ContainsKey(dependenceName)
			|| (BundleDatas != null && BundleDatas.Contains(dependenceName));
		if (!continues || LoadedDependences.ContainsKey(dependenceName))
			return null;
		return loadDependence(dependenceName);
	}

	private static IEnumerator loadDependence(string dependenceName)
	{
		var request = GetbundleAsync(dependenceName);
		yield return request;
		if (!LoadedDependences.ContainsKey(dependenceName))
			LoadedDependences[dependenceName] = request.assetBundle;
	}
}
