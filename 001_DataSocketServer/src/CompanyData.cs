/*
 * Serializable save data holding owned players with their levels and owned equipment IDs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerData
{
	public int 			m_id;
	public int 			m_level;
}

[Serializable]
public class CompanyData : ProtectData
{
 	public List<PlayerData>		m_players;
	public List<int>			m_equip;
}
