/*
 * Restarts tweens from the beginning each time this object is enabled. Awake fills the list from
 * the UITweeners on the same object only when none were assigned in the inspector. ResetTween
 * skips tweeners that are still enabled, so a tween already running is not restarted.
 */
using System.Collections.Generic;
using UnityEngine;

public class TweenOnEnable : MonoBehaviour
{
    public List<UITweener> m_tweener = new List<UITweener>();

    void Awake()
    {
        if(m_tweener.Count == 0)
        {
            m_tweener.AddRange(GetComponents<UITweener>());
        }
    }

    void OnEnable()
    {
        m_tweener.ForEach(ResetTween);
    }

    void ResetTween(UITweener a_tweener)
    {
        if(a_tweener.enabled == false)
        {
            a_tweener.ResetToBeginning();
            a_tweener.PlayForward();
        }
    }

    void OnDestroy()
    {
        m_tweener.Clear();
        m_tweener = null;
    }
}
