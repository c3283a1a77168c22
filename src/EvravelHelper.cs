using System;

/// <summary>
/// 素材服务器应答的判断.
/// </summary>
public static class EvravelHelper
{
    /// <summary>
    /// 应答存在且 code 为 "OK" (不分大小写), 或者没有 code 也没有错误信息 (面板合并两次查询的应答).
    /// </summary>
    public static bool isOk(TelvarelResponse response)
    {
        return response != null && (string.Equals(response.code, "OK", StringComparison.OrdinalIgnoreCase)
            || response.code == null && string.IsNullOrEmpty(response.msg));
    }
}
