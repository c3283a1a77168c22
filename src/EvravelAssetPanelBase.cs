/*
 * Holds the list UI shared by asset panels: a category dropdown, a search field, a pager and a
 * pool of clip items cloned from the prefab. Input on any of the three controls only sets isDirty.
 * The subclasses here poll that flag in Update and fetch data, then hand results to
 * onPanelItemLoaded or DrawList. Those methods clear the pool and draw one clip per asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;



public class EvravelAssetPanelBase : MonoBehaviour
{
	public IEvravelAssetPanelCustomViewRect CustomViewRect;
	[SerializeField]
	protected VisionSearchField keywordField;
	[SerializeField]
	protected VisionPageProvider page;
	[Header("GUI")]
	[SerializeField]
	protected Dropdown categories;

	[SerializeField]
	EvravelAssetPanelClip prefab;
	[SerializeField]
	private ScrollRect viewScrollBar;

	protected CategoryInfo[] category;
	protected CategoryInfo activedCategory;
	protected Action reloadClicked;

	protected List<CategoryInfoUnityDropdownOption> loadedCategories;
	private DataStruct ds = new DataStruct();

	/// <summary>
	/// Items per page; also the divisor used to derive page counts.
	/// </summary>
	public int maxCapcity = 21;
	protected GameObject emptyListTips;

	protected virtual void Start()
	{
		// prefab, categories, keywordField and page are used without null checks, so all four must
		// be assigned in the inspector.
		if (!emptyListTips)
			CreateEmptyListTips();
		ds.prefab = prefab;
		prefab.gameObject.SetActive(false);
		categories.onValueChanged.AddListener(categoriValueChanged);
		keywordField.OnKeywordSubmit.AddListener(keywordFieldChanged);
		page.onPageChanged.AddListener(pageChanged);
	}

	protected virtual void DrawList(TelvarelAssetInfo[] lst)
	{
		ClearAlreadyDisplayed();
		// An empty list logs and returns, leaving the empty-list tips visible because
		// ClearAlreadyDisplayed has just turned them on.
		if (lst.Length == 0)
		{
			error("找到了 0 个对象");
			return;
		}

		DrawListAppend(lst);

	}

	protected void ClearAlreadyDisplayed()
	{
		ds.ClearAlreadyDisplay();
		if (emptyListTips)
			emptyListTips.gameObject.SetActive(true);
	}

	protected virtual void DrawListAppend(TelvarelAssetInfo[] lst)
	{
		for (int i = 0, l = lst.Length; i < l; i++)
		{
			var asset = lst[i];
			Draw(asset);
		}

		if (CustomViewRect != null)
		{
			CustomViewRect.RestoreViewRect();
		}
		else if (viewScrollBar)
			viewScrollBar.normalizedPosition = Vector2.one;

		if (emptyListTips)
			emptyListTips.gameObject.SetActive(ds.alreadyDisplay.Count == 0);
	}

	protected virtual void CreateEmptyListTips()
	{
		GameObject tips = Global.Data.GetNamedAssets<GameObject>("_empty_resource_tips");
		if (tips == null)
			return;
		// The tips are placed under the prefab's grandparent and stretched to fill it, so they
		// cover that container instead of joining the item layout.
		Transform parent = prefab.transform.parent.parent;
		GameObject _tips = Instantiate(tips, parent);
		_tips.name = "nothing here..";
		RectTransform rt = VisionHelper.RawComponent<RectTransform>(_tips.transform);
		rt.anchorMin = Vector2.zero;
		rt.anchorMax= Vector2.one;
		rt.offsetMin = Vector2.zero;
		rt.offsetMax = Vector2.zero;
		emptyListTips = _tips;
		
	}

	protected virtual void Draw(TelvarelAssetInfo asset)
	{
		var clip = ds.GetT();
		ds.alreadyDisplay.Add(clip);
		clip.Prepare();
		clip.SetItem(asset);
	}

	protected void SetActiveOptions(CategoryInfoUnityDropdownOption opt)
	{
		activedCategory = opt.Info;
		onCategoryChanged();
	}

	protected void onPanelItemLoaded(TelvarelQueryResponse response)
	{
		if (EvravelHelper.isOk(response) == false)
		{
			error(response?.msg);
			reloadClicked = setDirty;
			return;
		}

		int total = response.data.total;

		// This is ceiling division. For example, 43 items at 21 per page give 2 + 1 = 3 pages, and
		// 0 items give 0 pages.
		int realpagecnt = total / maxCapcity + (total % maxCapcity == 0 ? 0 : 1);
		page.UpdateMaxCount(realpagecnt);

		TelvarelAssetInfo[] lst = response.data.list;
		DrawList(lst);
	}


	protected virtual void pageChanged(int arg0)
	{
		setDirty();
	}

	protected virtual void keywordFieldChanged(string kw)
	{
		setDirty();
	}

	protected virtual void categoriValueChanged(int arg0)
	{
		SetActiveOptions(categories.options[arg0] as CategoryInfoUnityDropdownOption);
		// A newly chosen category starts again from the first page.
		page.SetPage(1);
		setDirty();
	}


	protected void setDirty()
	{
		isDirty = true;
	}

	protected void onCategoryChanged()
	{
		setDirty();
	}

	protected void error(string err)
	{
		Debug.LogError(err);
	}

	protected bool isDirty = false;
}
