/*
 * Stores strings in files as Rijndael ciphertext (with the default 128-bit block) encoded in
 * Base64, and converts objects to and from XML strings. CreateXML encrypts the text and writes it
 * to a file. LoadXML reads the whole file and decrypts it, so the file must come from CreateXML
 * with the same key. Encrypt and Decrypt build a new cipher from m_keyCode on each call, and the
 * XML helpers rely on the UTF-8 converters at the end.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// 保護文件。
/// </summary>
public class ProtectedFile {
	/// <summary>
	/// Encrypt and Decrypt both take the key from the UTF-8 bytes of this string, so its byte
	/// length must be a Rijndael key size of 16, 24 or 32, or setting Key throws. Changing it makes
	/// files written earlier unreadable.
	/// </summary>
	private static string m_keyCode = "REPLACE_WITH_32_CHARACTER_KEY_00";
	
	/// <summary>
	/// 字符串的加密
	/// </summary>
	public string Encrypt(string a_toE) {
		Byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(m_keyCode);
		RijndaelManaged rDel = new System.Security.Cryptography.RijndaelManaged();
		rDel.Key = keyArray;
		// ECB mode uses no IV. PKCS7 padding rounds up to a whole 16-byte block, so 5 bytes become
		// 16 and 16 bytes become 32, which Base64 turns into 24 and 44 characters.
		rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
		rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
		System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateEncryptor();
		byte[] toEncrypt = System.Text.Encoding.UTF8.GetBytes(a_toE);
		byte[] resultArray = cTransform.TransformFinalBlock(toEncrypt,0, toEncrypt.Length);
		return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
	}
	
	/// <summary>
	/// 字符串的解密
	/// </summary>
	public string Decrypt(string a_toD) {
        byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(m_keyCode);
        RijndaelManaged rDel = new System.Security.Cryptography.RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
        rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateDecryptor();
        // Throws FormatException if the text is not Base64, and CryptographicException if the
        // padding check fails, for example when a different key was used.
        byte[] toEncryptArray = Convert.FromBase64String(a_toD);
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return System.Text.Encoding.UTF8.GetString(resultArray);
	}
	
	
    public string SerializeObject(object pObject, System.Type ty) {
        string _xmlizedString = null;
        MemoryStream _memoryStream = new MemoryStream();
        XmlSerializer _xs = new XmlSerializer(ty);
        XmlTextWriter _xmlTextWriter = new XmlTextWriter(_memoryStream, System.Text.Encoding.UTF8);
        _xs.Serialize(_xmlTextWriter, pObject);
        // BaseStream is the same MemoryStream, which Serialize has already flushed, so ToArray
        // holds the whole document.
        _memoryStream = (MemoryStream)_xmlTextWriter.BaseStream;
        _xmlizedString = UTF8ByteArrayToString(_memoryStream.ToArray());
        return _xmlizedString;
    }
    public object DeserializeObject(string pXmlizedString, System.Type ty) {
        XmlSerializer _xs = new XmlSerializer(ty);
        MemoryStream _memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
        XmlTextWriter _xmlTextWriter = new XmlTextWriter(_memoryStream, System.Text.Encoding.UTF8);
        XmlTextReader _xmlTextReader = new XmlTextReader(_memoryStream);
        _xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
        // With no resolver, external references in the XML are not fetched.
        _xmlTextReader.XmlResolver = null;
        return _xs.Deserialize(_xmlTextReader);
    }
    /// <summary>
    /// 存檔。
    /// </summary>
    public void CreateXML(string fileName, string thisData) {
		string dda = Encrypt (thisData);

        // File.CreateText overwrites any existing file.
        StreamWriter _fileStream = File.CreateText(fileName);
		_fileStream.Write(dda);
     	_fileStream.Close();
    }
	
    /// <summary>
    /// 讀取。
    /// </summary>
    public string LoadXML(string fileName) {
        StreamReader _inData = File.OpenText(fileName);
        string _data = _inData.ReadToEnd();
		_inData.Close ();
		
		string toloadData = Decrypt(_data);
        return toloadData;
    }
	
	/// <summary>
    /// 確認文件是否存在。
    /// </summary>
	public bool hasFile(string fileName){
		return System.IO.File.Exists (fileName);
	}
	
    public string UTF8ByteArrayToString(byte[] characters) {
        UTF8Encoding _encoding = new UTF8Encoding();
        string _string = _encoding.GetString(characters);
        return _string;
    }
    public byte[] StringToUTF8ByteArray(string pXmlString) {
        UTF8Encoding _encoding = new UTF8Encoding();
        byte[] _btyeArr = _encoding.GetBytes(pXmlString);
        return _btyeArr;
    }
}
