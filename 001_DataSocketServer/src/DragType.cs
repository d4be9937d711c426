/// <summary>
/// Drag directions: column (0) and row (1).
/// </summary>
public enum DragType  {
    COL,
    ROW,
}
