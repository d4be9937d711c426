using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Rijndael in CBC mode with zero padding; the key is zero-filled to the next AES size (16, 24 or
/// 32 bytes) and the IV to one block. Returns Base64.
/// </summary>
public static class AES
{
    public static string EncryptRJ(string a_key, string a_iv, string a_text, int a_blockSize)
    {
        using (Aes aes = Aes.Create())
        {
            byte[] key = Encoding.UTF8.GetBytes(a_key);
            int size = key.Length <= 16 ? 16 : key.Length <= 24 ? 24 : 32;
            Array.Resize(ref key, size);
            byte[] iv = Encoding.UTF8.GetBytes(a_iv);
            Array.Resize(ref iv, a_blockSize / 8);
            aes.Key = key;
            aes.IV = iv;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.Zeros;
            byte[] src = Encoding.UTF8.GetBytes(a_text);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(src, 0, src.Length));
        }
    }
}
