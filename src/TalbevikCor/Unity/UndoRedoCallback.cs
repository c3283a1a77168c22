namespace TalbevikCor.Unity
{
    /// <summary>
    /// 撤销或重做一条记录; 返回值表示状态是否改变.
    /// </summary>
    public delegate bool UndoRedoCallback(Record record);
}
