/// <summary>
/// 用户缓存里的原始数据库; AssetDatabase 打开编辑器时建立它.
/// </summary>
public class UserCacheRawLibrary
{
}
