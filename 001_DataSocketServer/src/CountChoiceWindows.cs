using UnityEngine;

/// <summary>
/// Window for choosing how many to take, from 1 to m_max, showing the count and its total cost
/// (m_costeach each). The count turns red at the max when maxRedAtCount says the max is a hard limit.
/// Subclasses fill it in their Apply and show it; accept and reject close it and call back.
/// </summary>
public class CountChoiceWindows : MonoBehaviour
{
    public SetLabelString UnitName;
    public UILabel Count;
    public UILabel Total;
    public BindAtlasLoader TotalIcon;

    [HideInInspector]
    public int m_count;

    protected int m_max;
    protected int m_costeach;
    protected bool maxRedAtCount;

    protected MessageResponse AcceptResponse;
    protected MessageResponse RejectResponse;

    public void OnAdd()
    {
        SetCount(m_count + 1);
    }

    public void OnMinus()
    {
        SetCount(m_count - 1);
    }

    public void OnMax()
    {
        SetCount(m_max);
    }

    public void OnAccept()
    {
        gameObject.SetActive(false);
        if (AcceptResponse != null)
            AcceptResponse();
    }

    public void OnReject()
    {
        gameObject.SetActive(false);
        if (RejectResponse != null)
            RejectResponse();
    }

    void SetCount(int a_count)
    {
        m_count = Mathf.Clamp(a_count, 1, m_max);
        Count.text = m_count.ToString();
        Total.text = (m_count * m_costeach).ToString();
        UpdateColor();
    }

    protected void UpdateColor()
    {
        Count.color = m_count == m_max && maxRedAtCount ? Color.red : Color.white;
        UpdateCustom();
    }

    /// <summary>
    /// Runs after every count change, for the subclass's own labels.
    /// </summary>
    protected virtual void UpdateCustom()
    {
    }
}
