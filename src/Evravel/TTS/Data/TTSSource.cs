namespace Evravel.TTS.Data
{
    /// <summary>
    /// 旧的固定语音来源; 现在由服务器列出的 TTSService 代替。
    /// 后两个成员是前两个的别名: 同一来源的另一个名字。
    /// </summary>
    public enum TTSSource
    {
        alitts,
        baitts,
        Aliyun = alitts,
        BakerYang = baitts
    }
}
