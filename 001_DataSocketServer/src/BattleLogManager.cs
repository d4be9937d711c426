/*
 * Tracks the stage, friend, wave list and statistic id of the current battle in a singleton
 * persisted through ProtectDataManager. GoBattle records the selected stage and friend, builds a
 * prepare request from the team's slots and posts it. PrepareBattleResponse, registered in Start,
 * stores the returned waves, saves, keeps the request as lastReq and switches to the battle scene.
 * lastReq lets the same battle be posted again through GoLastBattle until it is used or cancelled.
 * Both newbie paths skip the server request and fill in the battle data directly before starting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BattleLog : ProtectData
{
    public int LittleStageId;
    public int FriendId;
    public int CustomAP;
    public List<int> WaveIds;

    public bool speedUp;
    public int statisticId;

    public BattleLog()
    {
        LittleStageId = 0;
        // FriendId and CustomAP default to -1 rather than 0; NewbieBattle also resets FriendId to
        // -1.
        FriendId = -1;
        CustomAP = -1;
        speedUp = false;
    }
}

public class DropData
{
    public DropType m_type;
    public int m_id;
    public int count;
    public int randomvalue;
}

public class BattleLogManager : ProtectDataManager<BattleLog>
{
    private static BattleLogManager m_instance = null;

    public static BattleLogManager Ins
    {
        get
        {
            return m_instance;
        }
    }

    /// <summary>
    /// This is the stage chosen for the next battle. It is copied into the saved LittleStageId only
    /// when GoBattle or a newbie path runs.
    /// </summary>
    private int battle_id;

    public int BattleID
    {
        get
        {
            return battle_id;
        }
        set
        {
            battle_id = value;
        }
    }

    public int FriendID
    {
        get
        {
            return m_data.FriendId;
        }
    }

    public int CustomAP
    {
        get
        {
            return m_data.CustomAP;
        }
        set
        {
            m_data.CustomAP = value;
        }
    }

    public List<int> lastClickID = null;
    public int nowClickID;

    public bool newFlag = false;
    public int statisticId;

    public bool bAd = false;

    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            dataFileName = "BattleLog.dat";
            m_data = new BattleLog();
            Load();
            EnsureInit();
        }
    }

    void Start()
    {
        // Clears both pending requests before the response handler is hooked up.
        tempReq = null;
        lastReq = null;
        WebResponseDispatcher.Register("PrepareBattleResponse", PrepareBattleResponse);
    }

    private void EnsureInit()
    {
        if (m_data.WaveIds == null)
        {
            m_data.WaveIds = new List<int>();
        }
    }

    public override void AssignData(BattleLog data)
    {
        m_data.LittleStageId = data.LittleStageId;
        m_data.WaveIds = data.WaveIds;
        m_data.CustomAP = data.CustomAP;
        m_data.FriendId = data.FriendId;

        m_data.speedUp = data.speedUp;
        m_data.statisticId = data.statisticId;
        // statisticId is written both into m_data and into the public field, so the field matches
        // what was loaded.
        statisticId = data.statisticId;
    }

    public int LittleStageId
    {
        get
        {
            return m_data.LittleStageId;
        }
    }

    /// <summary>
    /// friend must not be null, because its id and template are read directly. GoBattle itself does
    /// not call Save; the new LittleStageId and FriendId are saved when PrepareBattleResponse
    /// arrives. tempReq holds the request until that response moves it into lastReq.
    /// </summary>
    public void GoBattle(int teamId,FriendPacket friend)
    {
        TeamManager.Ins.SaveBattleTeam(teamId);

        m_data.LittleStageId = battle_id;
        m_data.FriendId = friend.id;

        PrepareBattleRequest request = new PrepareBattleRequest();
        request.stageid = battle_id;
        request.friendID = friend.id;
        request.friendTemplate = friend.template;

        List<int> teamSlot = TeamManager.Ins.GetTeamSlot(teamId);
        for (int i = 0; i < teamSlot.Count; ++i)
        {
            request.AddHero(teamSlot[i]);
        }
        tempReq = request;
        {
            UnityWebRequest.Instance.Post(request, true);
        }
    }

    public bool HasNextBattle
    {
        get
        {
            return null != lastReq;
        }
    }

    /// <summary>
    /// Call this only when HasNextBattle is true, because lastReq is posted as is. Its response
    /// sets lastReq again from tempReq, which still holds the last request GoBattle built.
    /// </summary>
    public void GoLastBattle()
    {
        UnityWebRequest.Instance.Post(lastReq, true);
        lastReq = null;
    }

    public void CancelLastBattle()
    {
        lastReq = null;
    }

    PrepareBattleRequest tempReq;
    PrepareBattleRequest lastReq;

    /// <summary>
    /// The server's waves and statisticId replace the stored ones and are saved before the battle
    /// starts. Copying tempReq into lastReq makes this request available for GoLastBattle.
    /// </summary>
    public void PrepareBattleResponse(string jsonText)
    {
        PrepareBattleResponse response = JsonConverter.ToObject<PrepareBattleResponse>(jsonText);
        m_data.WaveIds = response.wavelist;
        statisticId = response.statisticId;
        m_data.statisticId = response.statisticId;

        Save();

        lastReq = tempReq;

        StartBattle();
    }

    /// <summary>
    /// Sets up the first newbie stage from config values with no server round trip and no Save, and
    /// forces battle team 0.
    /// </summary>
    public void NewbieBattle()
    {
        battle_id = DataManager.Config.NewbieFirstStage;
        m_data.LittleStageId = DataManager.Config.NewbieFirstStage;
        m_data.WaveIds = DataManager.Config.NewbieFirstWaves;
        m_data.FriendId = -1;
        TeamManager.Ins.m_data.battleTeamId = 0;
        StartBattle();
    }

    /// <summary>
    /// Works like NewbieBattle but takes the stage, waves and friend from the caller. The wave list
    /// is stored by reference.
    /// </summary>
    public void NewbieBattle2(int a_stageId,List<int> a_waveid,int a_friendid)
    {
        battle_id = a_stageId;
        m_data.LittleStageId = a_stageId;
        m_data.WaveIds = a_waveid;
        m_data.FriendId = a_friendid;
        TeamManager.Ins.m_data.battleTeamId = 0;

        StartBattle();
    }

    public void StartBattle()
    {
        IntervalCamera.Instance.stageName = "Battle";
        IntervalCamera.Instance.SetEnable(true, true);
    }

    private void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("PrepareBattleResponse", PrepareBattleResponse);
    }

    #region 遊戲加速設定

    /// <summary>
    /// Setting this saves at once, while the other battle fields are saved only by
    /// PrepareBattleResponse.
    /// </summary>
    public bool SpeedUp
    {
        get
        {
            return m_data.speedUp;
        }
        set
        {
            m_data.speedUp = value;
            Save();
        }
    }

    #endregion
}
