/*
 * Decrypts fixed ciphertexts with RC4 and checks the text. The second test calls Decrypt twice on
 * one instance and expects the same result, so each call starts the key stream from the key again.
 */
using TalbevikCor.Security;
using Xunit;

public class RC4Tests
{
    [Fact]
    public void DecryptsTheKnownTestVector()
    {
        // The published RC4 vector: key "Key", plaintext "Plaintext".
        byte[] cipher = { 0xBB, 0xF3, 0x16, 0xE8, 0xD9, 0x40, 0xAF, 0x0A, 0xD3 };
        Assert.Equal("Plaintext", new RC4("Key").Decrypt(cipher));
    }

    [Fact]
    public void EachCallStartsTheKeyStreamAfresh()
    {
        // Key "Wiki", plaintext "pedia".
        byte[] cipher = { 0x10, 0x21, 0xBF, 0x04, 0x20 };
        var rc4 = new RC4("Wiki");
        Assert.Equal("pedia", rc4.Decrypt(cipher));
        // A stream carried on from the first call would decrypt these bytes to different text.
        Assert.Equal("pedia", rc4.Decrypt(cipher));
    }
}
