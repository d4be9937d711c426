using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one icon per active aura, with the rounds left (none when the aura has no limit) in the
/// aura's round colour. An aura without an icon name shows nothing.
/// </summary>
public class BuffIconListBase : MonoBehaviour
{
    public UIGrid m_grid;
    /// <summary>
    /// An icon: a UISprite with a UILabel below it for the rounds.
    /// </summary>
    public GameObject m_iconPrefab;

    Dictionary<HeroAura, GameObject> icons = new Dictionary<HeroAura, GameObject>();

    public virtual void AddBuff(HeroAura aura)
    {
        if (string.IsNullOrEmpty(aura.IconName) || icons.ContainsKey(aura))
        {
            return;
        }
        GameObject icon = Instantiate(m_iconPrefab) as GameObject;
        icon.transform.parent = m_grid.transform;
        icon.transform.localScale = Vector3.one;
        icon.SetActive(true);
        icon.GetComponent<UISprite>().spriteName = aura.IconName;
        icons.Add(aura, icon);
        UpdateRound(aura);
        m_grid.Reposition();
    }

    public virtual void RemoveBuff(HeroAura aura)
    {
        GameObject icon;
        if (icons.TryGetValue(aura, out icon))
        {
            icons.Remove(aura);
            Destroy(icon);
            m_grid.Reposition();
        }
    }

    public virtual void UpdateRound(HeroAura aura)
    {
        GameObject icon;
        if (icons.TryGetValue(aura, out icon))
        {
            UILabel label = icon.GetComponentInChildren<UILabel>();
            label.text = aura.ActiveRound > 0 ? aura.ActiveRound.ToString() : string.Empty;
            label.color = aura.RoundColor;
        }
    }
}
