using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the effect prefabs named in m_effects (paths under Resources), one a frame, and keeps them;
/// Loading is true until all are loaded.
/// </summary>
public class EffectPreLoader : MonoBehaviour
{
    public List<string> m_effects = new List<string>();

    private List<Object> m_loaded = new List<Object>();
    private bool m_loading;

    public bool Loading
    {
        get { return m_loading; }
    }

    void OnDestroy()
    {
        m_loaded.Clear();
    }

    public void Load()
    {
        m_loading = true;
        StartCoroutine(LoadAll());
    }

    IEnumerator LoadAll()
    {
        foreach (string path in m_effects)
        {
            m_loaded.Add(Resources.Load(path));
            yield return null;
        }
        m_loading = false;
    }
}
