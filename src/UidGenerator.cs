/*
 * Builds identifiers from Guid.NewGuid in the 32-digit "N" format, either prefixed or cut to 16
 * characters. It also builds random lowercase-alphanumeric strings from one cryptographic
 * generator shared under a lock.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 生成唯一的标识与随机字符串 (文件名, guid).
/// </summary>
public static class UidGenerator
{
    const string Chars = "abcdefghijklmnopqrstuvwxyz0123456789";
    static readonly RandomNumberGenerator s_Random = RandomNumberGenerator.Create();

    /// <summary>
    /// 32 个十六进制字符的全局唯一标识; 给出 prefix 时放在前面.
    /// </summary>
    public static string GetId(string prefix = null)
    {
        return (prefix ?? string.Empty) + Guid.NewGuid().ToString("N");
    }

    /// <summary>
    /// 16 个十六进制字符, 取自一个新的 Guid.
    /// </summary>
    public static string GetShortId()
    {
        return Guid.NewGuid().ToString("N").Substring(0, 16);
    }

    /// <summary>
    /// length 个随机的小写字母与数字.
    /// </summary>
    public static string GetRamString(int length)
    {
        // A negative length gives an empty string.
        byte[] bytes = new byte[Math.Max(0, length)];
        lock (s_Random)
        {
            s_Random.GetBytes(bytes);
        }
        StringBuilder sb = new StringBuilder(bytes.Length);
        foreach (byte b in bytes)
        {
            // Byte 40 gives index 4 ('e'). Since 256 = 7×36 + 4, indices 0–3 each match eight byte
            // values and the rest match seven.
            sb.Append(Chars[b % Chars.Length]);
        }
        return sb.ToString();
    }
}
