using Evravel.TTS.Data.Task;

namespace Evravel.TTS.Data.Response
{
    /// <summary>
    /// 查询任务状态的回复; code 为 "OK" 时 data 是任务的当前状态。
    /// </summary>
    public class ResponseTTSTask
    {
        public string code;
        public string msg;
        public TTSTask data;
    }
}
