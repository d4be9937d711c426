/*
 * 3D vector effect setting; Vector3.Lerp blends m_min to m_max by t.
 */
using UnityEngine;

[System.Serializable]
public class EffectVector3 : EffectValue<Vector3>
{
    protected override Vector3 Lerp(float t)
    {
        return Vector3.Lerp(m_min, m_max, t);
    }
}
