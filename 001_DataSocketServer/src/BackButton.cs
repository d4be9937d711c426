/*
 * Lets a UI button answer the device back key: while enabled it registers Excute with
 * BackButtonCenter, which calls it on Escape to fire the button's onClick list and its sound.
 */
using UnityEngine;

public class BackButton : MonoBehaviour {
    public UIButton m_button;
    public SoundPlayBtn m_back;
    void Start()
    {
        if (m_button == null)
        {
            m_button = GetComponent<UIButton>();
        }
        if (m_back == null)
        {
            m_back = GetComponent<SoundPlayBtn>();
        }
    }

    /// <summary>
    /// Registering on every enable and removing on every disable keeps only active buttons in the
    /// center's handler list.
    /// </summary>
    void OnEnable()
    {
        if (BackButtonCenter.Ins != null)
        {
            BackButtonCenter.Ins.Add(Excute);
        }
    }

    void OnDisable()
    {
        if (BackButtonCenter.Ins != null)
        {
            BackButtonCenter.Ins.Remove(Excute);
        }
    }

    void OnDestory()
    {
        m_button = null;
    }

    void Excute()
    {
        if (enabled)
        {
            if (m_button != null && m_button.isEnabled)
            {
                EventDelegate.Execute(m_button.onClick);
            }
            if (m_back != null && m_back.isActiveAndEnabled)
            {
                m_back.OnClick();
            }
        }
    }
}
