using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound effects by SoundTemplate id. This build has no sound output: playing sounds nothing, but
/// the volumes and the looping sounds still playing are kept. Volumes start from the saved settings.
/// </summary>
public class SoundManager : MonoBehaviour
{
    static SoundManager m_instance;

    public static SoundManager Ins
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("SoundManager").AddComponent<SoundManager>();
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }

    public float SEVolume = 1f;
    public float BGMVolume = 1f;
    public List<int> m_looping = new List<int>();

    void Awake()
    {
        if (m_instance == null)
            m_instance = this;
        SEVolume = Convert.ToSingle(PlayerPrefs.GetString("SEVolume", "1"));
        BGMVolume = Convert.ToSingle(PlayerPrefs.GetString("BGMVolume", "1"));
    }

    public void Play(int a_id, float a_delay = 0f, bool a_loop = false, float a_volume = 1f)
    {
        if (a_loop && !m_looping.Contains(a_id))
            m_looping.Add(a_id);
    }

    public void Stop(int a_id)
    {
        m_looping.Remove(a_id);
    }

    public void SetSE(float a_volume)
    {
        SEVolume = a_volume;
    }

    public void SetBGM(float a_volume)
    {
        BGMVolume = a_volume;
    }
}
