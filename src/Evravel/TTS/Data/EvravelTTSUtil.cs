using System;
using Evravel.TTS.Data.Response;
using Evravel.TTS.Data.Task;

namespace Evravel.TTS.Data
{
    /// <summary>
    /// 语音合成任务的创建与查询。timestamp 是毫秒级 Unix 时间, token 来自 EvravelUtil.GetToken。
    /// </summary>
    public static class EvravelTTSUtil
    {
        /// <summary>
        /// 用界面上的选择生成任务参数; 音量限制在 1 ~ 100, 语速限制在 -500 ~ 500。
        /// </summary>
        public static TTSTaskConfiguration CreateTaskConfigutation(string speckerId, string text, TTSService service, int volume, AudioFormat format, int speechRate, bool enableSubtitle = false)
        {
            volume = Math.Max(1, Math.Min(100, volume));
            speechRate = Math.Max(-500, Math.Min(500, speechRate));
            return new TTSTaskConfiguration(speckerId, text, service?.code, volume, format, speechRate, enableSubtitle);
        }

        /// <summary>
        /// 在服务器上创建合成任务; 字数不足等被拒绝时 code 不是 "OK", msg 说明原因。
        /// </summary>
        public static ResponseTTSTaskResult CreateTTSTask(TTSTaskConfiguration conf, string timestamp, string token)
        {
            return TTSServer.Post<ResponseTTSTaskResult>("tts/task", conf, token, timestamp);
        }

        /// <summary>
        /// 查询任务状态; 完成时 data.status 为 "Completed", data.audioUrl 为音频地址。
        /// </summary>
        public static ResponseTTSTask QueryTaskState(string taskId, string timestamp, string token)
        {
            return TTSServer.Get<ResponseTTSTask>("tts/task?taskId=" + Uri.EscapeDataString(taskId ?? ""), token, timestamp);
        }

        /// <summary>
        /// 查询令牌所属用户的字数用量。
        /// </summary>
        public static ResponseTTSUsage QueryTTSUage(string timestamp, string token)
        {
            return TTSServer.Get<ResponseTTSUsage>("tts/usage", token, timestamp);
        }
    }
}
