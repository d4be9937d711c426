/*
 * Holds a magic type with an integer value and a percent.
 */
using UnityEngine;

public class MagicItem
{
	private MagicType m_skill;
	private int m_value;
	
	private float m_percent;
}
