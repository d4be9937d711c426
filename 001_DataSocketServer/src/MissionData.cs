/*
 * Serializable mission list with a sync time; the constructor makes the list non-null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MissionData : ProtectData{
	public List<MissionPacket> m_missions;
	public System.DateTime synctime;

	public MissionData(){
		m_missions = new List<MissionPacket>();
	}
}
