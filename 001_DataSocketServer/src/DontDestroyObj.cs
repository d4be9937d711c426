using UnityEngine;

/// <summary>
/// Keeps its object alive across scene loads.
/// </summary>
public class DontDestroyObj : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
