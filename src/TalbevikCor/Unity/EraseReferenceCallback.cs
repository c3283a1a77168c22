namespace TalbevikCor.Unity
{
    /// <summary>
    /// 把记录里对 oldRef 的引用换成 newRef; 返回 true 继续遍历其余记录.
    /// </summary>
    public delegate bool EraseReferenceCallback(Record record, object oldRef, object newRef);
}
