namespace Evravel.TTS.Data.Task
{
    /// <summary>
    /// 服务器上的一个合成任务; status 为 "Completed" 时 audioUrl 可下载。
    /// </summary>
    public class TTSTask
    {
        public string taskId;
        public string status;
        public string audioUrl;
    }
}
