/// <summary>
/// Size of a monster's picture and place of its HP bar, relative to the prefab's layout.
/// </summary>
[System.Serializable]
public class MobBodySetting
{
    public float BodyScale = 1f;
    public float HPBarXOffset;
    public float HPBarYOffset;
    public int HPBarWidth = 100;
}
