/// <summary>
/// 角色导航的方式：沿路径移动或原地转向。
/// </summary>
public enum NaviType
{
    NaviPath,
    NaviRotate,
}
