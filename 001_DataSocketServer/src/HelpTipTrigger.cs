/*
 * Opens the help panel at m_tipIndex when a HelpManager exists.
 */
using UnityEngine;

public class HelpTipTrigger : MonoBehaviour
{
    public int m_tipIndex;

    public void Excute()
    {
        if(HelpManager.Ins != null)
        {
            HelpManager.Ins.Open(m_tipIndex);
        }
    }
}
