/*
 * Shows one remote asset as a pooled list item. When an item is set, it resets its thumbnail and
 * refreshes local-file and usage status through lazily added helper components, then starts a
 * thumbnail download. Hover, click and drag come from small separate components that Start adds
 * according to virtual flags, and their events route back here. A click or a confirmed preview
 * check asks the local-file checker to make the asset ready; a drag begins only when that check
 * returns true.
 */
using TalbevikCor.Network;
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Vision.MovieDirector.Editor;
using CoroutineHelper = TalbevikCor.Unity.CoroutineHelper;

public class EvravelAssetPanelClip : DataStructClip, IDragDropObject, IObjectPreviewTextureProvider
{
	protected RemoteResourceLocalFileLoadableChecker assetChecker;
	protected RemoteResourcePanelBusinessStates usageChecker;

	[SerializeField] protected RawImage thumbnail;
	[SerializeField] protected Text title;

	private int treqId = 0;
	/// <summary>
	/// Large files are looked up by URL and yield an empty string when no local copy is known.
	/// Other files use an md5-named path under Download/Models, or a name derived from the URL when
	/// md5 is empty.
	/// </summary>
	public virtual string GetLocalFileName()
	{
		if (isUsingLargeFile)
		{
			if (AssetDatabase.TryGetLocalFileByUrl(loadedAssetInfo.url, out var localFile))
				return localFile;
			return "";
		}
		var md5 = loadedAssetInfo.md5;
		if (string.IsNullOrEmpty(md5))
			return Global.Environment.GetSaveNameCurrDir(loadedAssetInfo.url);
		return Storage.DocumentRoot + "/Download/Models/" + md5;
	}

	public Texture GetDragDropPreviewTexture()
	{
		return thumbnail.texture;
	}

	public virtual void OnDrop(bool hashit, RaycastHit hitinfo)
	{
		TalbevikDebug.NotImplementedException();
	}

	/// <summary>
	/// By default hover and click are enabled, while drag-and-drop and large-file handling are off;
	/// subclasses override these flags.
	/// </summary>
	protected virtual bool isHoveredBehiour { get; } = true;
	protected virtual bool isDragDropModule { get; }
	protected virtual bool isClickableBehiour { get; } = true;

	protected virtual bool isUsingLargeFile { get; }

	protected virtual void Start()
	{
		if (isHoveredBehiour)
			InitHoveredModule();

		if (isDragDropModule)
			InitDragDropModule();

		if (isClickableBehiour)
			InitClickableModule();
	}

	private void InitClickableModule()
	{
		var clk = MonoHelper.RawComponent<EvravelAssetPanelClipClick>(gameObject);
		clk.onPointerClicked.AddListener(OnPointerClicked);
	}

	private void InitHoveredModule()
	{
		var comHv = MonoHelper.RawComponent<EvravelAssetPanelClipHovered>(gameObject);
		comHv.onHoveredStateChanged.AddListener(OnPointerHoverChanged);
	}

	private void InitDragDropModule()
	{
		var comDd = MonoHelper.RawComponent<EvravelAssetPanelClipDragDrop>(gameObject);
		comDd.onBeginDrag.AddListener(onItemBeginDrag);
		comDd.onDraging.AddListener(onItemWasDraging);
		comDd.onDrop.AddListener(onItemWasDrop);
	}

	protected virtual void OnPointerHoverChanged(bool isHover)
	{

	}

	protected virtual void OnPointerClicked()
	{
		loadCheckerIfItNotLoaded();

		assetChecker.CheckAssetStatusAndGetReadyLocalFile();

	}


	protected virtual void onItemWasDrop()
	{
		AssetDragDropManager.Drop(this);
	}

	protected virtual void onItemWasDraging()
	{
		AssetDragDropManager.Draing(this);
	}

	protected virtual void onItemBeginDrag()
	{
		// The drag starts only when the checker reports the local file ready.
		if (assetChecker.CheckAssetStatusAndGetReadyLocalFile())
			AssetDragDropManager.BeginDrag(this);
	}


	public TelvarelAssetInfo loadedAssetInfo => activeObject as TelvarelAssetInfo;

	public override void Recycle()
	{
		base.Recycle();
		if (thumbnail)
			thumbnail.texture = null;
		if (title)
			title.text = "loading..";
	}

	public override void Prepare()
	{
		base.Prepare();
		// Draw calls Prepare on clips in list order, so moving each to the end keeps sibling order
		// equal to list order.
		transform.SetAsLastSibling();
	}

	protected override void OnItemWasSet()
	{
		// This counter tags thumbnail requests. If the item is set to A (id 1) and then to B (id
		// 2), A's late thumbnail carries tskId 1 and is ignored.
		treqId++;

		if (thumbnail)
			thumbnail.texture = null;

		// The checker must exist before the status updates below run.
		loadCheckerIfItNotLoaded();
		InstantiateBusinessInfo();
		if (isUsingLargeFile)
		{
			// For large files, the resolved ETag triggers a second status update through
			// onEtagResolvedCallback.
			AssetDatabase.ResolveEtag(loadedAssetInfo.url, onEtagResolvedCallback);
		}

		assetChecker.UpdateAssetStatus();

		assetChecker.UpdatePreviewState(loadedAssetInfo, OnPreviewCheckComfirm);

		name = loadedAssetInfo.name;
		string iconUrl = loadedAssetInfo?.thumbnail;
		if (thumbnail && string.IsNullOrEmpty(iconUrl) == false)
		{
			int tskId = treqId;
			DownloadHelper.CheckSingleton();
			DownloadHelper.DownloadThumbnailAsync(iconUrl, t =>
					{
						if (tskId == treqId)
							thumbnail.texture = t;
					}
					);
		}

		if (title)
			title.text = loadedAssetInfo.name;

	}

	protected virtual void OnPreviewCheckComfirm()
	{
		OnPointerClicked();
		TalbevikDebug.LogEditor("NOT CUSTOM CLICK CHECK", TalbevikDebugLogType.Warming_1);
	}

	private void InstantiateBusinessInfo()
	{
		// The usage component is added and initialised once per clip, then updated for every new
		// item.
		if (!usageChecker)
		{
			usageChecker = VisionHelper.RawComponent<RemoteResourcePanelBusinessStates>(this);
			usageChecker.Init();
		}

		usageChecker.UpdateDetails(loadedAssetInfo);
	}

	void onEtagResolvedCallback()
	{
		if (assetChecker)
			assetChecker.UpdateAssetStatus();
		else
			Debug.LogError(name + " 喵喵喵");
	}

	protected void loadCheckerIfItNotLoaded()
	{
		if (!assetChecker)
		{
			assetChecker = VisionHelper.RawComponent<RemoteResourceLocalFileLoadableChecker>(this);

			// The listener is attached before Init, so any status change that Init raises is
			// already heard.
			assetChecker.onStateStatusChanged.AddListener(referenceFileAssetStatusChanged);
			assetChecker.Init();
		}
	}

	protected virtual void referenceFileAssetStatusChanged(RemoteAssetStatus arg0)
	{

	}


}
