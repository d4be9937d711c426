using UnityEngine;

/// <summary>
/// If you don't know what's this, don't ever change a variable in this script.
/// This script is for make up new for future content.
/// </summary>
public class NewbieNumberHelper : MonoBehaviour
{
    /// <summary>
    /// Nothing in this class reads or changes the value.
    /// </summary>
    public int number = 0;
}
