// Stand-in for the widget kit's widgets: a widget is its data (colour, size, depth, text, sprite
// name, texture); nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public int depth;

    public float alpha { get { return color.a; } set { color.a = value; } }

    public void SetDimensions(int w, int h) { width = w; height = h; }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced }

    public Type type;
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;

    public void MakePixelPerfect()
    {
        // The stub sets the size from the atlas entry for sliced sprites too and adds no padding,
        // while NGUI keeps a sliced sprite's size; an unknown name or a missing atlas leaves the
        // size alone.
        UISpriteData sd = atlas != null ? atlas.spriteList.Find(s => s.name == spriteName) : null;
        if (sd != null) SetDimensions(sd.width, sd.height);
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UILabel : UIWidget
{
    public enum Effect { None }

    public string text = "";
    public int fontSize = 16;
    public UIFont bitmapFont;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = Color.white;
    public Effect effectStyle;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;
    public int spacingX;
    public int spacingY;
}

public class UIFont : MonoBehaviour { }

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
}

[Serializable]
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}
