using System;

/// <summary>
/// 素材服务器应答的判断.
/// </summary>
public static class EvravelHelper
{
    /// <summary>
    /// 应答存在且 code 为 "OK" (不分大小写).
    /// </summary>
    public static bool isOk(TelvarelResponse response)
    {
        return response != null && string.Equals(response.code, "OK", StringComparison.OrdinalIgnoreCase);
    }
}
