namespace TalbevikCor.Unity
{
    /// <summary>
    /// 一块显示区域的界面缩放 (1 为 100%).
    /// </summary>
    public struct DisplayRectangle
    {
        public float UIScale;
    }
}
