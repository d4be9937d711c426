/*
 * Fills a UILabel from the string table by category and tag, or from a direct string, and can copy
 * gradient, effect and spacing styling onto it. The SetUp overloads store the text source for
 * Apply. When no label is assigned, Apply looks one up on this object.
 */
using UnityEngine;

public class SetLabelString : MonoBehaviour
{
    public TextCategory m_textCategory;
    public string m_strtableTag;
    public UILabel label;

    private string m_directString;

    void Start()
    {
        Apply();
    }

    public void SetUp(TextCategory a_textCategory, string a_strtableTag)
    {
        m_directString = string.Empty;
        m_textCategory = a_textCategory;
        m_strtableTag = a_strtableTag;
        Apply();
    }

    public void SetUp(DesName a_name)
    {
        m_directString = string.Empty;

        // A null name leaves the label text unchanged, though the direct string has already been
        // cleared.
        if (a_name == null)
        {
            return;
        }

        // The label text is rewritten only when the category or tag changed; colour styling below
        // is applied either way.
        if (m_textCategory != a_name.m_category || m_strtableTag != a_name.m_nameStrTag)
        {
            m_textCategory = a_name.m_category;
            m_strtableTag = a_name.m_nameStrTag;
            Apply();
        }

        if (a_name is DesNameColor)
        {
            Apply((DesNameColor)a_name);
        }
    }

    public void SetUp(string a_string)
    {
        m_directString = a_string;
        // Clearing the tag makes Apply use the direct string instead of the table.
        m_strtableTag = string.Empty;
        Apply();
    }

    public void Apply()
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }

        // Order of preference: a table lookup when a tag is set and the manager exists, then the
        // direct string, and otherwise empty text.
        if (label != null && StringTableManager.Instance != null && m_strtableTag != string.Empty)
        {
            label.text = StringTableManager.Instance.GetString(m_textCategory, m_strtableTag);
        }
        else if (label != null && m_directString != string.Empty)
        {
            label.text = m_directString;
        }
        else if (label != null)
        {
            label.text = string.Empty;
        }
    }

    void Apply(DesNameColor a_color)
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }

        // Styling is copied only when useColor is set; otherwise the label keeps its current look.
        if (label != null && a_color.useColor)
        {
            label.applyGradient = a_color.mApplyGradient;
            label.gradientTop = a_color.mGradientTop;
            label.gradientBottom = a_color.mGradientBottom;
            label.effectStyle = a_color.mEffectStyle;
            label.effectColor = a_color.mEffectColor;
            label.effectDistance = a_color.mEffectDistance;
            label.spacingX = a_color.mSpacingX;
            label.spacingY = a_color.mSpacingY;
        }
    }
}
