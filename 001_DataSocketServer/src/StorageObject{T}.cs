/*
 * Keeps the loaded templates of one type in a dictionary keyed by ID. LoadSetting creates the
 * dictionary and requests the Settings/<type name> bundle, then returns true before anything is
 * loaded; the callback fills the table and tells the data manager. Lookup by ID and a copy of all
 * values read that table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 懒加载的，模板配置的管理
/// </summary>
public class StorageObject<T>
    : UnityEngine.EditableObject
    where T : TemplateObject
{
    public Dictionary<int, T> m_settings;
	
    private int maxID;
    public int MaxID
    {
        get { return maxID; }
    }
    public int Count
    {
        get { return m_settings.Count; }
    }

    private string TName
    {
        get { return typeof(T).Name; }
    }
    public bool LoadSetting()
    {
        if (m_settings == null)
        {
            m_settings = new Dictionary<int, T>();
        }
        
        string resPath = "Settings/" + TName;

        AssetBundleLoadingManager.instance.LoadAsset(resPath,
            OnAssetBundleLoadComplete);

        return true;
    }

    public void OnAssetBundleLoadComplete(
        AssetBundle a_bundle, string a_resName)
    {
        // Objects of any other type in the bundle are skipped; a duplicate ID makes Add throw,
        // which is logged, and the first entry stays.
        UnityEngine.Object[] ao = a_bundle.LoadAll();
        foreach (UnityEngine.Object o in ao)
        {
            T setting = o as T;
            if (setting != null)
            {
                try
                {
                    m_settings.Add(setting.ID, setting);
                }
                catch (Exception e)
                {
                    Debug.LogError(TName + " Error: " + e.Message);
                }
            }
        }

        // This notice goes out once per bundle load, even when no object matched T.
        if (DataManager.instance != null)
            DataManager.instance.OnStorageDone();
    }

    public T LoadSingleAndGet(string a_ResourceName)
    {
        T l_result = Resources.Load<T>("Settings/" + TName + "/" + a_ResourceName);
        if (l_result == null)
            Debug.LogError(a_ResourceName + " Not Found ");
        return l_result;
    }

    public T GetAt(int a_index)
    {
        if (m_settings.ContainsKey(a_index))
        {
            return m_settings[a_index];
        }
        Debug.LogError(string.Format("Storage Get At " + TName + " {0} fail!!", a_index));
        return null;
    }

    public List<T> GetAll()
    {
        // A new list is returned, so changing it leaves the table unchanged.
        return new List<T>(m_settings.Values);
    }
};

public class TemplateObject
    : UnityEngine.EditableObject
{
};
