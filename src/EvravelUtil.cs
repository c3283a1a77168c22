using System;
using System.Xml;
using Evravel.Account;
using Evravel.TTS;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Response;
using Evravel.TTS.Data.Role;
using Evravel.TTS.Data.token;

/// <summary>
/// 账户数据的读取, 以及语音合成服务的令牌、服务列表和发音人列表。
/// </summary>
public static class EvravelUtil
{
    /// <summary>
    /// 将登录回复的 Xml 数据生成 User。
    /// </summary>
    public static User XmlToUser(XmlNode xmlNode)
    {
        return Evravel.EvravelUtil.XmlToUser(xmlNode);
    }

    /// <summary>
    /// 为已登录的用户 uid 取合成令牌; 取到时 onToken 收到令牌。服务器不认识的用户得不到令牌。
    /// </summary>
    public static ResponseToken GetToken(string uid, Action<string> onToken = null)
    {
        var response = TTSServer.Post<ResponseToken>("tts/token", new TokenRequest { uid = uid });
        // The code is compared case-sensitively here, unlike EvravelHelper.isOk, and the response
        // is returned even when it is not OK.
        if (response != null && string.Equals(response.code, "OK") && response.data != null)
        {
            onToken?.Invoke(response.data.token);
        }
        return response;
    }

    /// <summary>
    /// 当前的 Unix 时间, 单位毫秒。
    /// </summary>
    public static long ComputeTimeTick_ms_Unix()
    {
        // The cast truncates the fraction; one second after the epoch gives 1000.
        return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
    }

    /// <summary>
    /// 服务器提供的合成服务; token 可为 null。
    /// </summary>
    public static ResponseTTSServices GetTTSServices(string token)
    {
        return TTSServer.Get<ResponseTTSServices>("tts/services", token);
    }

    /// <summary>
    /// 一个服务的发音人, 按组列出。
    /// </summary>
    public static ResponseTTSSpeckerList GetSpeckerList(TTSService service)
    {
        return GetSpeckerList(service.code);
    }

    [Obsolete("using tts service instead")]
    public static ResponseTTSSpeckerList GetSpeckerList(TTSSource source)
    {
        // Any source other than baitts maps to alitts.
        return GetSpeckerList(source == TTSSource.baitts ? "baitts" : "alitts");
    }

    private static ResponseTTSSpeckerList GetSpeckerList(string serviceCode)
    {
        // A null code becomes empty, and the code is escaped, so "a b" is sent as "a%20b".
        return TTSServer.Get<ResponseTTSSpeckerList>("tts/speckers?service=" + Uri.EscapeDataString(serviceCode ?? ""));
    }

    private class TokenRequest
    {
        public string uid;
    }
}
