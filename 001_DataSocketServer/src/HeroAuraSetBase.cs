/*
 * Holds auras keyed by group id and drives their life. Add inserts or replaces an aura and
 * launches it. The AURA_NEXT_ROUND event runs PastRound to age each aura, and DUMP_GAME saves each
 * aura's tracer. Removals asked for during a round are queued and applied after the loop.
 * RegistEvent must be called for these events to reach the set, and the finalizer unregisters
 * both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CmdType = CmdDefine.CmdType;


public class HeroAuraSet
{
    /// <summary>
    /// One aura per group id; a later Add with the same id replaces the earlier one.
    /// </summary>
    protected Dictionary<string, HeroAura> m_auras = new Dictionary<string, HeroAura>();
    /// <summary>
    /// Group ids waiting for DoRemove, so m_auras is not changed while it is being enumerated.
    /// </summary>
    List<string> m_removeList = new List<string>();

    public HeroAuraSet() { }
    ~HeroAuraSet()
    {
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.AURA_NEXT_ROUND, PastRound);
		EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.DUMP_GAME, DumpAura);
		
        m_auras.Clear();
        m_auras = null;
    }

    /// <summary>
    /// Needed once after creation; without it, PastRound and DumpAura are never called by the
    /// events.
    /// </summary>
    public void RegistEvent()
    {
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.AURA_NEXT_ROUND, PastRound);
		EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.DUMP_GAME, DumpAura);
    }
	
	public bool HasAura(string groupId)
	{
		return m_auras.ContainsKey(groupId);
	}

    /// <summary>
    /// An id already in use is overwritten. Only an active old aura gets Cancel, so its End runs
    /// before the new one can Begin. An old aura still in its delay is dropped without Cancel.
    /// </summary>
    public void Add(HeroAura aura)
    {
        string groupId = aura.GroupId;
        if (m_auras.ContainsKey(groupId))
        {
            HeroAura oldOne = m_auras[groupId];
            if (oldOne.IsActive)
            {
                //old one is buff and active, must cancel it first.
                m_auras[groupId].Cancel();
            }

            m_auras[groupId] = aura;    //(override)replace old one with new one
        }
        else
        {
            m_auras.Add(groupId, aura);
        }

        // The aura needs this back-reference to queue or perform its own removal when it expires.
        aura.AuraSet = this;
        aura.Launch();
    }

    /// <summary>
    /// Cancels and drops the aura only when both the group id and its tag id match; a missing id or
    /// another tag does nothing.
    /// </summary>
    public void ForceCancel(string groupId, string tagId)       //skill name
    {
        if (m_auras.ContainsKey(groupId) && m_auras[groupId].TagId == tagId)
        {
            HeroAura aura = m_auras[groupId];
            aura.Cancel();
            m_auras.Remove(groupId);
            aura = null;
        }
    }

    /// <summary>
    /// Only queues the id; the entry stays in m_auras until the next DoRemove, after the current
    /// PastRound loop.
    /// </summary>
    public void WaitRemove(string groupId)
    {
        m_removeList.Add(groupId);
    }

    /// <summary>
    /// Removes at once, together with anything already queued.
    /// </summary>
    public void Remove(string groupId)
    {
        m_removeList.Add(groupId);
        DoRemove();
    }

    /// <summary>
    /// The event arguments are ignored. Each aura ticks first, and expired ones are removed after
    /// the loop, since changing a Dictionary during foreach makes the enumeration throw.
    /// </summary>
    public void PastRound(params object[] objs)
    {
        foreach(HeroAura aura in m_auras.Values)
        {
            aura.PastRound();
        }

        DoRemove();
    }

    /// <summary>
    /// Removing an id that is not present does nothing, so duplicate ids in the queue are harmless.
    /// </summary>
    void DoRemove()
    {
        foreach (string groupId in m_removeList)
        {
            m_auras.Remove(groupId);
        }
        m_removeList.Clear();

    }

    /// <summary>
    /// True as soon as any aura reports IsBuff, whether it is active yet or not.
    /// </summary>
    public bool HasBuff()
    {
        foreach (HeroAura aura in m_auras.Values)
        {
            if (aura.IsBuff()) return true;
        }

        return false;
    }

    /// <summary>
    /// Each aura's tracer is refreshed with its current rounds and custom data before BattleRecover
    /// saves it; an aura without a tracer passes null.
    /// </summary>
    void DumpAura(params object[] objs)
    {
        foreach (HeroAura aura in m_auras.Values)
		{
			BattleRecover.Ins.SaveHeroAuraTracer(aura.GetTracer());
		}
	}
}

/// <summary>
/// Aura set that also holds numeric bonuses: heroParams indexed by HeroParamDef, atkMobRankPct by
/// MonsterRank and atkMobCursedPct by MobAuraType.
/// </summary>
[System.Serializable]
public class HeroParamAuraSet : HeroAuraSet
{
    public float[] heroParams;
    public float[] atkMobRankPct;   //atk increase rate by rank
    public float[] atkMobCursedPct; //atk increase rate by special aura

    public HeroParamAuraSet() //init several array
    {
        // These lengths bound the enum values used as indexes below: 8 parameters, 3 ranks and 22
        // monster aura types.
        heroParams = new float[8];
        atkMobRankPct = new float[3];
        atkMobCursedPct = new float[22];

        Utility.InitArray(heroParams, 0.0f);
        Utility.InitArray(atkMobRankPct, 0.0f);
        Utility.InitArray(atkMobCursedPct, 0.0f);

    }

    ~HeroParamAuraSet()
    {
        heroParams = null;
        atkMobRankPct = null;
        atkMobCursedPct = null;
    }

    public float Param(HeroParamDef def)
    {
        return heroParams[(int)def];
    }

    /// <summary>
    /// Example: ATK 10, an elite rank bonus of 20 and one matching curse bonus of 5 give 35.
    /// </summary>
    public float AddAtkPct(MonsterUI mob)
    {
        return Param(HeroParamDef.ATK) + RankAddUp(mob.Rank) + CurseAddUp(mob.AuraMgr);
    }

    /// <summary>
    /// Now only have attack Elite and BOSS (and normal = 0 for safe)
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    float RankAddUp(MonsterRank rank)
    {
        return atkMobRankPct[(int)rank];
    }


    /// <summary>
    /// Treats index i as MobAuraType i and sums the slots whose aura type the monster carries; with
    /// none it returns 0.
    /// </summary>
    float CurseAddUp(MobAuraManager auraMgr)
    {
        float pct = 0f;
        for (int i = 0; i < atkMobCursedPct.Length; ++i)
        {
            MobAuraType type = (MobAuraType)i;
            if (auraMgr.HasAura(type))
            {
                pct += atkMobCursedPct[i];
            }
        }

        return pct;
    }				

}
