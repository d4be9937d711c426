using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A monster's aura icons, one per aura type, each with the rounds left on its label (none for an
/// aura without end), laid out by the grid.
/// </summary>
public class MobBuffIconList : MonoBehaviour
{
    public UIGrid m_grid;
    /// <summary>
    /// One icon with a UILabel child for the rounds.
    /// </summary>
    public UISprite m_iconPrefab;

    Dictionary<MobAuraType, UISprite> icons = new Dictionary<MobAuraType, UISprite>();

    void OnDestroy()
    {
        icons.Clear();
        m_grid = null;
        m_iconPrefab = null;
    }

    public void Clear()
    {
        foreach (UISprite icon in icons.Values)
        {
            Destroy(icon.gameObject);
        }
        icons.Clear();
    }

    public void AddBuff(MobAuraBase aura)
    {
        UISprite icon;
        if (!icons.TryGetValue(aura.AuraType, out icon))
        {
            icon = NGUITools.AddChild(m_grid.gameObject, m_iconPrefab.gameObject).GetComponent<UISprite>();
            icon.gameObject.SetActive(true);
            icons.Add(aura.AuraType, icon);
        }
        icon.spriteName = aura.IconName;
        UpdateRound(aura);
        m_grid.Reposition();
    }

    public void RemoveBuff(MobAuraType type)
    {
        UISprite icon;
        if (icons.TryGetValue(type, out icon))
        {
            icons.Remove(type);
            Destroy(icon.gameObject);
            m_grid.Reposition();
        }
    }

    public void UpdateRound(MobAuraBase aura)
    {
        UISprite icon;
        if (icons.TryGetValue(aura.AuraType, out icon))
        {
            icon.GetComponentInChildren<UILabel>().text = aura.Round > 0 ? aura.Round.ToString() : string.Empty;
        }
    }
}
