/*
 * Both fields are plain strings, and nothing here checks them.
 */
namespace Evravel.TTS.Data.Role
{
    /// <summary>
    /// 发音人的试听资料: 试听音频地址和它读的文字。
    /// </summary>
    public class TTSSpeckerProfile
    {
        public string auditionUrl;
        public string auditionText;
    }
}
