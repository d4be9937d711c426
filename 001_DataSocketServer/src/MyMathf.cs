using UnityEngine;

/// <summary>
/// Maths for the particles' round paths.
/// </summary>
public static class MyMathf
{
    public const float TWO_PI = Mathf.PI * 2f;

    /// <summary>
    /// The point at angle (radians) on an ellipse of half-widths xScale and yScale around zero.
    /// </summary>
    public static Vector2 CirclePoint(float angle, float xScale, float yScale)
    {
        return new Vector2(Mathf.Cos(angle) * xScale, Mathf.Sin(angle) * yScale);
    }
}
