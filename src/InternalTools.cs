/*
 * Computes SHA-1 hex digests, maps file names to a FileType, and builds random strings from a
 * character set. The hashing object is created on the first Get_SHA1 call and reused by every
 * later call. The file-type lookup returns NONE for every name.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Vision.RRRP;

internal static class InternalTools
{
    /// <summary>
    /// Created on first use by Get_SHA1 and kept for all later calls.
    /// </summary>
    private static SHA1 sha;
    private const string RandomStr = "qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM0123456789";
    public static string Get_SHA1(byte[] data)
    {
        if (sha == null)
            sha = new SHA1CryptoServiceProvider();
        byte[] _sha_byteData = sha.ComputeHash(data);
        // Gives uppercase hex pairs joined by hyphens: bytes 0x0A,0xFF become "0A-FF". A 20-byte
        // SHA-1 digest becomes 59 characters.
        return BitConverter.ToString(_sha_byteData);
    }

    public static FileType GetFileTypeByFileName(string fileName)
    {
        return FileType.NONE;
    }

    public static string RandonString(int length, string comclude = RandomStr)
    {
        int _lub = comclude.Length;
        // The seed is drawn from a cryptographic generator, so each call starts
        // from its own sequence.
        byte[] _seed = new byte[4];
        using (RNGCryptoServiceProvider _rng = new RNGCryptoServiceProvider())
            _rng.GetBytes(_seed);
        Random rnd = new Random(BitConverter.ToInt32(_seed, 0));


        StringBuilder builder = new StringBuilder();
        for (int i = 0; i< length;  ++i)
        {
            // Next() is never negative, so the remainder falls in 0.._lub-1. With the default
            // 62-character set, 130 % 62 = 6 picks 'u'.
            builder.Append(comclude[rnd.Next() % _lub]);
        }
        return builder.ToString();
    }
}
