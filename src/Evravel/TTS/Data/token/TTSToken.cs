namespace Evravel.TTS.Data.token
{
    /// <summary>
    /// 服务器为已登录用户发的合成令牌。
    /// </summary>
    public class TTSToken
    {
        public string token;
    }
}
