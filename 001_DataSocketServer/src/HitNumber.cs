using UnityEngine;

/// <summary>
/// A number shown over a hit; handed to HitNumberCallback when it is done.
/// </summary>
public class HitNumber : MonoBehaviour
{
}
