/*
 * Offers public SHA-1 hex digests of byte arrays, file paths or FileInfo objects, all computed by
 * InternalTools.Get_SHA1.
 */
using System;
using System.Security.Cryptography;
using System.IO;

public static class RRPD_Tools
{
    public static string GetSHA_1(byte[] data)
    {
        return InternalTools.Get_SHA1(data);
    }
    public static string GetSHA_1(string info)
    {
        return GetSHA_1(new FileInfo(info));
    }

    public static string GetSHA_1(FileInfo info)
    {
        // A file that does not exist yields an empty string instead of a digest.
        if (info.Exists)
            return InternalTools.Get_SHA1(File.ReadAllBytes(info.FullName));
        else
            return String.Empty;
    }

}
