using UnityEngine;

/// <summary>
/// Damage number that jumps off a monster in the hit's faith colour, larger on a critical, and
/// removes itself when its jump tween has played.
/// </summary>
public class JumpNumber : MonoBehaviour
{
    public UILabel m_label;
    public UITweener m_jump;
    public float m_criticalScale = 1.5f;

    public int Number;
    public bool Critical;
    public HeroFaith Faith = HeroFaith.NONE;

    void Start()
    {
        m_label.text = Number.ToString();
        // A hit with no faith keeps the label's own colour.
        if (Faith < HeroFaith.LENGTH)
        {
            m_label.color = BattleData.Ins.GetOutlineColor(Faith);
        }
        if (Critical)
        {
            transform.localScale = transform.localScale * m_criticalScale;
        }
        m_jump.ResetToBeginning();
        m_jump.PlayForward();
        Invoke("Remove", m_jump.duration);
    }

    void Remove()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        m_label = null;
        m_jump = null;
    }
}
