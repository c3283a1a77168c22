/// <summary>
/// 控制柄吸附的轴，可按位组合。
/// </summary>
[System.Flags]
public enum SnapAxis
{
    None = 0,
    X = 1,
    Y = 2,
    Z = 4,
    All = X | Y | Z,
}
