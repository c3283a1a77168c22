namespace TalbevikCor.FIO
{
    /// <summary>
    /// 一类内容的管理者, 同步与异步两种操作都有.
    /// </summary>
    public interface FIOM_Content<T> : fioManager<T>, fioManagerAsync<T> where T : fioContent
    {
    }
}
