using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES with a 256-bit key derived from the key string (SHA-256); the random IV leads the base64 text.
/// </summary>
public static class OREncryption
{
    public static string EncryptText(string text, string key)
    {
        using (var aes = Aes.Create())
        {
            aes.Key = DeriveKey(key);
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
            return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
        }
    }

    public static string DecryptText(string text, string key)
    {
        byte[] data = Convert.FromBase64String(text);
        using (var aes = Aes.Create())
        {
            aes.Key = DeriveKey(key);
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
        }
    }

    private static byte[] DeriveKey(string key)
    {
        return SHA256.HashData(Encoding.UTF8.GetBytes(key));
    }
}
