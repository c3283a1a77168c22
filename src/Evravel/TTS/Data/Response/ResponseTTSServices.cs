/*
 * code and msg report the outcome; data lists the offered services.
 */
namespace Evravel.TTS.Data.Response
{
    /// <summary>
    /// 服务列表的回复。
    /// </summary>
    public class ResponseTTSServices
    {
        public string code;
        public string msg;
        public TTSService[] data;
    }
}
