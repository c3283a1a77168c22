/// <summary>
/// 场景文件的来源格式。
/// </summary>
public enum SceneSourceType
{
    Unknow,
    VMap,
    Vscene,
}
