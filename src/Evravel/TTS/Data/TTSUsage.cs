namespace Evravel.TTS.Data
{
    /// <summary>
    /// 用户的合成字数用量: 剩余 = totalWord - usesWord。
    /// </summary>
    public class TTSUsage
    {
        public int totalWord;
        public int usesWord;
    }
}
