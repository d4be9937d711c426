using UnityEngine;

/// <summary>
/// Keeps one ProtectData in memory and in an encrypted file named dataFileName under
/// Application.persistentDataPath. Load hands the stored copy to AssignData.
/// </summary>
public abstract class ProtectDataManager<T> : MonoBehaviour where T : ProtectData, new()
{
    public T m_data;
    protected string dataFileName;
    public bool IsSync;

    ProtectedFile m_file = new ProtectedFile();

    string FilePath
    {
        get { return Application.persistentDataPath + "/" + dataFileName; }
    }

    public abstract void AssignData(T data);

    public void Load()
    {
        if (m_file.hasFile(FilePath))
            AssignData((T)m_file.DeserializeObject(m_file.LoadXML(FilePath), typeof(T)));
    }

    public virtual void Save()
    {
        m_file.CreateXML(FilePath, m_file.SerializeObject(m_data, typeof(T)));
    }

    /// <summary>
    /// Drops the local copy, for a new or another account; the next version sync refetches it.
    /// </summary>
    public void ResetData()
    {
        m_data = new T();
        IsSync = false;
        if (!string.IsNullOrEmpty(dataFileName))
            Save();
    }

    public virtual void FixedUpdate()
    {
    }
}
