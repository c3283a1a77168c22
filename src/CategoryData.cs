/*
 * Serializable container that groups one taxonomy with arrays of categories and tags.
 */
using System;
using System.Security.Cryptography;

/// <summary>
/// 更新数据的数据.
/// </summary>
[Serializable]
public class CategoryData
{
	public TaxonomyInfo taxonomy;

	public CategoryInfo[] categories;

	public CategoryTagInfo[] tags;
}
