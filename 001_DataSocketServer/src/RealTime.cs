using UnityEngine;

/// <summary>
/// Frame time that the game's time scale does not touch, so animations run on while it is zero.
/// </summary>
public static class RealTime
{
    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
