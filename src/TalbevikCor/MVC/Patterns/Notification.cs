namespace TalbevikCor.MVC.Patterns
{
    /// <summary>
    /// 一条通知: 名字与附带的数据.
    /// </summary>
    public class Notification
    {
        public Notification(string name, object data = null)
        {
            this.name = name;
            this.data = data;
        }

        /// <summary>
        /// Neither name nor data can be reassigned after construction, so every receiver gets the
        /// same references.
        /// </summary>
        public string name { get; private set; }

        public object data { get; private set; }
    }
}
