namespace Evravel.TTS.Data.Role
{
    /// <summary>
    /// 发音人; id 是创建任务时的 voice。
    /// </summary>
    public class TTSSpecker
    {
        public string id;
        public string name;
        /// <summary>
        /// 头像图片地址。
        /// </summary>
        public string portrait;
        public TTSSpeckerProfile profile;
    }
}
