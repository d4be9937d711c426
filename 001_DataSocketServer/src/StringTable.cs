/*
 * Loads one language and category of text into a key-to-string hashtable. The constructor reads
 * the text from Resources for categories listed in FileOnResource, otherwise from a .txt file
 * under persistentDataPath. If no text is found it logs an error and keeps an empty table, so
 * every lookup returns an empty string. BuildTable keeps only the entries enclosed in fullwidth
 * square brackets and splits each on '=' into key and value.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;

public class StringTable
{
    Hashtable m_stringTable;

    private string m_category = string.Empty;

    public StringTable(string a_language, TextCategory a_category)
    {
        m_category = System.Enum.GetName(typeof(TextCategory), a_category);
        // The local named sheetAssetName holds the whole text content, not a name; null means
        // nothing was found.
        string sheetAssetName = FileOnResource.Contains(a_category) ? LoadAssetResource(a_language, m_category) : LoadAsset(a_language, m_category);
        if (sheetAssetName == null)
        {
            Debug.LogError(string.Format("String Table {0} - {1} not exist", a_language, a_category.ToString()));
            m_stringTable = new Hashtable();
            return;
        }

        BuildTable(sheetAssetName);
    }

    protected static StringTable m_instance = null;

    /// <summary>
    /// Categories read from Resources instead of persistentDataPath; StringTableManager also uses
    /// this list to split its two loading passes.
    /// </summary>
    public static List<TextCategory> FileOnResource = new List<TextCategory> { TextCategory.Resource_SystemMsg };

    string LoadAsset(string a_language, string a_category)
    {
        string path = Application.persistentDataPath + "/" + string.Format("StringTable/{0}/{1}", a_language, a_category) + ".txt";

        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    string LoadAssetResource(string a_language, string a_category)
    {
        TextAsset loadedObj = Resources.Load(string.Format("StringTable/{0}/{1}", a_language, a_category)) as TextAsset;

        return loadedObj != null ? loadedObj.text : null;
    }

    void BuildTable(string a_asset)
    {
        m_stringTable = new Hashtable();

        List<string> each = new List<string>();

        TakeSplitLine(ref each, a_asset);

        foreach (var p in each)
        {
            // Only the text between the first and second '=' is kept, so "A=b=c" stores "b" for
            // key "A"; an entry with no '=' has no splits[1] and throws.
            string[] splits = p.Split('=');
            string key = splits[0];
            string value = splits[1];
            // With duplicate keys, the first value stays and each later one is logged.
            if(m_stringTable.Contains(key))
            {
                Debug.LogError("String Table has same key !!" + key + " " + value);
            }
            else
            {
                m_stringTable.Add(key, value);
            }
        }
    }

    /// <summary>
    /// A new opening bracket restarts the entry, so "［a［b］" yields only "b"; a closing bracket
    /// without an opening one is ignored, and any text outside brackets, including line breaks, is
    /// skipped.
    /// </summary>
    void TakeSplitLine(ref List<string> a_output, string a_src)
    {
        int l = -1, r = -1;
        for( int i = 0; i < a_src.Length; ++i )
        {
            if( a_src[i] == '\uFF3B' )
            {
                l = i;
            }
            else if( a_src[i] == '\uFF3D' )
            {
                r = i;
                if (l >= 0 && l < r)
                {
                    string res = a_src.Substring(l + 1, r - l - 1);
                    a_output.Add(res);
                    l = -1;
                    r = -1;
                }
            }
        }
    }

    /// <summary>
    /// A missing key logs a warning naming the category and returns an empty string, never null.
    /// </summary>
    public string GetString(string a_key)
    {
        if (m_stringTable.ContainsKey(a_key))
        {
            return m_stringTable[a_key] as string;
        }
        else
        {
            string str1 = string.Format("Key : {0} not exist in string table {1}", a_key, m_category);
            Debug.LogWarning(str1);
            return string.Empty;
        }
    }

    public int Count
    {
        get
        {
            return m_stringTable.Count;
        }
    }
}
