using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resuming a battle the app left: the battle's state is dumped into a protected file, and at the
/// next login the player may pick it up (Begin) or drop it (Finish). While DoRecover is set, the
/// heroes' cooldowns and the monsters' HP and rounds are read back from the dump.
/// </summary>
public class BattleRecover
{
    /// <summary>
    /// What is dumped: lists indexed by team or monster position, and the auras' tracers.
    /// </summary>
    public class RecoverData
    {
        public List<int> cdRounds = new List<int>();
        public List<int> mobHPs = new List<int>();
        public List<int> mobRounds = new List<int>();
        public List<AuraTracer> heroAuras = new List<AuraTracer>();
        public List<MobAuraTracer> mobAuras = new List<MobAuraTracer>();
    }

    public RecoverData data = new RecoverData();

    bool doRecover;
    ProtectedFile file = new ProtectedFile();

    static BattleRecover ins;
    public static BattleRecover Ins { get { return ins ?? (ins = new BattleRecover()); } }

    string FileName
    {
        get { return Application.persistentDataPath + "/BattleRecover.dat"; }
    }

    public bool DoRecover { get { return doRecover; } }

    public bool CanDoRecover()
    {
        return file.hasFile(FileName);
    }

    /// <summary>
    /// Reads the dump back and turns recovering on.
    /// </summary>
    public void Begin()
    {
        data = (RecoverData)file.DeserializeObject(file.LoadXML(FileName), typeof(RecoverData));
        doRecover = true;
    }

    /// <summary>
    /// Turns recovering off and deletes the dump.
    /// </summary>
    public void Finish()
    {
        doRecover = false;
        data = new RecoverData();
        if (CanDoRecover())
        {
            System.IO.File.Delete(FileName);
        }
    }

    public void SetCDRound(int teamPosId, ref int cdRound)
    {
        Read(data.cdRounds, teamPosId, ref cdRound);
    }

    public void SetMobHP(int posIdx, ref int hp)
    {
        Read(data.mobHPs, posIdx, ref hp);
    }

    public void SetMobRound(int posIdx, ref int round)
    {
        Read(data.mobRounds, posIdx, ref round);
    }

    /// <summary>
    /// Adds an aura to the dump and writes it; an aura without a tracer (null) is skipped.
    /// </summary>
    public void SaveHeroAuraTracer(AuraTracer tracer)
    {
        if (tracer != null)
        {
            data.heroAuras.Add(tracer);
            Write();
        }
    }

    public void SaveMobAuraTracer(MobAuraTracer tracer)
    {
        if (tracer != null)
        {
            data.mobAuras.Add(tracer);
            Write();
        }
    }

    static void Read(List<int> list, int idx, ref int val)
    {
        if (idx >= 0 && idx < list.Count)
        {
            val = list[idx];
        }
    }

    void Write()
    {
        file.CreateXML(FileName, file.SerializeObject(data, typeof(RecoverData)));
    }
}
