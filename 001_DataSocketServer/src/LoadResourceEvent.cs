using System.Collections.Generic;

/// <summary>
/// A load request: the asset paths wanted and the callback to run when all of them are loaded.
/// </summary>
public class LoadResourceEvent
{
    public delegate void CompleteCallback();

    public CompleteCallback m_callback;
    public List<string> m_assets = new List<string>();

    public LoadResourceEvent(CompleteCallback a_callback)
    {
        m_callback = a_callback;
    }

    public void AddAsset(string a_path)
    {
        if (!m_assets.Contains(a_path))
            m_assets.Add(a_path);
    }
}
