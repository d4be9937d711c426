/*
 * Encrypts text with AES in CBC mode with PKCS7 padding and returns Base64, and reverses that for
 * decryption. Each public method passes its arguments by ref to a private worker. The worker
 * builds a fresh RijndaelManaged and uses the UTF-8 bytes of the key and IV strings directly. It
 * streams the data through a CryptoStream over a MemoryStream, so no state is kept between calls.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
public static class EncryptAES
{
    // 암호화하고 base64인코딩
    // 실제로 이부분을 쓰시면 됩니다.
    public static string Encrypt(string pkey, string piv, string clearText)
    {
        return EncryptRJ128(
			ref pkey
			, ref piv
			, ref clearText);
    }

    // 실제로 이부분을 쓰시면 됩니다.
    // base64 문자열을 복호화
    public static string Decrypt(string pkey, string piv, string encryptedText)
    {
        return DecryptRJ128(
			ref pkey
			, ref piv
			, ref encryptedText);
    }

    private static string EncryptRJ128(ref string pkey, ref string piv, ref string clearText)
    {
        RijndaelManaged myRijndaelManaged = new RijndaelManaged();
        myRijndaelManaged.Padding = PaddingMode.PKCS7;
        myRijndaelManaged.Mode = CipherMode.CBC;
        myRijndaelManaged.KeySize = 128;
        myRijndaelManaged.BlockSize = 128;

        // The key string must encode to a length Rijndael accepts, and the IV string to exactly 16
        // bytes to match the 128-bit block, or CreateEncryptor throws.
        byte[] key = System.Text.Encoding.UTF8.GetBytes(pkey);
        byte[] IV = System.Text.Encoding.UTF8.GetBytes(piv);

        ICryptoTransform encryptor = myRijndaelManaged.CreateEncryptor(key, IV);

        MemoryStream msEncrypt = new MemoryStream();
        CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

        byte[] toEncrypt = System.Text.Encoding.UTF8.GetBytes(clearText);

        csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
        // FlushFinalBlock pads and writes the last block; without it msEncrypt would miss the
        // tail. For example, 5 bytes of text pad to one 16-byte block, which becomes 24 Base64
        // characters.
        csEncrypt.FlushFinalBlock();

        byte[] encrypted = msEncrypt.ToArray();

        return (System.Convert.ToBase64String(encrypted));

    }

    private static string DecryptRJ128(ref string pkey, ref string piv, ref string encryptedText)
    {
        RijndaelManaged myRijndaelManaged = new RijndaelManaged();
        myRijndaelManaged.Padding = PaddingMode.PKCS7;
        myRijndaelManaged.Mode = CipherMode.CBC;

        myRijndaelManaged.KeySize = 128;
        myRijndaelManaged.BlockSize = 128;

        byte[] encrypted = System.Convert.FromBase64String(encryptedText);
        byte[] key = System.Text.Encoding.UTF8.GetBytes(pkey);
        byte[] IV = System.Text.Encoding.UTF8.GetBytes(piv);

        ICryptoTransform decryptor = myRijndaelManaged.CreateDecryptor(key, IV);

        // Padding only adds bytes, so the plaintext always fits in a buffer the size of the
        // ciphertext.
        byte[] fromEncrypt = new byte[encrypted.Length];
        MemoryStream msDecrypt = new MemoryStream(encrypted);
        CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

        int total = 0;
        int read;
        // Read may return fewer bytes than asked, so the loop keeps reading until the stream ends
        // or the buffer is full.
        while (total < fromEncrypt.Length
            && (read = csDecrypt.Read(fromEncrypt, total, fromEncrypt.Length - total)) > 0)
        {
            total += read;
        }
        
        // Only the first total bytes are decoded, which drops the unused tail of the buffer.
        return (System.Text.Encoding.UTF8.GetString(fromEncrypt, 0, total));

    }
}
