/*
 * A skill effect that adds pct to UNOEnv's once-strong percentage and ignores its owner hero.
 */
using UnityEngine;

public class InstantUNOOnceStrongPct : InstantEffect
{
    public int pct;
    public InstantUNOOnceStrongPct() { }

    public override void Execute(HeroParam owner)
    {
        UNOEnv.Ins.AddOnceStrongPct(pct);
    }
}
