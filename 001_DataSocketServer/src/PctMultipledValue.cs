using System.Collections.Generic;

/// <summary>
/// Percent multipliers that chain: each entry scales by pct / 100, so 80 and 150 give 1.2.
/// Remove takes away one entry of the same value, so equal entries from two auras end one by one.
/// </summary>
public class PctMultipledValue
{
    List<int> pcts = new List<int>();

    public void Add(int pct)
    {
        pcts.Add(pct);
    }

    public void Remove(int pct)
    {
        pcts.Remove(pct);
    }

    /// <summary>
    /// 1 with no entry.
    /// </summary>
    public float Val
    {
        get
        {
            float val = 1f;
            foreach (int pct in pcts)
            {
                val *= pct / 100f;
            }
            return val;
        }
    }
}
