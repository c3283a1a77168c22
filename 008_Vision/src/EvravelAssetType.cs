/// <summary>
/// 素材库的素材种类; 由 TelvarelRequest.GetCode 换成对应的素材库. 文件里没有写出具体的种类名,
/// 面板在 Inspector 里按值选择.
/// </summary>
public enum EvravelAssetType
{
}
