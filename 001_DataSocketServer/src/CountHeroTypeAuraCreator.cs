/*
 * Base for creators that gate their aura on how many heroes of targetType are in battle.
 */
using UnityEngine;
using System.Collections.Generic;
using CmdType = CmdDefine.CmdType;

public abstract class CountHeroTypeAuraCreator : TeamAuraCreator {

    protected int typeAmount;

    public CharType targetType;
    public int typeThreshold;


    protected CountHeroTypeAuraCreator() { }

    /// <summary>
    /// Call this before reading typeAmount; only the size of the returned list is kept.
    /// </summary>
    protected void CountType()
    {
        List<HeroParam> hList = BattleData.Ins.HeroOfType(targetType);
        typeAmount = hList.Count;   //number of hero who fit type
    }

}
