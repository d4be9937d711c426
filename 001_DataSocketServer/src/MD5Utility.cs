using System.Security.Cryptography;
using System.Text;

public static class MD5Utility
{
    /// <summary>
    /// Lower-case hex MD5 of the bytes.
    /// </summary>
    public static string CalculateHash(byte[] a_data)
    {
        return System.Convert.ToHexString(MD5.HashData(a_data)).ToLowerInvariant();
    }

    /// <summary>
    /// MD5 of the UTF-8 bytes of the text.
    /// </summary>
    public static string CalculateHash(string a_text)
    {
        return CalculateHash(Encoding.UTF8.GetBytes(a_text));
    }
}
