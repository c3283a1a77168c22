namespace Evravel.TTS.Data.Role
{
    /// <summary>
    /// 一组发音人 (如 "男声", "童声")。
    /// </summary>
    public class TTSSpeckerGroup
    {
        public string name;
        public TTSSpecker[] speckers;
    }
}
