using UnityEngine;

/// <summary>
/// A hero's place on the battle board: the hero's parameters and its active-skill executor.
/// </summary>
public class HeroUI : MonoBehaviour
{
    [HideInInspector]
    public HeroParam heroParam;

    [HideInInspector]
    public ASExecutor asExe;

    void OnDestroy()
    {
        heroParam = null;
        asExe = null;
    }
}
