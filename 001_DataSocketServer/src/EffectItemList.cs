using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The effects kept under one holder object. Prepare picks the effect to show (made once per id,
/// the others hidden); Update, called every frame, plays it each time the holder turns active.
/// </summary>
public class EffectItemList
{
    GameObject parent;
    string name;
    Dictionary<int, ReuseEffect> items = new Dictionary<int, ReuseEffect>();
    ReuseEffect current;
    bool shown;

    public EffectItemList(GameObject parent)
    {
        this.parent = parent;
    }

    public GameObject Parent
    {
        get { return parent; }
    }

    /// <summary>
    /// Names the effect copies made afterwards.
    /// </summary>
    public void SetName(string name)
    {
        this.name = name;
    }

    /// <summary>
    /// Places the effect at the world position; playNow plays it at once, else at the holder's next
    /// showing.
    /// </summary>
    public void Prepare(int effectId, Vector3 position, bool playNow)
    {
        foreach (ReuseEffect item in items.Values)
        {
            item.gameObject.SetActive(false);
        }
        if (!items.TryGetValue(effectId, out current))
        {
            current = EffectPlayer.Make(parent, effectId);
            if (current == null)
            {
                return;
            }
            if (name != null)
            {
                current.gameObject.name = name;
            }
            // Kept hidden for the next showing instead of destroyed.
            current.onRecycle = obj => obj.SetActive(false);
            items.Add(effectId, current);
        }
        current.transform.position = position;
        shown = playNow;
        if (playNow)
        {
            current.Replay();
        }
    }

    public void Update()
    {
        if (current == null)
        {
            return;
        }
        bool active = parent.activeInHierarchy;
        if (active && !shown)
        {
            current.Replay();
        }
        shown = active;
    }
}
