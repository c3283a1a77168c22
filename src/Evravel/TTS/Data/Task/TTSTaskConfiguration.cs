namespace Evravel.TTS.Data.Task
{
    /// <summary>
    /// 一次合成任务的参数; 原样作为创建任务的请求体发给服务器, 也随历史记录和字幕音频存盘。
    /// </summary>
    public class TTSTaskConfiguration
    {
        /// <summary>
        /// 发音人 id (TTSSpecker.id)。
        /// </summary>
        public string voice;
        public string text;
        /// <summary>
        /// 服务代码 (TTSService.code)。
        /// </summary>
        public string service;
        /// <summary>
        /// 音量 1 ~ 100。
        /// </summary>
        public int volume;
        public AudioFormat format;
        /// <summary>
        /// 语速 -500 ~ 500, 0 为正常语速。
        /// </summary>
        public int speechRate;
        /// <summary>
        /// 是否同时生成字幕时间轴。
        /// </summary>
        public bool enableSubtitle;

        public TTSTaskConfiguration(string voice, string text, string service, int volume, AudioFormat format, int speechRate, bool enableSubtitle)
        {
            this.voice = voice;
            this.text = text;
            this.service = service;
            this.volume = volume;
            this.format = format;
            this.speechRate = speechRate;
            this.enableSubtitle = enableSubtitle;
        }
    }
}
