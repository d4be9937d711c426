/*
 * Rule that marks every card it is applied to as strong and reports itself as not a buff.
 */
using UnityEngine;

public class UNORuleAllStrong : UNORuleAura
{
    public UNORuleAllStrong()
    {
    }

    public override UNOData Apply(UNOData input)
    {
        input.Strong = true;
        return input;
    }

    public override bool IsBuff()
    {
        return false;
    }
}
