/*
 * A stat with a base value, a flat bonus and a percentage, recomputed after each change as
 * init*pct/100+ex. For example, init 50, AddPct(20), AddEx(5) gives 50*120/100+5 = 65.
 */
using UnityEngine;

public class ParamBase
{
	float m_init;
	float m_ex;
	float m_pct;
	float m_result;

	public ParamBase(float init)
	{
		m_init = init;
		m_result = init;
		m_ex = 0.0f;
		m_pct = 100.0f;
		
	}
	
	public float Val
	{
		get{return m_result;}
	}
	
	public void AddEx(float ex)
	{
		m_ex += ex;
		CalcResult();
	}
	
	public void AddPct(float pct)
	{
		m_pct += pct;
		CalcResult();
	}
	
	void CalcResult()
	{
		m_result = m_init*m_pct/100.0f+m_ex;
	}
}
