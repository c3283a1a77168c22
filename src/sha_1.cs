/*
 * Returns the SHA-1 of data as 40 uppercase hex digits, using one shared, lazily created hasher.
 */
using System;
using System.Security.Cryptography;

internal class sha_1
{
    private static SHA1 sha;

    public static string Get_SHA1(byte[] data)
    {
        if (sha == null)
            sha = new SHA1CryptoServiceProvider();
        var hash = sha.ComputeHash(data);
        return BitConverter.ToString(hash).Replace("-", "");
    }
}
