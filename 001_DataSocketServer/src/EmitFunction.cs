/// <summary>
/// Three emit modes: edge, inside and outside, numbered 0 to 2.
/// </summary>
public enum EmitFunction {
    EDGE,
    INSIDE,
    OUTSIDE,
}
