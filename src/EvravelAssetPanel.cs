/*
 * Runs a browsing panel for one asset type. On Start it resolves the asset source and downloads
 * its categories. It then fills the dropdown with a root entry followed by the server categories
 * and marks the panel dirty. Each Update turns the dirty flag into a query for the active
 * category, page and keyword. With no keyword, one paged request goes straight to
 * onPanelItemLoaded; with a keyword, two requests run (one by keyword, one by containment) and a
 * coroutine merges them once both replies have arrived.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalbevikCor.Unity;
using UnityEngine.UI;
using Vision.Assets;

[UnityEngine.AddComponentMenu("Evravel/万彩资源面板")]
public class EvravelAssetPanel : EvravelAssetPanelBase
{
	internal TelvarelAssetProvider provider;

	TelvarelAsset asset;

	public EvravelAssetType type;

	/// <summary>
	/// The provider can be assigned before Start; only a null provider falls back to
	/// TelvarelRequest.GetCode.
	/// </summary>
	protected override void Start()
	{
		// A provider assigned before Start is kept; asset is resolved only here, so changing the
		// provider after Start has no effect.
		if (provider == null)
			provider = new TelvarelAssetProvider(TelvarelRequest.GetCode);
		asset = provider(type);
		base.Start();

		asyncInit();
	}

	protected virtual void Update()
	{
		if (isDirty)
		{
			clearDirty();
		}
	}

	protected void asyncInit()
	{
		TelvarelHelper.DownloadCategory(asset, onCategoryWasDownloaded);
	}

	protected void clearDirty()
	{
		// Until the category download has activated a category, this returns with isDirty still
		// set, so the check repeats every frame.
		if (activedCategory == null) return;
		isDirty = false;
		int pageIndex = page.Page;
		QueryInfo query = new QueryInfo
		{
			page = pageIndex,
			pagesize = maxCapcity,
			category = activedCategory,
			keyword = keywordField.Keyword
		};

		if (string.IsNullOrEmpty(query.keyword))
		{
			EvravelNetworkUtil.LoadAssets<TelvarelQueryResponse>(asset, query, onPanelItemLoaded);
			return;
		}

		// Both slots are cleared so the coroutine below waits until both new callbacks have stored
		// a reply.
		responseA = responseB = null;

		EvravelNetworkUtil.LoadAssets<TelvarelQueryResponse>(asset, query, (res) => { responseA = res; });
		// Changing the query here does not affect the first request, because LoadAssets turns the
		// query into a URL before it returns. Each request asks for maxCapcity items, so a merged
		// page can hold up to twice that many.
		query.contain = query.keyword;
		query.keyword = string.Empty;

		EvravelNetworkUtil.LoadAssets<TelvarelQueryResponse>(asset, query, (res) => { responseB = res; });
		CoroutineHelper.PushCoroutine(waitResponsesFinishedCallback());
	}


	private void onAllItemWasListInCurrentDir(TelvarelQueryResponse response)
	{
		if (EvravelHelper.isOk(response) == false)
		{
			error(response.msg);
			reloadClicked = setDirty;
		}

		
	}


	private QueryInfo createQueryInfFullist()
	{
	
		QueryInfo listQuery = new QueryInfo
		{
			category = activedCategory,
			keyword = keywordField.Keyword,
			page = 1,
			pagesize = 65535,
		};

		return listQuery;
	}

	TelvarelQueryResponse responseA, responseB;


	protected System.Collections.IEnumerator waitResponsesFinishedCallback()
	{
		while(responseA==null)
		{ yield return new UnityEngine.WaitForEndOfFrame(); }
		while(responseB==null)
		{ yield return new UnityEngine.WaitForEndOfFrame(); }

		// The contain list goes first, then the keyword list, and the totals are added. For
		// example, totals of 10 and 4 give 14, which onPanelItemLoaded turns into one page at 21
		// per page.
		TelvarelQueryResponse res = new TelvarelQueryResponse();
		List<TelvarelAssetInfo> lst = new List<TelvarelAssetInfo>();
		var range = responseB?.data?.list;
		int total = 0;
		if (range != null) { lst.AddRange(range); total += responseB.data.total; }

		range = responseA?.data?.list;
		if (range != null) { lst.AddRange(range); total += responseA.data.total; }
		

		res.data = new TelvarelQueryResult();
		res.data.list = lst.ToArray();
		res.data.total = total;
		TalbevikDebug.LogWarning("去除重复内容?");
		if (lst.Count == 0) res.msg = "";
		onPanelItemLoaded(res);


	}


	void onCategoryWasDownloaded(CategoryResponse response, string errStr)
	{

		if (string.IsNullOrEmpty(errStr) == false)
		{
			// A transport error only logs; unlike a failed response, it leaves reloadClicked
			// unchanged.
			error("未能拉取到素材," + errStr);

			return;
		}

		if (EvravelHelper.isOk(response) == false)
		{
			error(response.msg + "\n" + type);
			reloadClicked = setDirty;
			return;
		}

		category = response.data.categories;

		// The asset's root category is always option 0, so selecting index 0 below activates the
		// root rather than a server category.
		loadedCategories = new List<CategoryInfoUnityDropdownOption>();
		loadedCategories.Add(asset.GetRootCategory());
		if (category != null && category.Length > 0)
		{
			for (int i = 0, l = category.Length; i < l; i++)
			{
				loadedCategories.Add(category[i]);
			}
		}

		categories.ClearOptions();

		categories.options = new List<Dropdown.OptionData>(loadedCategories);

		categories.value = 0;
		SetActiveOptions(loadedCategories[0]);

		setDirty();
	}
}
