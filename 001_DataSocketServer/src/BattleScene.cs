/// <summary>
/// The backdrop of a stage's battle: far view and ground scroll as the heroes walk, the sky stays.
/// </summary>
[System.Serializable]
public class BattleScene
{
    public SceneViewSetting FarView;
    public SceneViewSetting Ground;
    public SceneViewSetting SkyView;
}
