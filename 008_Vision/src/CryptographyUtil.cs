using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// 文件内容的散列, 相同内容得到相同的键.
/// </summary>
public static class CryptographyUtil
{
    /// <summary>
    /// 文件内容的 MD5, 32 位大写十六进制.
    /// </summary>
    public static string GetMD5(string fileName)
    {
        using (var md5 = MD5.Create())
        using (var fs = File.OpenRead(fileName))
        {
            return ToHex(md5.ComputeHash(fs));
        }
    }

    /// <summary>
    /// 文件内容的 SHA1, 40 位大写十六进制.
    /// </summary>
    public static string GetSHA1(FileInfo file)
    {
        using (var sha = SHA1.Create())
        using (var fs = file.OpenRead())
        {
            return ToHex(sha.ComputeHash(fs));
        }
    }

    private static string ToHex(byte[] hash)
    {
        return BitConverter.ToString(hash).Replace("-", "");
    }
}
