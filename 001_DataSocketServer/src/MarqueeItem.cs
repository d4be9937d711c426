using UnityEngine;

/// <summary>
/// One entry of a marquee (scrolling text line).
/// </summary>
public class MarqueeItem : MonoBehaviour
{
}
