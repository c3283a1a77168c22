/*
 * Lists assets from several asset types in one panel. Start downloads the categories for each
 * type. Each reply merges its categories into dropdown entries by name, alongside a combined entry
 * that holds every type's root category. A dirty flag restarts a coroutine that fetches everything
 * in the selected entry, drops failed replies and duplicate URLs, and stores the result. Paging
 * then slices that stored array locally and sends no further requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalbevikCor.Unity;
using UnityEngine;

[AddComponentMenu("Evravel/万彩资源面板-多级")]
public class EvravelAssetPanelMultipleTypies : EvravelAssetPanelBase
{
	[SerializeField] List<EvravelAssetType> typies = new List<EvravelAssetType>();

	List<TelvarelAsset> assets = new List<TelvarelAsset>();
	/// <summary>
	/// Maps each dropdown label to every category carrying that name, across all types.
	/// </summary>
	Dictionary<string, List<CategoryInfo>> cat2Cats = new Dictionary<string, List<CategoryInfo>>();
	List<string> namedOptions;

	TelvarelAsset asset;

	TelvarelAssetInfo[] assetList;

	bool isRunningLoadingAsset;

	System.Collections.IEnumerator fetchingCoroutine;

	protected override void Start()
	{
		base.Start();
		LoadCatogeryInfos();
	}

	private void Update()
	{
		if (isDirty)
		{
			clearDirty();
		}

		if (redrawView)
			updateCurrentView();

	}

	private void LoadCatogeryInfos()
	{
		if (typies.Count == 0)
		{
			DrawList(new TelvarelAssetInfo[] { });
			return;
		}

		var provider = new TelvarelAssetProvider(TelvarelRequest.GetCode);
		assets.Clear();
		// One asset per configured type, in the same order as typies.
		assets.AddRange(typies.ConvertAll(t => provider(t)));

		List<CategoryInfo> cats = new List<CategoryInfo>();
		cat2Cats.Clear();
		cat2Cats.Add("全部", cats);


		foreach (var ast in assets)
		{
			cats.Add(ast.GetRootCategory());
		}

		// Every query URL built in loadMultipleAssetListAsync uses this first asset.
		asset = assets[0];

		foreach (var ast in assets)
		{
			TelvarelHelper.DownloadCategory(ast, addToCateory);
		}
	}

	void addToCateory(CategoryResponse response, string errStr)
	{

		if (string.IsNullOrEmpty(errStr) == false)
		{
			error("未能拉取到素材," + errStr);

			return;
		}

		// A failed response returns silently and sets no reload hook.
		if (EvravelHelper.isOk(response) == false)
		{

			return;
		}

		category = response.data.categories;

		if (category != null && category.Length > 0)
		{
			for (int i = 0, l = category.Length; i < l; i++)
			{
				var nm = category[i].name;
				if (!cat2Cats.ContainsKey(nm))
				{
					cat2Cats.Add(nm, new List<CategoryInfo>());
				}

				cat2Cats[nm].Add(category[i]);
			}
		}

		// The options are rebuilt on every reply, so the dropdown grows as each type's categories
		// arrive. Each rebuild resets the selection and triggers a refetch.
		categories.ClearOptions();
		namedOptions = cat2Cats.Keys.ToList();
		categories.AddOptions(namedOptions);

		categories.value = 0;
		setDirty();

	}

	void clearDirty()
	{
		// A new request stops the running fetch, so an older result cannot overwrite the newer
		// one.
		if (isRunningLoadingAsset && fetchingCoroutine != null)
		{
			CoroutineHelper.Kill(fetchingCoroutine);
		}

		isRunningLoadingAsset = true;

		int index = categories.value;
		if (index >= namedOptions.Count)
			return;
		string name = namedOptions[index];

		if (!cat2Cats.ContainsKey(name))
			return;
		DrawList(new TelvarelAssetInfo[] { });
		var cats = cat2Cats[name];
		isDirty = false;

		fetchingCoroutine = CoroutineHelper.PushCoroutine(loadMultipleAssetListAsync(cats));
	}

	IEnumerator loadMultipleAssetListAsync(List<CategoryInfo> cats)
	{

		// The keyword is read before the first yield, so edits made while the fetch runs do not
		// change it.
		string user_keyword = keywordField.Keyword;


		yield return null;

		List<string> endpoints = new List<string>();

		int length = cats.Count;
		for (int i = 0; i < length; i++)
		{
			var cat = cats[i];

			// Without a keyword, each category yields one request; with a keyword, it yields two.
			// For example, 3 categories and a keyword give 6 requests.
			if (string.IsNullOrEmpty(user_keyword))
			{
				endpoints.Add(EvravelNetworkUtil.LoadAssetsManual(asset, new QueryInfo
					{
							page = 1,
							pagesize = 65535,
							category = cat,
					}));
				continue;
			}

			endpoints.Add(EvravelNetworkUtil.LoadAssetsManual(asset, new QueryInfo
			{
					page = 1,
					pagesize = 65535,
					keyword = user_keyword,
					category = cat,
			}));

			endpoints.Add(EvravelNetworkUtil.LoadAssetsManual(asset, new QueryInfo
			{
					page = 1,
					pagesize = 65535,
					contain = user_keyword,
					category = cat,
			}));
		}

		List<TelvarelQueryResponse> results = new List<TelvarelQueryResponse>();
		length = endpoints.Count;
		var callback = new Action<bool, string>((success, json) =>
		{
			if (!success)

			{
				return;
			}

			if (string.IsNullOrEmpty(json))
			{
				return;
			}

			results.Add(VisionHelper.ToObject<TelvarelQueryResponse>(json));
		});



		for (int i = 0; i < length; i++)
		{
			var ep = endpoints[i];
			// The downloads run one after another, each awaited before the next starts.
			yield return EvravelNetworkUtil.DownloadString(ep, callback);
		}

		var objectsSche = new List<TelvarelAssetInfo>();

		var lstHelper = new Action<TelvarelQueryResponse>(response =>
		{
			if (EvravelHelper.isOk(response))
			{
				var info = response.data?.list;
				if (info != null && info.Length != 0)
				{
					// Items whose URL was already collected are dropped, so the first reply to
					// list a URL wins.
					var liststr = objectsSche.ConvertAll(obj => obj.url);
					var objlst = info.ToList();
					objlst.RemoveAll(o => liststr.Contains(o.url));
					if (objlst.Count > 0)
						objectsSche.AddRange(objlst);
				}
			}
		});

		foreach (var r in results)
		{
			lstHelper(r);
		}

		assetList = objectsSche.ToArray();
		int total = assetList.Length;
		// Ceiling division over the merged list. For example, 45 assets at 21 per page give 2 + 1
		// = 3 pages.
		int realpagecnt = total / maxCapcity + (total % maxCapcity == 0 ? 0 : 1);

		TalbevikDebug.LogEditor($"loaded asset {total}");
		page.UpdateMaxCount(realpagecnt);

		page.SetPage(1);

		redrawView = true;

		isRunningLoadingAsset = false;
	}


	bool redrawView;

	private void updateCurrentView()
	{
		redrawView = false;

		int pageIndex = page.Page;
		int capacity = maxCapcity;
		// Page 2 at 21 per page reads indices 21 to 41 and stops early at the end of assetList.
		int base0 = (pageIndex - 1) * capacity;
		List<TelvarelAssetInfo> list = new List<TelvarelAssetInfo>();
		for (int i = 0; i < capacity; i++)
		{
			int index = i + base0;
			if (index >= assetList.Length)
				break;
			list.Add(assetList[index]);
		}

		DrawList(list.ToArray());


	}

	protected override void pageChanged(int arg0)
	{
		// Changing the page only re-slices the stored list on the next Update.
		redrawView = true;
	}


}
