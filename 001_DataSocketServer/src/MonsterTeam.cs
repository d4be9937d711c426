using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The monster slots of the battle: sets up a wave in them, hands hero attacks to the living
/// monsters and keeps the player's lock-on order.
/// </summary>
public class MonsterTeam : MonoBehaviour
{
    private static MonsterTeam m_instance = null;
    public static MonsterTeam Ins
    {
        get { return m_instance; }
    }

    /// <summary>
    /// The scene's monster slots; the index is the monster's position.
    /// </summary>
    public List<MonsterUI> m_mobs;

    List<MonsterUI> waveMobs = new List<MonsterUI>();
    List<MonsterUI> aliveMobs = new List<MonsterUI>();
    List<MonsterUI> lockedMobs = new List<MonsterUI>();
    MonsterChooser chooser;

    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
        }
        chooser = new MonsterChooser(aliveMobs);
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
        chooser = null;
    }

    /// <summary>
    /// Puts the wave's monsters in the first slots, in order, shows them (each with its talents and
    /// preemptive acts; a monster that dies stops acting) and hides the other slots.
    /// </summary>
    public void InitWave(List<WaveMonsterInfo> wave)
    {
        CancelLockOn();
        waveMobs.Clear();
        for (int i = 0; i < m_mobs.Count; ++i)
        {
            if (i < wave.Count)
            {
                m_mobs[i].InitMonster(i, wave[i]);
                m_mobs[i].onDead = mob => mob.GoDie();
                m_mobs[i].AnimBorn();
                m_mobs[i].DoPreemptiveAction();
                waveMobs.Add(m_mobs[i]);
            }
            else
            {
                m_mobs[i].Hide();
            }
        }
    }

    /// <summary>
    /// Refreshed on every read; the chooser works on the same list.
    /// </summary>
    public List<MonsterUI> AllAliveMob
    {
        get
        {
            RefreshAlive();
            return aliveMobs;
        }
    }

    void RefreshAlive()
    {
        aliveMobs.Clear();
        aliveMobs.AddRange(waveMobs.FindAll(mob => mob.Alive));
    }

    public bool AnyMobDead
    {
        get { return waveMobs.Exists(mob => !mob.Alive); }
    }

    /// <summary>
    /// Whether a monster of this wave, living or not, is still in its acts.
    /// </summary>
    public bool AnyMobActing
    {
        get { return waveMobs.Exists(mob => mob.DoingAction); }
    }

    /// <summary>
    /// Null when no monster of this wave stands at pos.
    /// </summary>
    public MonsterUI GetMobByPos(int pos)
    {
        return waveMobs.Find(mob => mob.PosId == pos);
    }

    /// <summary>
    /// Brings the wave's dead monsters back with full HP.
    /// </summary>
    public void Reborn()
    {
        waveMobs.FindAll(mob => !mob.Alive).ForEach(mob => mob.Reborn());
    }

    /// <summary>
    /// The living monster an attack goes to first (see MobHurtCompare); null when none lives.
    /// </summary>
    public MonsterUI SelectOneTarget()
    {
        RefreshAlive();
        return chooser.GetOne();
    }

    /// <summary>
    /// Hits the living monsters the attack aims at and shows the damage.
    /// </summary>
    public void ReceiveAtkDisplay(AtkToMob atk)
    {
        RefreshAlive();
        chooser.DoMobHurt(atk);
        atk.DisplayDmg();
    }

    /// <summary>
    /// Adds the monster to the lock-on order; with more than one, each shows its number.
    /// </summary>
    public void SelectLockOn(MonsterUI mob)
    {
        lockedMobs.Add(mob);
        if (lockedMobs.Count == 1)
        {
            mob.OnlyOneLockOn();
            return;
        }
        for (int i = 0; i < lockedMobs.Count; ++i)
        {
            lockedMobs[i].SetLockOnOrder(i + 1);
        }
    }

    public void CancelLockOn()
    {
        lockedMobs.ForEach(mob => mob.HideLockOn());
        lockedMobs.Clear();
    }
}
