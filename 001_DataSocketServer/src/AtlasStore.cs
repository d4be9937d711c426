using UnityEngine;

/// <summary>
/// The shared store of atlases, made on first use and kept across scenes.
/// </summary>
public class AtlasStore : ResStore<UIAtlas>
{
    static AtlasStore m_instance;

    public static AtlasStore Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("AtlasStore").AddComponent<AtlasStore>();
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }
}
