using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays effects by id under this object. An effect is the prefab Resources "Effect/&lt;id&gt;" with a
/// ReuseEffect on its root; a copy that has finished is kept hidden and played again next time.
/// Id 0 is no effect.
/// </summary>
public class EffectPlayer : MonoBehaviour
{
    const string EFFECT_PATH = "Effect/{0}";

    /// <summary>
    /// The effect PlayEffect() plays.
    /// </summary>
    public int m_effectId;

    Dictionary<int, Stack<ReuseEffect>> spare = new Dictionary<int, Stack<ReuseEffect>>();

    void OnDestroy()
    {
        spare.Clear();
    }

    public void PlayEffect()
    {
        PlayEffect(m_effectId);
    }

    public void PlayEffect(int effectId)
    {
        if (effectId == 0)
        {
            return;
        }
        Stack<ReuseEffect> stack;
        if (!spare.TryGetValue(effectId, out stack))
        {
            stack = new Stack<ReuseEffect>();
            spare.Add(effectId, stack);
        }
        ReuseEffect eff = stack.Count > 0 ? stack.Pop() : Make(gameObject, effectId);
        if (eff == null)
        {
            return;
        }
        eff.onRecycle = obj =>
        {
            obj.SetActive(false);
            stack.Push(eff);
        };
        eff.Replay();
    }

    /// <summary>
    /// A new copy of the effect under parent; null when the effect has no prefab.
    /// </summary>
    public static ReuseEffect Make(GameObject parent, int effectId)
    {
        GameObject prefab = Resources.Load(string.Format(EFFECT_PATH, effectId)) as GameObject;
        return prefab == null ? null : NGUITools.AddChild(parent, prefab).GetComponent<ReuseEffect>();
    }
}
