/// <summary>
/// 用户文档库; AssetDatabase 打开编辑器时建立它.
/// </summary>
public class UserDocumentLibrary
{
}
