/*
 * Counts m_waitSecond down each frame and destroys its GameObject once the value drops below zero.
 */
using UnityEngine;

public class DestroySelfLater : MonoBehaviour
{
    public float m_waitSecond;

    void Update()
    {
        m_waitSecond -= Time.deltaTime;
        if (m_waitSecond < 0)
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
