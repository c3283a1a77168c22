/// <summary>
/// 素材库的素材种类; 由 TelvarelRequest.GetCode 换成对应的素材库. 文件里没有写出具体的种类名,
/// 面板在 Inspector 里按值选择; 只有模板库有名字.
/// </summary>
public enum EvravelAssetType
{
    /// <summary>
    /// 模板库 fsvs-template2 (模板页 RemoteTemplateBrowser); 负值, 不占任何 "fsv.&lt;值&gt;".
    /// </summary>
    Template = -1,
}
