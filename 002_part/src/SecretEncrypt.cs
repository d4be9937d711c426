/*
 * Keeps one static key and IV choice, set by Init, and routes Encrypt and Decrypt through
 * EncryptAES with them. Init must run first. It builds the key and IV index, then decrypts its
 * third argument with them to fill GooglePlayKey.
 */
using System;
using System.Text;

public static class SecretEncrypt
{
    static string m_key;
    static int IVSelect;

    static string m_googleplayKey;
    public static string GooglePlayKey { get { return m_googleplayKey; } }


    /// <summary>
    /// Each entry is 16 ASCII characters, giving the 16-byte IV EncryptAES needs.
    /// </summary>
    static string[] IVTable = new string[] {
       "jw9ej34mblao342j", "123456789abcdef0",
       "490-mnvbzk;rtiwr", "/1a]rtolq34jthub",
       "uihu4nzdbba4i10m", "4532894534h5m114",
       "mmbcnxpokarioqnj", "```zz8930=000094",
       "mk45u0hznaq;]43o", "N(NJFBEQuin23J(#",
        "mnj234nN2I45UHNU", "KM24509NMkmdgw09",
        "dfjn294isndbqIFW"};

    public static void Init(string a_k1, string a_k2, string a_k3, DateTime a_time)
    {
        Init2(a_k1, a_k2, a_time);
        InitGooglePlayKey(a_k3);
    }


    static void Init2(string a_k1, string a_k2, DateTime a_time)
    {
        // Replaces characters 2 and 8 of a_k2 with the first two of a_k1, so a_k2 needs 9 or more
        // characters and a_k1 at least 2. For example, "abcdefghij" and "XY" give "abXdefghYj".
        StringBuilder builder = new StringBuilder(a_k2);
        builder.Remove(2, 1);
        builder.Insert(2, a_k1.Substring(0, 1));

        builder.Remove(8, 1);
        builder.Insert(8, a_k1.Substring(1, 1));

        m_key = builder.ToString();

        // Millisecond 0–999 modulo 13 entries. For example, 250 selects index 3. Text only
        // decrypts under the same index.
        IVSelect = a_time.Millisecond % IVTable.Length;
    }

    static void InitGooglePlayKey(string a_k3)
    {
        m_googleplayKey = Decrypt(a_k3);
    }


    public static string Encrypt(string clearText)
    {
        return Encrypt2(clearText);
    }

    static string Encrypt2(string clearText)
    {
        return EncryptAES.Encrypt(m_key, IVTable[IVSelect], clearText);
    }

    public static string Decrypt(string encryptText)
    {
        return Decrypt2(encryptText);
    }

    static string Decrypt2(string encryptText)
    {
        return EncryptAES.Decrypt(m_key, IVTable[IVSelect], encryptText);
    }



}
