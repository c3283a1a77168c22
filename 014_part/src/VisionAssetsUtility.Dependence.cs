using System.Collections;
using System.IO;

public static partial class VisionAssetsUtility
{
	/// <summary>
	/// 确保依赖包的数据已登记: 没有时从 Download 目录读入, 本地也没有就按资源数据库下载; 返回是否可用.
	/// </summary>
	public static bool CheckDependenceBundle(string bundleName)
	{
		if (BundleDatas == null) Init();
		if (BundleDatas.Contains(bundleName)) return true;
		string file = Path.Combine(RemoteResourceManager.DownloadFolder, bundleName);
		if (!File.Exists(file)) file = RemoteResourceManager.DownloadToLocal(bundleName);
		if (string.IsNullOrEmpty(file) || !File.Exists(file)) return false;
		Register(bundleName, file);
		return BundleDatas.Contains(bundleName);
	}

	/// <summary>
	/// 检查在调用时完成, continues 为结果; 返回的迭代器让协程等一帧再查下一个.
	/// </summary>
	public static IEnumerator CheckDependenceBundleAsync(string bundleName, out bool continues)
	{
		continues = CheckDependenceBundle(bundleName);
		return waitFrame();
	}

	static IEnumerator waitFrame()
	{
		yield return null;
	}
}
