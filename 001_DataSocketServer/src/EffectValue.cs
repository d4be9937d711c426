using UnityEngine;

/// <summary>
/// An effect setting's value: m_const (CONSTANT), a random point between m_min and m_max
/// (RANGE_RANDOM), or the point m_curve gives at the emitter's time factor, 0 to 1 (CURVE).
/// </summary>
[System.Serializable]
public abstract class EffectValue<T>
{
    public EVType m_type;
    public T m_const;
    public T m_min;
    public T m_max;
    public AnimationCurve m_curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    public T CalcVal(float timeFactor)
    {
        switch (m_type)
        {
            case EVType.RANGE_RANDOM:
                return Lerp(Random.value);
            case EVType.CURVE:
                return Lerp(m_curve.Evaluate(timeFactor));
        }
        return m_const;
    }

    protected abstract T Lerp(float t);
}
