namespace Evravel.TTS.Data.token
{
    /// <summary>
    /// 取令牌的回复; 之后的合成请求都带上 data.token。
    /// </summary>
    public class ResponseToken
    {
        public string code;
        public string msg;
        public TTSToken data;
    }
}
