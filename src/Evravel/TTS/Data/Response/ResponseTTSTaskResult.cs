using Evravel.TTS.Data.Task;

namespace Evravel.TTS.Data.Response
{
    /// <summary>
    /// 创建任务的回复; code 为 "OK" 时 data.taskId 是新任务的 id, 否则 msg 说明原因。
    /// </summary>
    public class ResponseTTSTaskResult
    {
        public string code;
        public string msg;
        public TTSTask data;
    }
}
