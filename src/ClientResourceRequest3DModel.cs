using System;
using System.Collections.Generic;

/// <summary>
/// 查询 3D 模型列表: 分类, 关键字过滤, 页码与每页数量生成查询地址.
/// </summary>
public class ClientResourceRequest3DModel : ClientResourceRequest
{
    /// <summary>
    /// 模型列表的地址, 与 TelvarelAsset.Server 同一台服务器.
    /// </summary>
    public static string Url => TelvarelAsset.Server + "model3d";

    /// <summary>
    /// 分类; 0 表示全部分类.
    /// </summary>
    public int CatID;
    public string Filter;
    public int Page = 1;
    public int PageSize = 20;

    public override string Request
    {
        get
        {
            var parms = new List<string>();
            if (CatID != 0) parms.Add("catid=" + CatID);
            if (!string.IsNullOrEmpty(Filter)) parms.Add("filter=" + Uri.EscapeDataString(Filter));
            parms.Add("page=" + Math.Max(1, Page));
            parms.Add("pagesize=" + Math.Max(1, PageSize));
            return Url + "?" + string.Join("&", parms);
        }
    }
}
