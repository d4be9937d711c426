using UnityEngine;

/// <summary>
/// The cover shown between stages (scenes). Set stageName, then SetEnable(true, ...) covers the
/// screen and loads that scene; the new scene uncovers it with SetEnable(false, ...). It lives
/// across scenes and remembers the stage left last.
/// </summary>
public class IntervalCamera : MonoBehaviour
{
    public static IntervalCamera Instance = null;

    public string stageName = "Login";
    public string lastStageName = string.Empty;

    private string m_curStage = "Login";

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// a_fade asks for a faded change; this build draws no cover, so it changes at once.
    /// </summary>
    public void SetEnable(bool a_enable, bool a_fade)
    {
        enabled = a_enable;
        if (a_enable)
        {
            lastStageName = m_curStage;
            m_curStage = stageName;
            Application.LoadLevel(stageName);
        }
    }
}
