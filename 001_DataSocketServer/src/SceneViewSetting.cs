using UnityEngine;

/// <summary>
/// One layer of a battle scene: its picture, size, shift from the layer's place and walking speed.
/// </summary>
[System.Serializable]
public class SceneViewSetting
{
    public BindTexture BindText;
    public Vector3 Offset;
    public int Width;
    public int Height;
    public float MoveSpeed;
}
