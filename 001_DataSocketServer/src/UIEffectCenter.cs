using UnityEngine;

/// <summary>
/// Plays the UI effect set for each UIEffectTiming (m_effects is indexed by it). Each effect is
/// made once under this object and replayed from then on.
/// </summary>
public class UIEffectCenter : MonoBehaviour
{
    static UIEffectCenter m_instance = null;
    public static UIEffectCenter Ins { get { return m_instance; } }

    public GameObject[] m_effects;

    private GameObject[] m_made;

    void Awake()
    {
        if (m_instance == null)
            m_instance = this;
    }

    void OnDestroy()
    {
        if (m_instance == this)
            m_instance = null;
        m_made = null;
    }

    /// <summary>
    /// Plays at this object's place.
    /// </summary>
    public void PlayOnce(UIEffectTiming a_timing)
    {
        Play(a_timing, transform.position);
    }

    public void PlayOnWorldPos(UIEffectTiming a_timing, Vector3 a_pos)
    {
        Play(a_timing, a_pos);
    }

    /// <summary>
    /// A timing with no effect set plays nothing.
    /// </summary>
    void Play(UIEffectTiming a_timing, Vector3 a_pos)
    {
        int i = (int)a_timing;
        if (m_effects == null || i >= m_effects.Length || m_effects[i] == null)
            return;
        if (m_made == null)
            m_made = new GameObject[m_effects.Length];
        if (m_made[i] == null)
        {
            m_made[i] = Instantiate(m_effects[i]) as GameObject;
            m_made[i].transform.parent = transform;
            m_made[i].transform.localScale = Vector3.one;
        }
        // Re-activating restarts the effect.
        m_made[i].SetActive(false);
        m_made[i].transform.position = a_pos;
        m_made[i].SetActive(true);
    }
}
