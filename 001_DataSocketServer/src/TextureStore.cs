using UnityEngine;

/// <summary>
/// The shared store of textures, made on first use and kept across scenes.
/// </summary>
public class TextureStore : ResStore<Texture>
{
    static TextureStore m_instance;

    public static TextureStore Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("TextureStore").AddComponent<TextureStore>();
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }
}
