/*
 * data groups the speakers, and each group holds its speakers.
 */
namespace Evravel.TTS.Data.Role
{
    /// <summary>
    /// 一个服务的发音人列表的回复, 按组排列。
    /// </summary>
    public class ResponseTTSSpeckerList
    {
        public string code;
        public string msg;
        public TTSSpeckerGroup[] data;
    }
}
