using System.Collections.Generic;

/// <summary>
/// Cards at given places of the deck, read as a grid of COLUMNS columns (id = row * 5 + col).
/// </summary>
public class UNOFitID : UNOFitCondition
{
    public const int COLUMNS = 5;

    List<int> ids = new List<int>();

    /// <summary>
    /// A cell off the grid (negative, or past the last column) is left out.
    /// </summary>
    public void AddByGrid(int row, int col)
    {
        if (row >= 0 && col >= 0 && col < COLUMNS)
        {
            ids.Add(row * COLUMNS + col);
        }
    }

    public override bool IsFit(UNOCardForTap card)
    {
        return ids.Contains(card.ID);
    }
}
