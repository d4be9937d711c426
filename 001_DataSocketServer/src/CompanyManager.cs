/*
 * Singleton that loads, queries and saves owned players, with their levels, and owned equipment
 * IDs in CompanyData.dat.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompanyManager : ProtectDataManager<CompanyData>
{
	private static CompanyManager m_instance = null;
	public static CompanyManager Ins { get { return m_instance; } }

	void Awake ()
	{
		if (m_instance == null)
		{
			m_instance = this;
			dataFileName = "CompanyData.dat";

			m_data = new CompanyData ();
			Load ();

			// Any list still null after Load becomes an empty list, so the loops and Contains
			// calls below need no null checks.
			EnsureInit ();
		}
	}

	void EnsureInit ()
	{
		if (m_data.m_players == null)
			m_data.m_players = new List<PlayerData> ();

		if (m_data.m_equip == null)
			m_data.m_equip = new List<int> ();
	}

	public override void AssignData (CompanyData data)
	{
		m_data.m_players = data.m_players;
		m_data.m_equip = data.m_equip;
	}

	public List<int> OwnedPlayers ()
	{
		List<int> result = new List<int> ();
		foreach (PlayerData player in m_data.m_players)
			result.Add (player.m_id);

		return result;
	}

	public bool HavePlayer (int playerId)
	{
		foreach(PlayerData d in m_data.m_players)
		{
			if(d.m_id==playerId)
			{
				return true;
			}
		}

		return false;
	}

	public void AddPlayer (int playerId)
	{
		// Duplicates are ignored; a new player starts at level 1 and is saved at once.
		if (!HavePlayer (playerId)) 
		{
			PlayerData player = new PlayerData ();
			player.m_id = playerId;
			player.m_level = 1;

			m_data.m_players.Add (player);

			Save ();
		}
	}

	public void PlayerUpgrade (int playerId)
	{
		foreach (var player in m_data.m_players)
		{
			if (player.m_id == playerId)
			{
				player.m_level++;
			}
		}

		// Save runs even when no player matched the id.
		Save ();
	}

	public int GetPlayerLevel (int playerId)
	{
		foreach (var player in m_data.m_players)
		{
			if (player.m_id == playerId)
			{
				return player.m_level;
			}
		}

		// A player that is not owned reports level 0.
		return 0;
	}

	public bool HaveEquip (int equipId)
	{
		return m_data.m_equip.Contains (equipId);
	}

	public void AddEquip (int equipId)
	{
		if (!HaveEquip (equipId))
		{
			m_data.m_equip.Add (equipId);

			Save ();
		}
	}
		
	/// <summary>
	/// Sets the first matching player's level, or adds the player at that level; unlike the other
	/// changes, nothing is saved.
	/// </summary>
	public void ForTestSetPartner (int partnerId, int level)
	{
		foreach (var p in m_data.m_players)
		{
			if (p.m_id == partnerId)
			{
				p.m_level = level;
				return;
			}
		}

		// 沒有就補上
		var newPlayerData = new PlayerData ();
		newPlayerData.m_id = partnerId;
		newPlayerData.m_level = level;

		m_data.m_players.Add (newPlayerData);
	}
}
