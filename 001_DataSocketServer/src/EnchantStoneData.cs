/*
 * Serializable save data holding a list of enchant stones, created empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EnchantStoneData : ProtectData
{
	public List<EnchantStone>		m_enchantstones;

	public EnchantStoneData()
	{
		m_enchantstones					= new List<EnchantStone>();
	}
}
