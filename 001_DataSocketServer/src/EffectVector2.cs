/*
 * 2D vector effect setting; Vector2.Lerp blends m_min to m_max by t.
 */
using UnityEngine;

[System.Serializable]
public class EffectVector2 : EffectValue<Vector2>
{
    protected override Vector2 Lerp(float t)
    {
        return Vector2.Lerp(m_min, m_max, t);
    }
}
