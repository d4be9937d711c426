using UnityEngine;

public static class MyMathf
{
    public const float TWO_PI = Mathf.PI * 2f;

    /// <summary>
    /// The point at the angle on an ellipse with the given half axes.
    /// </summary>
    public static Vector2 CirclePoint(float a_angle, float a_xScale, float a_yScale)
    {
        return new Vector2(Mathf.Cos(a_angle) * a_xScale, Mathf.Sin(a_angle) * a_yScale);
    }
}
