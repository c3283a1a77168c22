using System;
using System.Collections.Generic;

/// <summary>
/// 在线素材服务器上的一个素材库, 由素材代码区分; 生成列表查询的地址.
/// </summary>
public class TelvarelAsset
{
    /// <summary>
    /// 素材服务器的地址; 运行和测试时可以改成本机的服务器 (环境变量 VISION_RESOURCE_SERVER, 见 ServerAddress).
    /// </summary>
    public static string Server = ServerAddress.Resource("http://www.vendor.example/client/resource/");

    public string Code { get; }

    /// <summary>
    /// 这个素材库的素材名前缀 (模板库为 "tpl-").
    /// </summary>
    public string material_prefix = string.Empty;

    public TelvarelAsset(string code)
    {
        Code = code;
    }

    /// <summary>
    /// 这个素材库的分类表的地址.
    /// </summary>
    public string GetCategoryUrl()
    {
        return Server + Code + "/taxonomy";
    }

    /// <summary>
    /// 根分类 "全部": 用它查询时不限分类.
    /// </summary>
    public CategoryInfo GetRootCategory()
    {
        return new CategoryInfo { id = 0, name = "全部" };
    }

    /// <summary>
    /// 在 query 的分类里查询; 没有分类或根分类时查询全部分类.
    /// </summary>
    public string GetAssetsQuery(QueryInfo query)
    {
        var category = query.category;
        return buildQuery(category != null && category.id != 0 ? category.id : 0, query);
    }

    /// <summary>
    /// 不管 query 的分类, 在全部分类里查询.
    /// </summary>
    public string GetAssetsQueryAll(QueryInfo query)
    {
        return buildQuery(0, query);
    }

    /// <summary>
    /// 按关键字在全部分类里查询, 不分页.
    /// </summary>
    public string GetAssetsQueryAll(string keyword)
    {
        return buildQuery(0, new QueryInfo { keyword = keyword });
    }

    string buildQuery(int catid, QueryInfo query)
    {
        var parms = new List<string>();
        if (catid != 0) parms.Add("catid=" + catid);
        if (query.page > 0) parms.Add("page=" + query.page);
        if (query.pagesize > 0) parms.Add("pagesize=" + query.pagesize);
        if (!string.IsNullOrEmpty(query.keyword)) parms.Add("search=" + Uri.EscapeDataString(query.keyword));
        if (!string.IsNullOrEmpty(query.contain)) parms.Add("contain=" + Uri.EscapeDataString(query.contain));
        string url = Server + Code;
        return parms.Count == 0 ? url : url + "?" + string.Join("&", parms);
    }
}
