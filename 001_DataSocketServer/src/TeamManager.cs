/*
 * Keeps the player's teams and battle team in a TeamData that is saved locally and kept in step
 * with the server by version. HandleVerSync compares the server's version with the stored SVN and
 * either asks for the party or marks the data synced. Both paths end by running onQueryParty.
 * Every team query goes through GetTeamSlot, which repairs missing or short lists in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TeamData : ProtectData
{
    public PartyPacket party;
    public int battleTeamId;
}

/// <summary>
/// The player's teams (Define.TEAM_MAX of Define.PARTNER_COUNT card ids, -1 for an empty place)
/// and the team taken into battle; saved to TeamData.dat.
/// </summary>
public class TeamManager : ProtectDataManager<TeamData>
{
    /// <summary>
    /// Run once the teams are known, from HandleVerSync or GetPartyResponse.
    /// </summary>
    [HideInInspector]
    public List<EventDelegate> onQueryParty = new List<EventDelegate>();

    static TeamManager m_instance = null;
    public static TeamManager Ins
    {
        get { return m_instance; }
    }

    void Awake()
    {
        if (m_instance == null)
        {
            // Only the first instance becomes Ins and loads the file; any later one is left
            // uninitialised.
            m_instance = this;
            dataFileName = "TeamData.dat";
            m_data = new TeamData();
            Load();
        }
    }

    void Start()
    {
        WebResponseDispatcher.Register("QueryPartyResponse", GetPartyResponse);
        WebResponseDispatcher.Register("ModPartyResponse", ModPartyResponse);
    }

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("QueryPartyResponse", GetPartyResponse);
        WebResponseDispatcher.UnRegister("ModPartyResponse", ModPartyResponse);
    }

    public override void AssignData(TeamData data)
    {
        // Copies field by field into the existing m_data instead of replacing the object.
        m_data.SVN = data.SVN;
        m_data.party = data.party;
        m_data.battleTeamId = data.battleTeamId;
    }

    /// <summary>
    /// The card ids of one team, made full-length with empty places when missing.
    /// </summary>
    public List<int> GetTeamSlot(int a_team)
    {
        List<int> slot;
        // Teams 0 to 3 use slot1 to slot4; any other value, negative or above 4, falls to slot5.
        // m_data.party must be non-null here.
        switch (a_team)
        {
            case 0: slot = m_data.party.slot1 = m_data.party.slot1 ?? new List<int>(); break;
            case 1: slot = m_data.party.slot2 = m_data.party.slot2 ?? new List<int>(); break;
            case 2: slot = m_data.party.slot3 = m_data.party.slot3 ?? new List<int>(); break;
            case 3: slot = m_data.party.slot4 = m_data.party.slot4 ?? new List<int>(); break;
            default: slot = m_data.party.slot5 = m_data.party.slot5 ?? new List<int>(); break;
        }
        // Pads with -1 so any index below Define.PARTNER_COUNT can be read or set; the padding
        // stays in the stored party.
        while (slot.Count < Define.PARTNER_COUNT)
            slot.Add(-1);
        return slot;
    }

    public void SetTeamMember(int a_team, int a_index, int a_cardId)
    {
        // a_index must be below the list's length, or the list indexer throws.
        GetTeamSlot(a_team)[a_index] = a_cardId;
    }

    /// <summary>
    /// The place of the card in the team, -1 when it is not there.
    /// </summary>
    public int IsInTeamBySlot(int a_team, int a_cardId)
    {
        return GetTeamSlot(a_team).IndexOf(a_cardId);
    }

    public bool IsInTeam(int a_cardId)
    {
        return GetCardIdInTeam().Contains(a_cardId);
    }

    public List<int> GetCardIdInTeam()
    {
        List<int> ids = new List<int>();
        for (int i = 0; i < Define.TEAM_MAX; ++i)
            ids.AddRange(GetTeamSlot(i).FindAll(x => x > 0));
        return ids;
    }

    public CharAbility GetTotalAbility(int a_team)
    {
        CharAbility total = new CharAbility();
        foreach (int id in GetTeamSlot(a_team))
        {
            // Empty places are skipped; each card's share comes from its CharAttr's TotalAbility.
            if (id > 0)
                total += CardManager.Ins.GetCard(id).GetCharAttr().TotalAbility;
        }
        return total;
    }

    public void SaveBattleTeam(int a_team)
    {
        m_data.battleTeamId = a_team;
        Save();
    }

    /// <summary>
    /// Sends the teams as they are now.
    /// </summary>
    public void ModRequest()
    {
        ModPartyRequest req = new ModPartyRequest();
        req.party = m_data.party;
        UnityWebRequest.Instance.Post(req);
        // Saved without waiting for the reply, so the local edit is kept whatever the server
        // answers.
        Save();
    }

    public void HandleVerSync(int a_ver)
    {
        // A different version means the stored party does not match the server's, so it is fetched
        // and GetPartyResponse finishes the sync. When the version matches, the listeners run only
        // the first time.
        if (m_data.SVN != a_ver)
        {
            UnityWebRequest.Instance.Post(new QueryPartyRequest());
        }
        else if (!IsSync)
        {
            IsSync = true;
            EventDelegate.Execute(onQueryParty);
        }
    }

    public void GetPartyResponse(string jsonText)
    {
        QueryPartyResponse res = JsonConverter.ToObject<QueryPartyResponse>(jsonText);
        m_data.SVN = res.SVN;
        m_data.party = res.party;
        IsSync = true;
        Save();
        EventDelegate.Execute(onQueryParty);
    }

    public void ModPartyResponse(string jsonText)
    {
        // Storing the server's new version keeps a later HandleVerSync with that number from
        // asking again.
        m_data.SVN = JsonConverter.ToObject<ModPartyResponse>(jsonText).SVN;
        Save();
    }
}
