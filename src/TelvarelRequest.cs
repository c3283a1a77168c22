using System;

/// <summary>
/// 在线素材库的编码与常用素材库.
/// </summary>
public static class TelvarelRequest
{
    /// <summary>
    /// 3D 模型素材库.
    /// </summary>
    public static readonly TelvarelAsset ModelFiles = new TelvarelAsset(GetCode("fsv.model"));

    /// <summary>
    /// 天空盒素材库.
    /// </summary>
    public static readonly TelvarelAsset FSV_Skybox = new TelvarelAsset(GetCode("fsv.skybox"));

    /// <summary>
    /// 素材库编码的规范写法 (去掉空白, 小写), 作为地址的一段和分类表的键.
    /// </summary>
    public static string GetCode(string code)
    {
        if (string.IsNullOrWhiteSpace(code))
            throw new ArgumentException("素材库编码不能为空", nameof(code));
        return code.Trim().ToLowerInvariant();
    }

    /// <summary>
    /// 素材种类对应的素材库; 模板是 fsvs-template2, 其他种类按值编码 ("fsv.&lt;值&gt;").
    /// </summary>
    public static TelvarelAsset GetCode(EvravelAssetType type)
    {
        return new TelvarelAsset(GetCode(type == EvravelAssetType.Template ? "fsvs-template2" : "fsv." + ((int)type)));
    }
}
