using System;
using UnityEngine;

/// <summary>
/// A string-table name with the label look (gradient, effect, spacing) to use when useColor is set.
/// </summary>
[Serializable]
public class DesNameColor : DesName
{
    public bool useColor;
    public bool mApplyGradient;
    public Color mGradientTop = Color.white;
    public Color mGradientBottom = Color.white;
    public UILabel.Effect mEffectStyle;
    public Color mEffectColor = Color.black;
    public Vector2 mEffectDistance = Vector2.one;
    public int mSpacingX;
    public int mSpacingY;
}
