using TalbevikCor.Unity;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;
using Vision.RRRP;
using Debug = UnityEngine.Debug;
using File = System.IO.File;
using FileInfo = System.IO.FileInfo;

/// <summary>
/// This class is used to provide downloading service.
/// </summary>
[DisallowMultipleComponent]
public class DownloadHelper : MonoBehaviour
{
	private static DownloadHelper singleton;
	public Queue<DownloadRequest> BundleDownloadList = new Queue<DownloadRequest>();
	public Queue<DownloadRequest_str> JsonDownloadList = new Queue<DownloadRequest_str>();
	private Dictionary<string, string> downloadRecord;

	/// <summary>
	/// Indicating assets types in remote server
	/// </summary>
	private enum AssetType
	{
		bundle,
		manifest,
		dependence
	}

	/// <summary>
	/// Starts one JSON worker and six bundle workers that all drain the shared queues; the
	/// singleton is set only after they start, so a static call before Awake returns false.
	/// </summary>
	private void Awake()
	{
		init();
		ThumbCollection = new DownloadThumbnailCollection();
		StartCoroutine(JsonDownloader());
		// Six coroutines means at most six byte downloads run at once; each worker takes one
		// request at a time from BundleDownloadList.
		for (int i = 0; i < 6; i++)
		{
			StartCoroutine(BundleDownloader(i));
		}
		singleton = this;
	}

	private void init()
	{
		// The cache folder is relative to the working directory and is deleted with all its
		// contents in OnDestroy, so it must be recreated on every start.
		if (!tmp_download.Exists)
		{
			tmp_download.Create();
		}
		downloadRecord = new Dictionary<string, string>();
	}

	/// <summary>
	/// Indicating the caching folder. this folder will erase when quiting app.
	/// </summary>
	private static readonly System.IO.DirectoryInfo tmp_download = new System.IO.DirectoryInfo("Temp/_download");

	/// <summary>
	/// return a async operation to download a Unity3D category data
	/// </summary>
	/// <param name="categoryUrl">repository url</param>
	/// <returns></returns>
	internal static void GetCategoryAsync(string categoryUrl,Action<Category> onfinished,Action<string> OnError) {
		// On an empty address both callbacks run: onfinished gets null first, then OnError.
		if (string.IsNullOrEmpty(categoryUrl))
		{
			onfinished?.Invoke(null);
			OnError?.Invoke("请求的服务器地址为空，无法获取分级列表");
			return;
		}
		DownloadJsonAsync(categoryUrl, (categoryString) =>
		{
				//Converting...
				List<CategoryItem> list = null;
				try { list = JsonMapper.ToObject<List<CategoryItem>>(categoryString); }
				catch (Exception e) { Debug.LogWarning(e); }
			// An empty or unreadable list reports an error but still hands back an empty Category
			// rather than null.
			if (list == null || list.Count == 0) {
				OnError?.Invoke("网络连接失败，无法拉取列表");
				onfinished?.Invoke(new Category());
				return;
			}
			var tmp = new Category() { items = list.ToArray() };
			onfinished?.Invoke(tmp);
		});
	}

	internal static Category GetCategory(string url)
	{
		// This call blocks the calling thread until the download ends; any failure is logged and
		// gives null instead of throwing.
		using (System.Net.WebClient client = new System.Net.WebClient())
		{
			try
			{
				var catStr = client.DownloadString(url);
				Thread.Sleep(10);
				var list = JsonMapper.ToObject<List<CategoryItem>>(catStr);
				return new Category() { items = list.ToArray() };
			}
			catch (System.Net.WebException e) {
				Debug.LogError("网络错误：" + e.Status);
				return null;
			}
			catch (Exception e) {
				Debug.LogError("未知错误：" + e);
				return null;
			}
		}
	}

	/// <summary>
	/// Make sure Singleton global class is initialized in scene.
	/// </summary>
	public static void CheckSingleton(){
		// Creates the helper on demand and keeps it across scene loads; it is a no-op if an
		// instance already exists.
		if (!singleton) {
			GameObject tmp = new GameObject("[download helper]");
			DontDestroyOnLoad(tmp);
			singleton = tmp.AddComponent<DownloadHelper>();
		}
	}

	/// <summary>
	/// Reload and download from 3rd server or reload from local storage.
	/// </summary>
	/// <param name="uri"></param>
	/// <param name="onfinished"></param>
	/// <returns></returns>
	bool AsyncDownloadOrReload(string uri, Action<byte[]> onfinished)
	{
		if (string.IsNullOrEmpty(uri))
		{
			Debug.LogError("Download address could not be null.");
			onfinished?.Invoke(null);
			return false;
		}
		// A cached address is read back from the temp file on the same call, with no queueing;
		// files are only recorded after a successful download.
		if (downloadRecord.ContainsKey(uri))
		{
			onfinished.Invoke(File.ReadAllBytes(downloadRecord[uri]));
		}
		else
		{
			DownloadDataAsync(uri, (dat) =>
			{
				if (dat == null)
				{
					Debug.LogErrorFormat("Unable download from(uri:{0}) , ", uri);
					onfinished.Invoke(null);
					return;
				}
				// Each download gets a random 14-character name, so the record map is the only
				// link from address to file.
				var tmpName = UidGenerator.GetRamString(14);
				FileInfo info = new FileInfo(tmp_download.FullName + "/" + tmpName);
				if (!info.Directory.Exists) info.Directory.Create();
				File.WriteAllBytes(info.FullName, dat);
				// If the same address finishes twice, which can happen when two requests for it
				// were queued before the first one completed, the later file replaces the record.
				downloadRecord[uri] = info.FullName;
				onfinished.Invoke(dat);
			});
		}
		return true;
	}

	private void OnDestroy()
	{
		// Clears every cached file when the helper is destroyed, but downloadRecord is not cleared
		// with it.
		tmp_download?.Delete(true);
	}

	IEnumerator JsonDownloader() {
		while (true) {
			if (JsonDownloadList.Count > 0) {
				// JSON requests run one at a time, and the callback gets the body text even after
				// an HTTP or network error.
				var que = JsonDownloadList.Dequeue();
				using (var webrequest = new UnityWebRequest(que.url))
				{
					webrequest.downloadHandler = new DownloadHandlerBuffer();
					var operation = webrequest.SendWebRequest();
					yield return operation;
					que.OnFinished.Invoke(webrequest.downloadHandler.text);
				}
			}
			// Waiting to the end of the frame means each worker starts at most one new request per
			// frame.
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator BundleDownloader(int corindex)
	{
		while (true)
		{
			if (BundleDownloadList.Count > 0)
			{
				var que = BundleDownloadList.Dequeue();
				// The inner loop runs only once: on error the callback gets null and break
				// leaves the inner loop, so the request is never retried.
				while (true) {
					using (var webrequest = new UnityWebRequest(que.url))
					{
						yield return GetAO(webrequest);
						if (webrequest.isHttpError || webrequest.isNetworkError)
						{
							OnErrorDownloadBundle(que);
							break;
						}
						que.OnFinished.Invoke(webrequest.downloadHandler.data);
					}
					break;
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Request Async a Unity3D bytes data
	/// will reload if alerady download or cached using static instance pattern
	/// </summary>
	/// <param name="uri">3rd server uri</param>
	/// <param name="onfinished">Action With this uri's data</param>
	public static bool DownloadOrReload(string uri, Action<byte[]> onfinished) {
		if (!singleton) {
			Debug.LogWarning("Unable to download file cause instance not ready." + uri);
			return false;
		}
		return singleton.AsyncDownloadOrReload(uri, onfinished);
	}

	public static bool DownloadJsonAsync(string uri, Action<string> onfinished) {
		if (!singleton) {
			Debug.LogWarning("Unable to download file cause instance not ready." + uri);
			return false;
		}
		singleton.JsonDownloadList.Enqueue(new DownloadRequest_str() { url = uri, OnFinished = onfinished });
		return true;
	}

	[Obsolete("NOT WORK", false)]
	public static bool DownloadThumbnailVideoAsync(string uri, Action<VideoClip> onfinished)
	{
		if (!singleton)
		{
			Debug.LogWarning("Unable to download file cause instance not ready." + uri);
			return false;
		}
		// VideoCollection is never assigned here, so this lookup depends on it being set
		// elsewhere.
		if (VideoCollection.Contains(uri)) {
			onfinished?.Invoke(VideoCollection.Get(uri));
			return true;
		}
		singleton.BundleDownloadList.Enqueue(new DownloadRequest
		{
			url = uri,
			OnFinished = (tdat) =>
			{
				
			}
		});
		return true;
	}

	internal static DownloadThumbnailCollection ThumbCollection;
	internal static DownloadThumbnailCollectionVideo VideoCollection;


	public static bool DownloadThumbnailAsync(string uri, Action<Texture2D> onfinished) {
		if (!singleton) {
			Debug.LogWarning("Unable to download file cause instance not ready." + uri);
			return false;
		}
		// Cached thumbnails are returned at once; otherwise the texture is built and cached when
		// the bytes arrive.
		if (ThumbCollection.Contains(uri)) {
			onfinished?.Invoke(ThumbCollection.Get(uri));
			return true;
		}
		singleton.BundleDownloadList.Enqueue(new DownloadRequest
		{
			url = uri,
			OnFinished = (tdat) =>
			{
				// LoadImage resizes the 1x1 placeholder to the image size. A failed download
				// passes null bytes, so the cached entry is then just the placeholder.
				Texture2D tmp = new Texture2D(1, 1);
				tmp.LoadImage(tdat);
				ThumbCollection.Add(uri, tmp);
				onfinished?.Invoke(ThumbCollection.Get(uri));
			}
		});
		return true;
	}

	public static bool DownloadDataAsync(string uri, Action<byte[]> onfinished) {
		if (!singleton) {
			Debug.LogWarning("Unable to download file cause instance not ready." + uri);
			return false;
		}
		singleton.BundleDownloadList.Enqueue(new DownloadRequest
		{
			url = uri,
			OnFinished = onfinished
		});
		return true;
	}

	//Get a async web operation from new instance
	private static UnityWebRequestAsyncOperation GetAO(UnityWebRequest webrequest) {
		webrequest.downloadHandler = new DownloadHandlerBuffer();
		return webrequest.SendWebRequest();
	}

	//Callback on Error
	private static void OnErrorDownloadBundle(DownloadRequest que)
	{
		Debug.LogErrorFormat("网络错误，无法从{0}下载",que.url);
		que.OnFinished.Invoke(null);
	}

	internal static byte[] DownloadData(string arg)
	{
		var path = "Download/" + arg;
		// The file is only fetched when it is missing locally and LocalResourceManager reports it
		// available; the result is still null if it is not on disk afterwards.
		if (!File.Exists(path) && LocalResourceManager.FileAvailable(arg, out _))
		{
			RemoteResourceManager.DownloadToLocal(arg);
		}
		if (File.Exists(path)) return File.ReadAllBytes(path);
		return null;
	}

	internal static string GetManifestUrl(string manifestName) {
		return getUrlFromRemote(AssetType.manifest, manifestName);
	}

	internal static string GetBundleUrl(string bundlename) {
		return getUrlFromRemote(AssetType.bundle, bundlename);
	}

	internal static string GetDependenceUrl(string bundlename) {
		// Dependencies are looked up with the bundle type and only switch to the dependence type
		// on a retry.
		return getUrlFromRemote(AssetType.bundle, bundlename);
	}

	/// <summary>
	/// Tmp solution for Dependence of AB
	/// </summary>
	/// <param name="type"></param>
	/// <param name="name"></param>
	/// <returns></returns>
	static string getUrlFromRemote(AssetType type, string name) {
		var baseURI = ServerAddress.Resource("http://www.resource-server.example/client/resource/fsvs-model/dependency?list={0}");
		var jsonOBj = new requestDependency[] { new requestDependency { type = type.ToString(), name = name } };
		var request = string.Format(baseURI, VisionHelper.ToJson(jsonOBj, false));
		// Up to three blocking attempts are made. For bundles, every retry after the first asks
		// with the dependence type instead. On failure the result is an empty string, not null.
		for (int i = 3; i > 0; i--)
		{
			if (tryGetUrlFromRemote(request, out string result))
				return result;
			//Retry asset as dependencies
			if (type == AssetType.bundle)
			{
				jsonOBj[0].type = AssetType.dependence.ToString();
				request = string.Format(baseURI, VisionHelper.ToJson(jsonOBj, false));
			}
		}
		Debug.LogError("一些问题导致了错误，无法获取URL");
		return string.Empty;
	}

	/// <summary>
	/// TryDownloadCache something
	/// </summary>
	/// <param name="uri"></param>
	/// <returns></returns>
	static bool tryGetUrlFromRemote(string url, out string uri)
	{
		uri = string.Empty;
		using (System.Net.WebClient client = new System.Net.WebClient())
		{
			try
			{
				var cacheFile = client.DownloadString(url);
				Thread.Sleep(10);
				//Get result as json
				var data = JsonMapper.ToObject<FileRequestResponse>(cacheFile);
				//Get list count as non-404
				if (data.list.Length == 0) {
					Debug.LogWarningFormat("Error get string: {0}", url);
					uri = string.Empty;
					return false;
				}
				//check is uri valid.
				if (data.list == null || data.list.Length == 0)
				{
					Debug.LogWarning("服务器未找到请求文件：" + url);
					return false;
				}
				// Only the first match is used when the server returns several.
				uri = data.list[0].url;
				return true;
			}
			catch (System.Net.WebException e)
			{
				Debug.LogWarningFormat("网络错误：{0}，{1}", e.Status, url);
				return false;
			}
			catch (Exception e)
			{
				Debug.LogWarningFormat("未知错误：{0}，{1}",url,  e);
				return false;
			}
		}
	}

	/* --> RequestController */

	internal static IDownloadTaskDetail DownloadAsync(string url)
	{
		return CreateDownloadToFileAsyncRequest(url);
	}

	static string getRandomSaveNameInTemp()
	{
		var tmpName = UidGenerator.GetRamString(14);
		return tmp_download.FullName + "/" + tmpName;
	}

	internal static DownloadFileDetails CreateDownloadToFileAsyncRequest(string url)
	{
		// A new random path is made on every call, but an address already seen keeps the file path
		// from its first request.
		FileInfo info = new FileInfo(getRandomSaveNameInTemp());
		return DownloadFileDetails.DownloadFile(url, info.FullName);
	}
}

/// <summary>
/// This class provide downloaded file with details
/// </summary>
internal class DownloadFileDetails : IDownloadTaskDetail
{
	//Once finish , will create a file copy in here.
	public FileInfo downloadedFile;
	public string url { get; private set; }
	private UnityWebRequestAsyncOperation uwRequest;
	private UnityWebRequest downloadRequest;

	/// <summary>
	/// Wrapped uwRequest progress.
	/// </summary>
	public float progress {
		get {
			if (uwRequest != null)
			{
				return uwRequest.progress;
			}
			return 0;
		}
	}

	public DownloadTaskState State { get; private set; } = DownloadTaskState.None;

	public bool isDone => State == DownloadTaskState.Finished;

	public bool isDownloading => State == DownloadTaskState.Downloading;

	public Action OnFinished { get; set; }

	public Action OnFailure { get; set; }

	private DownloadFileDetails() { }

	public  void StartDownload()
	{
		// A second start while downloading is ignored, so the callbacks from the first run are the
		// only ones that fire.
		if (State == DownloadTaskState.Downloading) return;
		//If finished , cache again when needed.
		if (State == DownloadTaskState.Finished)
		{
			downloadedFile.Refresh();
			if (downloadedFile.Exists)
			{
				OnFinished?.Invoke();
				return;
			}
		}
		RedownLoad();
	}

	public void RedownLoad()
	{
		State = DownloadTaskState.GetReady;
		downloadRequest = new UnityWebRequest(url);
		// Data is written to a ".tmp" sibling first so a partial download never replaces a
		// finished file; any earlier partial file is removed before starting.
		var tmpSave = downloadedFile.FullName + ".tmp";
		if(File.Exists(tmpSave))File.Delete(tmpSave);
		downloadRequest.downloadHandler = new DownloadHandlerFile(tmpSave);

		State = DownloadTaskState.Downloading;
		uwRequest =  downloadRequest.SendWebRequest();
		uwRequest.completed += UwRequest_completed;
	}

	private void UwRequest_completed(AsyncOperation obj)
	{
		if (uwRequest.webRequest.isHttpError || uwRequest.webRequest.isNetworkError)
		{
			Debug.LogError("请求出错:" + uwRequest.webRequest.error);
			State = DownloadTaskState.Failure;
			OnFailure?.Invoke();
		}
		else
		{
			var saveDir = downloadedFile.FullName + ".tmp";
			if (!File.Exists(saveDir))
			{
				Debug.LogError("下载的文件丢失了，请检查\n" + saveDir);
				State = DownloadTaskState.Failure;
				OnFailure?.Invoke();
				return;
			}
			// The copy runs on a worker thread, and OnFinished is scheduled back through
			// CoroutineHelper. A copy error is only logged: the state stays Downloading and no
			// callback fires.
			Task.Run(() =>
			{
				try
				{
					downloadedFile.Refresh();
					Storage.Copy(saveDir, downloadedFile.FullName, true);
					// State is set before OnFinished is scheduled, so the callback already sees
					// isDone as true.
					State = DownloadTaskState.Finished;
					Thread.Sleep(10);
					CoroutineHelper.DoInLater(OnFinished, 0);
				}catch (Exception e)
				{
					Debug.LogError(e);
				}
			});
		}
	}

	static Dictionary<string, DownloadFileDetails> downloaded = new Dictionary<string, DownloadFileDetails>();
	
	public static DownloadFileDetails DownloadFile(string url, string saveName)
	{
		//Get or add
		if (!downloaded.ContainsKey(url))
		{
			DownloadFileDetails downloadFileDetails = new DownloadFileDetails()
			{
				downloadedFile = new FileInfo(saveName),
				url = url
			};
			downloaded.Add(url, downloadFileDetails);
		}
		return downloaded[url];
	}
}

/// <summary>
/// Http Repsonse Json Struct
/// </summary>
struct FileRequestResponse {
	public int status { get; set; }
	public FileRequestItem[] list { get; set; }
}
struct FileRequestItem {
	public string url { get; set; }
	public string name { get; set; }
	public string type { get; set; }
}

struct requestDependency {
	public string type { get; set; }
	public string name { get; set; }
}

/// <summary>
/// Standarded structure for download request
/// </summary>
public class DownloadRequest_str {
	public string url;
	public Action<string> OnFinished;
}
/// <summary>
/// Standarded structure for download request
/// </summary>
public class DownloadRequest
{
	public string url;
	public Action<byte[]> OnFinished;
}

/// <summary>
/// Using in Thumbnail Collection download , wrap as dictionary.
/// Easy for removing and reload
/// </summary>
public class DownloadThumbnailCollection
{
	/// <summary>
	/// Mapping [key] uri-->[value] thubnail.
	/// </summary>
	Dictionary<string, Texture2D> map = new Dictionary<string, Texture2D>();

	/// <summary>
	/// Indicating count
	/// </summary>
	public int Count => map.Count;

	/// <summary>
	/// The finalizer runs on the GC thread and calls Global.CLC from there.
	/// </summary>
	~DownloadThumbnailCollection() {
		Clear();
	}

	/// <summary>
	/// Add or Replace a item as [key] uri-->[value] thumbnail.
	/// </summary>
	/// <param name="item"></param>
	/// <param name="texture"></param>
	public void Add(string item, Texture2D texture)
	{
		// Replaces an existing entry without destroying the old texture.
		if (!map.ContainsKey(item)) {
			map.Add(item, null);
		}
		map[item] = texture;
	}

	/// <summary>
	/// Clear and destroy all thumbnail
	/// Remember run global.clc()
	/// </summary>
	public void Clear() {
		map.Clear();
		Global.CLC();
	}

	/// <summary>
	/// Finding a item by uri
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	public bool Contains(string item)
	{
		return map.ContainsKey(item);
	}

	/// <summary>
	/// Calling delete
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	public bool Remove(string item) {
		if (Contains(item))
			return map.Remove(item);
		return false;
	}

	/// <summary>
	/// Get a item by uri
	/// </summary>
	/// <param name="uri"></param>
	/// <returns></returns>
	public Texture2D Get(string uri) {
		return map[uri];
	}
}
public class DownloadThumbnailCollectionVideo
{
	/// <summary>
	/// Mapping [key] uri-->[value] thubnail.
	/// </summary>
	Dictionary<string, VideoClip> map = new Dictionary<string, VideoClip>();

	/// <summary>
	/// Indicating count
	/// </summary>
	public int Count => map.Count;

	~DownloadThumbnailCollectionVideo()
	{
		Clear();
	}

	/// <summary>
	/// Add or Replace a item as [key] uri-->[value] thumbnail.
	/// </summary>
	/// <param name="item"></param>
	/// <param name="clip"></param>
	public void Add(string item, VideoClip clip)
	{
		if (!map.ContainsKey(item))
		{
			map.Add(item, null);
		}
		map[item] = clip;
	}

	/// <summary>
	/// Clear and destroy all thumbnail
	/// Remember run global.clc()
	/// </summary>
	public void Clear()
	{
		map.Clear();
		Global.CLC();
	}

	/// <summary>
	/// Finding a item by uri
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	public bool Contains(string item)
	{
		return map.ContainsKey(item);
	}

	/// <summary>
	/// Calling delete
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	public bool Remove(string item)
	{
		if (Contains(item))
			return map.Remove(item);
		return false;
	}

	/// <summary>
	/// Get a item by uri
	/// </summary>
	/// <param name="uri"></param>
	/// <returns></returns>
	public VideoClip Get(string uri)
	{
		return map[uri];
	}
}
