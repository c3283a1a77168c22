/*
 * code and msg report the outcome; data holds the word counts.
 */
namespace Evravel.TTS.Data.Response
{
    /// <summary>
    /// 用量查询的回复。
    /// </summary>
    public class ResponseTTSUsage
    {
        public string code;
        public string msg;
        public TTSUsage data;
    }
}
