/*
 * Base for creators that gate their aura on how many heroes of one race are in battle.
 */
using UnityEngine;
using System.Collections.Generic;
using CmdType = CmdDefine.CmdType;

public abstract class CountHeroRaceAuraCreator : TeamAuraCreator {

    protected int raceAmount;

    public CharRace race;
    public int raceThreshold;


    protected CountHeroRaceAuraCreator() { }

    /// <summary>
    /// Call this before reading raceAmount; only the size of the returned list is kept.
    /// </summary>
    protected void CountRace()
    {
        List<HeroParam> hList = BattleData.Ins.HeroOfRace(race);
        raceAmount = hList.Count;
    }

}
