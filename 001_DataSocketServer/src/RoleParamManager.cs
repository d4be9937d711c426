using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Caches the computed abilities (CharAttr) of the player's cards by card id.
/// </summary>
public class RoleParamManager : MonoBehaviour
{
    Dictionary<int, CharAttr> m_attrs = new Dictionary<int, CharAttr>();

    static RoleParamManager m_instance = null;
    public static RoleParamManager Ins
    {
        get { return m_instance; }
    }

    void Awake()
    {
        if (m_instance == null)
            m_instance = this;
    }

    public CharAttr GetById(int a_id)
    {
        CharAttr attr;
        if (!m_attrs.TryGetValue(a_id, out attr))
        {
            attr = new CharAttr(a_id);
            m_attrs[a_id] = attr;
        }
        return attr;
    }

    /// <summary>
    /// Forgets the card's abilities after it changed, or all of them for -1; they are computed
    /// again when next asked for. Bound to the card and weapon managers' onQueryUpdateDictionary.
    /// </summary>
    public void UpdateDictionary(int a_id)
    {
        if (a_id == -1)
            m_attrs.Clear();
        else
            m_attrs.Remove(a_id);
    }
}
