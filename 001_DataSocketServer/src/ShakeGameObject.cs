using UnityEngine;

/// <summary>
/// Begin shakes the target (this object by default) by up to power units for duration seconds, then
/// puts it back.
/// </summary>
public class ShakeGameObject : MonoBehaviour
{
    public Transform target;
    public float power = 5f;
    public float duration = 0.3f;

    private float m_left;
    private Vector3 m_origin;

    public void Begin()
    {
        if (target == null)
            target = transform;
        if (m_left <= 0f)
            m_origin = target.localPosition;
        m_left = duration;
    }

    void Update()
    {
        if (m_left <= 0f)
            return;
        m_left -= Time.deltaTime;
        target.localPosition = m_left > 0f ? m_origin + new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0f) : m_origin;
    }
}
