/*
 * Chooses which live monsters an attack hits. DoMobHurt keeps the attack in thisAtk, filters the
 * shared alive list by target faith into candidates, then hurts every candidate or only the one
 * GetOne ranks first. GetOne scores each monster with a MobHurtOrder and sorts with
 * MobHurtCompare.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobHurtOrder
{
	public bool willDie = false;
	public int getDmg = 0;
	public MonsterUI mob;

	public MobHurtOrder(MonsterUI mob, AtkToMob atk)
	{
		this.mob = mob;
		if (atk == null)
		{
			getDmg = 0;
		}
		else
		{
			// The predicted damage comes from TestDmg; with no attack it is 0, so willDie then
			// holds only if mob.HP is already at most 0.
			getDmg = atk.TestDmg(mob);
		}
		willDie = getDmg >= mob.HP;
	}

	~MobHurtOrder()
	{
		mob = null;
	}
}

public class MonsterChooser  
{
	List<MonsterUI> aliveMobs;
	List<MonsterUI> candidates;
	List<MobHurtOrder> hurtList;
	AtkToMob thisAtk;

	public MonsterChooser(List<MonsterUI> aliveMobs)
	{
		this.aliveMobs = aliveMobs;
		candidates = new List<MonsterUI>();
		hurtList = new List<MobHurtOrder>();
	}

	~MonsterChooser()
	{
		aliveMobs = null;
		candidates.Clear();
		candidates = null;
		hurtList.Clear();
		hurtList = null;
	}

	public void DoMobHurt(AtkToMob atk)
	{
		candidates.Clear();
		thisAtk = atk;
		// FaithFilter reads thisAtk, so the attack must be stored before filtering.
		aliveMobs.ForEach(FaithFilter);	
		if (atk.TargetCount == AtkTargetCount.ALL)
		{
			candidates.ForEach(Hurt);
		}
		else
		{
			Hurt(GetOne(candidates));
		}
	}

	public MonsterUI GetOne()
	{
		return GetOne(aliveMobs);
	}

	MonsterUI GetOne (List<MonsterUI> mobList)
	{
		hurtList.Clear();
		// An empty list yields null, which Hurt then skips.
		if (mobList.Count == 0)
		{
			return null;
		}
		foreach (MonsterUI mob in mobList)
		{
			hurtList.Add(new MobHurtOrder(mob, thisAtk));
		}
		
		hurtList.Sort(new MobHurtCompare());
		return hurtList[0].mob;
	}

	private void FaithFilter (MonsterUI mob)
	{
		if (thisAtk.TargetFaith == HeroFaith.NONE)
		{
			candidates.Add (mob);
		}
		else
		{
			if (thisAtk.TargetFaith == mob.Faith)
			{
				candidates.Add(mob);
			}
		}
	}
	
	private void Hurt(MonsterUI mob)
	{
		if (mob != null)
		{
			mob.Hurt(thisAtk);
		}
	}
}
