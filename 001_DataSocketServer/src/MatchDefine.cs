/*
 * Local-space layout constants for the card grid, the reward lists and the item rows, plus a
 * lookup from direction to unit vector.
 */
using UnityEngine;

public class MatchDefine
{
    public static Vector3 Root = new Vector3(-275,550);
    public static Vector3 Offset_X = new Vector3(110,0);
    public static Vector3 Offset_Y = new Vector3(0, -110);

    public static Vector3 RewardRoot = new Vector3(0, 445);
    public static Vector3 RewardOffset = new Vector3(0, -125);

    public static Vector3 ItemRoot = new Vector3(0,550);
    public static Vector3 ItemOffset = new Vector3(0, -110);

    /// <summary>
    /// Up maps to +y even though grid rows grow downward through Offset_Y; values not listed give
    /// zero.
    /// </summary>
    public static Vector2 GetVectorByDirection(MatchDirection a_dir) {
        switch (a_dir) {
            case MatchDirection.None: { return Vector2.zero; }
            case MatchDirection.Up: { return Vector2.up; }
            case MatchDirection.Down: { return -Vector2.up; }
            case MatchDirection.Left: { return -Vector2.right; }
            case MatchDirection.Right: { return Vector2.right; }
        }
        return Vector2.zero;
    }
}
