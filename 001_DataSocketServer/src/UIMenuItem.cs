using UnityEngine;

/// <summary>
/// One choice of a UIMenu; a click reports it through onClick.
/// </summary>
public class UIMenuItem : MonoBehaviour
{
    public int index;
    public UIMenuItemCallback onClick;

    public void OnClick()
    {
        if (onClick != null)
            onClick(this);
    }
}
