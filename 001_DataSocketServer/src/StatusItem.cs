using UnityEngine;

/// <summary>
/// One stat row: a value before and after (base and final, old and new level), the second green when
/// higher and red when lower.
/// </summary>
public class StatusItem : MonoBehaviour
{
    public UILabel fromLabel;
    public UILabel toLabel;

    void OnDestroy()
    {
        fromLabel = null;
        toLabel = null;
    }

    public void SetValue(float a_from, float a_to, string a_suffix = "")
    {
        fromLabel.text = a_from + a_suffix;
        toLabel.text = a_to + a_suffix;
        toLabel.color = a_to > a_from ? Color.green : (a_to < a_from ? Color.red : Color.white);
    }
}
