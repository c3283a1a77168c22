namespace Evravel.TTS.Data
{
    /// <summary>
    /// 合成音频的文件格式; 以名称小写形式 ("wav", "mp3") 发给服务器。
    /// </summary>
    public enum AudioFormat
    {
        wav,
        mp3
    }
}
