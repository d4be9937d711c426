/*
 * Number effect setting; random and curve values blend from m_min to m_max.
 */
using UnityEngine;

[System.Serializable]
public class EffectFloat : EffectValue<float>
{
    protected override float Lerp(float t)
    {
        return Mathf.Lerp(m_min, m_max, t);
    }
}
