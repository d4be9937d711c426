using UnityEngine;

/// <summary>
/// Background music by SoundTemplate id. This build has no sound output; it keeps which music is on.
/// </summary>
public class BGMManager : MonoBehaviour
{
    static BGMManager m_instance;

    public static BGMManager Ins
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("BGMManager").AddComponent<BGMManager>();
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }

    public int m_curId = -1;

    void Awake()
    {
        if (m_instance == null)
            m_instance = this;
    }

    /// <summary>
    /// Switches to the music even when it is the one already on.
    /// </summary>
    public void ForcePlay(int a_id)
    {
        m_curId = a_id;
    }
}
