using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads GameConfig and every template storage once the content download has finished, counts the
/// storages that are done and runs onLoadFinish when all are.
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager instance = null;

    public static GameConfig Config = null;

    [HideInInspector]
    public List<EventDelegate> onLoadFinish = new List<EventDelegate>();

    List<StorageObject> m_storages = new List<StorageObject>();
    int m_total = 0;
    int m_done = 0;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            AssetBundleDownloadManager.instance.onStartDownloadFinish.Add(new EventDelegate(LoadAll));
        }
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    void LoadAll()
    {
        m_storages.Clear();
        m_done = 0;
        foreach (Type t in typeof(DataManager).Assembly.GetTypes())
        {
            if (!t.IsAbstract && !t.IsInterface && typeof(StorageObject).IsAssignableFrom(t))
                m_storages.Add((StorageObject)ScriptableObject.CreateInstance(t));
        }
        // One more for the config.
        m_total = m_storages.Count + 1;

        AssetBundleLoadingManager.instance.LoadAsset("Settings/GameConfig", OnConfigLoaded);
        foreach (StorageObject s in m_storages)
            StartCoroutine(s.Init());
    }

    void OnConfigLoaded(AssetBundle a_bundle, string a_resName)
    {
        foreach (UnityEngine.Object o in a_bundle.LoadAll())
        {
            if (o is GameConfig)
                Config = (GameConfig)o;
        }
        OnStorageDone();
    }

    public void OnStorageDone()
    {
        m_done++;
        if (m_done == m_total)
            EventDelegate.Execute(onLoadFinish);
    }

    /// <summary>
    /// Share of the settings loaded, 0..1.
    /// </summary>
    public float GetDonePrc()
    {
        return m_total == 0 ? 0f : (float)m_done / m_total;
    }

    public T GetStorage<T>() where T : class, StorageObject
    {
        foreach (StorageObject s in m_storages)
        {
            if (s is T)
                return (T)s;
        }
        return null;
    }

    /// <summary>
    /// The storage holding templates of the given type.
    /// </summary>
    public StorageObject GetStorageOf(Type a_templateType)
    {
        return m_storages.Find(s => s.GetTType() == a_templateType);
    }
}
