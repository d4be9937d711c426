using UnityEngine;

/// <summary>
/// A card of the deck the player taps. It knows its place in the deck, calls OnTap with it when
/// clicked, shows a hint frame when it may follow the last card, and may carry a change to apply
/// once on its next refresh.
/// </summary>
public class UNOCardForTap : UNOCard
{
    public GameObject m_hintFrame;

    public int ID;
    public IntCallback OnTap;
    public UNOChange ChangeOnce;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_hintFrame = null;
        OnTap = null;
        ChangeOnce = null;
    }

    public bool ComboHint
    {
        set { m_hintFrame.SetActive(value); }
    }

    /// <summary>
    /// Applies and drops the pending change, then redraws.
    /// </summary>
    public void Refresh()
    {
        if (ChangeOnce != null)
        {
            m_data = ChangeOnce.Apply(m_data);
            ChangeOnce = null;
        }
        UIUpdate();
    }

    public void OnClick()
    {
        if (OnTap != null)
        {
            OnTap(ID);
        }
    }
}
