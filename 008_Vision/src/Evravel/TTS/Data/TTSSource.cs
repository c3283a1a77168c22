namespace Evravel.TTS.Data
{
    /// <summary>
    /// 旧的固定语音来源; 现在由服务器列出的 TTSService 代替。
    /// Aliyun 与 alitts, BakerYang 与 baitts 是同一来源的两个名字。
    /// </summary>
    public enum TTSSource
    {
        alitts,
        baitts,
        Aliyun = alitts,
        BakerYang = baitts
    }
}
