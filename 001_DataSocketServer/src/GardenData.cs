/*
 * Defines the saved garden state: a list of GardenPacket entries plus one GardenInfo of level,
 * sub-levels, experience, use counts and feedback times. Its per-area lists start with three
 * slots, which the manager fills as garden, orchard and archeology.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct GardenInfo
{
	public int Level;
	public List<int> subLevel;
	public List<int> subExp;
	public List<int> useCount;
	public int feedback_flag;
	public int garden_refresh;
	public List<DateTime> feedbackDate;
    
    public GardenInfo(int a_level)
    {
        Level = a_level;
        subLevel = new List<int>();
        subExp = new List<int>();
        useCount = new List<int>();
        feedback_flag = 0;
        garden_refresh = 0;
        feedbackDate = new List<DateTime>();

        for(int i = 0; i < 3; ++i)
        {
            subLevel.Add(0);
            subExp.Add(0);
            useCount.Add(0);
            // Feedback times stay DateTime.MinValue until an info reply sets them.
            feedbackDate.Add(DateTime.MinValue);
        }
    }
}

[Serializable]
public class GardenData : ProtectData {
	public List<GardenPacket> m_gardens;
	public GardenInfo m_info;
    
    public GardenData () : base() {
        m_gardens = new List<GardenPacket>();
        m_info = new GardenInfo(0);
	}
}
