using UnityEngine;

/// <summary>
/// Camera blur effect settings: blurSize spread over blurIterations passes. This build renders
/// nothing, so only the settings are kept.
/// </summary>
public class Blur : MonoBehaviour
{
    public float blurSize = 3f;
    public int blurIterations = 2;
}
