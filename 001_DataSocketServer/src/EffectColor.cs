/*
 * Colour effect setting; random and curve values blend from m_min to m_max.
 */
using UnityEngine;

[System.Serializable]
public class EffectColor : EffectValue<Color>
{
    protected override Color Lerp(float t)
    {
        return Color.Lerp(m_min, m_max, t);
    }
}
