/*
 * Serializable tip layout data: the base holds position, scale, layer and rect size, and the
 * sprite and label subclasses add their own fields.
 */
using System;
using UnityEngine;

[Serializable]
public class TipContent
{
    public Vector3 pos;
    public Vector3 scale;
    public int layer;
    public Vector2 rect;
};
[Serializable]
public class TipSpriteContent : TipContent
{
    public SpriteDescriber atlas;
    public bool bSlice;
};
[Serializable]
public class TipLabelContent : TipContent
{
    public DesNameColor name;
    public int fontsize = 32;
};
