/*
 * Asset picker window that lists ResourceContent items as previews and filters them by keywords.
 * SetOn fills the list from a pooled set of previews, but only for content types that have a
 * preview provider registered in knownTypes, keyed by type name. Picking an item runs the caller's
 * callback and then closes the window, which hides it and clears the displayed previews. Typing in
 * the search field reorders the previews and hides them by match count.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class VisionAssetBrowserWindow : VisionWindow
{
	//类型脚本 应该 要求 资源MetaData Type 类的ResourceContent -> VisionAsset的转换器
	private static Dictionary<string, Type> knownTypes
		= new Dictionary<string, Type>();

	public static VisionAssetBrowserWindow singleton { get; private set; }

	[SerializeField]
	private DataStruct ds = new DataStruct();

	[SerializeField]
	private VisionSearchField searchField;

	[Serializable]
	private class DataStruct : UIPanelDataStruct<VisionAssetPreview> { }

	static VisionAssetBrowserWindow()
	{
		// Only ResourceContentTexture is registered here, so SetOn with any other T opens the
		// window with an empty list.
		knownTypes.Add(typeof(ResourceContentTexture).Name,
			typeof(VisionAssetPreviewProviderTexture));
	}

	void Start()
	{
		singleton = this;

		ds.prefab.gameObject.SetActive(false);
		SetOff();

		searchField.OnKeyWordChanged.AddListener(filterValueChanged);
	}

	private void OnDestroy()
	{
		singleton = null;
	}

	private void filterValueChanged(string arg0)
	{
		ApplyFilter(arg0);
	}

	private void ApplyFilter(string filter)
	{
		//字符串切割
		const string filter_separator = @"[ ,.，。]";

		// An empty filter shows every preview, resets its match count and restores name order in
		// the hierarchy.
		if (string.IsNullOrEmpty(filter))
		{
			foreach (VisionAssetPreview visionAssetPreview in ds.alreadyDisplay)
			{
				visionAssetPreview.gameObject.SetActive(true);
				visionAssetPreview.filterMatCount = 0;
			}

			ds.alreadyDisplay.Sort(sortItemsByItsName);

			foreach (VisionAssetPreview visionAssetPreview in ds.alreadyDisplay)
			{
				visionAssetPreview.transform.SetAsLastSibling();
			}

			return;
		}

		// Example: "tree, rock" splits on the comma and the space into "tree", "" and "rock". Each
		// preview counts its matches, and the list is sorted by count in descending order and
		// moved into that sibling order. Previews with zero matches are hidden.
		string[] split = Regex.Split(filter,filter_separator);

		foreach (VisionAssetPreview visionAssetPreview in ds.alreadyDisplay)
		{
			visionAssetPreview.RunMatchFilter(split);
		}

		ds.alreadyDisplay.Sort(sortItemsByFilterCount);

		for (int i = 0; i < ds.alreadyDisplay.Count; i++)
		{
			VisionAssetPreview p = ds.alreadyDisplay[i];

			p.transform.SetAsLastSibling();

			p.gameObject.SetActive(p.filterMatCount != 0);
		}

	}

	//根据名称排序
	int sortItemsByItsName(VisionAssetPreview x, VisionAssetPreview y) {
		return x.name.CompareTo(y.name);
	}

	//根据命中率
	int sortItemsByFilterCount(VisionAssetPreview x, VisionAssetPreview y) {
		return y.filterMatCount.CompareTo(x.filterMatCount);
	}


	//T ：ResourceContent   callback :asset => {...}
	public void SetOn<T>(T[] array, Action<T> callback)
		where T : ResourceContent
	{
		ds.ClearAlreadyDisplay();

		if (gameObject.activeInHierarchy)
		{
			TalbevikDebug.LogWarning("This " + name + " already opened");
		}
		else
		{
			gameObject.SetActive(true);
		}


		//new.. callback 封装 原callback 同时 附加了close函数
		Action<T> callback_close_upon_access = ass =>
			{
				callback?.Invoke(ass);
				SetOff();
			};

		//type frame
		Type type = typeof(T);

		//应该有类型关联
		if (knownTypes.ContainsKey(type.Name))
		{
			var provider = knownTypes[type.Name];

			//populate assets
			for (int len = array.Length, i = 0; i < len; i++)
			{
				T ass = array[i];
				var item = ds.GetT();
				ds.alreadyDisplay.Add(item);
				item.Prepare();
				item.SetAsset(ass, provider);
				item.SetCallback(callback_close_upon_access);
			}
		}
	}

	public void SetOff()
	{
		gameObject.SetActive(false);
		ds.ClearAlreadyDisplay();
	}
}
