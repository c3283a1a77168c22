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
            return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "");
        }
    }

    /// <summary>
    /// 文件内容的 SHA1, 40 位大写十六进制.
    /// </summary>
    public static string GetSHA1(FileInfo file)
    {
        return sha_1.Get_SHA1(File.ReadAllBytes(file.FullName));
    }
}
