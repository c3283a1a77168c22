namespace TalbevikCor.Unity
{
    /// <summary>
    /// 记录被丢弃 (清空历史, 或重做记录被新的操作覆盖) 时调用, 用来释放它持有的对象.
    /// </summary>
    public delegate void PurgeCallback(Record record);
}
