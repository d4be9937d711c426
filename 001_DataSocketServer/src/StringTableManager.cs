/*
 * Holds one StringTable per TextCategory for m_language as a scene singleton. The first instance
 * to wake loads the categories that are read from Resources at once, then registers to load the
 * rest when AssetBundleDownloadManager reports its start download finished. Later instances do
 * nothing in Awake and leave Instance unchanged. GetString and Count return an empty string or 0
 * when the manager or the category is not loaded yet.
 */
using System.Collections;
using UnityEngine;

public class StringTableManager : MonoBehaviour {

    public Language m_language;

    private Hashtable m_tables;

    protected static StringTableManager m_instance = null;
    public static StringTableManager Instance {
        get { return m_instance; }
    }

    protected EventDelegate eventDownloadFinish;

    void Awake()
    {
        if (m_instance == null)
        {
            m_tables = new Hashtable();

            LoadAllTable(true);

            // The delegate calls LoadAllTable with its default false, so this pass loads only the
            // categories left out by the first pass.
            eventDownloadFinish = new EventDelegate(() => LoadAllTable());
            AssetBundleDownloadManager.instance.onStartDownloadFinish.Add(eventDownloadFinish);

            // Instance stays null until the first table pass is done and the download handler is
            // registered.
            m_instance = this;
        }
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }

        // A later instance that skipped Awake's setup has null m_tables, so this guard keeps
        // OnDestroy from touching it.
        if (m_tables != null)
        {
            m_tables.Clear();
            m_tables = null;
        }
    }

    void LoadAllTable(bool a_bLoadFromResurce = false)
    {
        var languageName = System.Enum.GetName(typeof(Language), m_language);

        var arr = System.Enum.GetValues(typeof(TextCategory));

        foreach(TextCategory i in arr)
        {
            // A category is kept only when its membership in FileOnResource matches the flag, so
            // the two passes never load the same category.
            if(StringTable.FileOnResource.Contains(i) != a_bLoadFromResurce)
            {
                continue;
            }

            StringTable table = new StringTable(languageName, i);
            m_tables.Add(i, table);
        }
    }

    public string GetString(TextCategory a_category, string a_key)
    {
        if (m_tables == null)
            return string.Empty;

        if (m_tables.ContainsKey(a_category))
        {
            StringTable table = m_tables[a_category] as StringTable;

            return table.GetString(a_key);
        }
        else
        {
            string categoryName = System.Enum.GetName(typeof(TextCategory), a_category);

            string msg = string.Format("Category {0} not in StringTableMgr", categoryName);
            Debug.LogWarning(msg);

            return string.Empty;
        }
    }

    public int Count(TextCategory a_category)
    {
        if (m_tables == null)
            return 0;

        if (m_tables.ContainsKey(a_category))
        {
            StringTable table = m_tables[a_category] as StringTable;
            return table.Count;
        }
        else
        {
            return 0;
        }
    }
}
