using UnityEngine;

/// <summary>
/// A button that stays looking pressed while on; each click flips it.
/// </summary>
public class KeepButtonPressed : MonoBehaviour
{
    public UIButton button;
    public string onSprite;
    public string offSprite;

    private bool m_on;

    public void OnClick()
    {
        SetOn(!m_on);
    }

    public void SetOn(bool a_on)
    {
        m_on = a_on;
        button.normalSprite = a_on ? onSprite : offSprite;
    }
}
