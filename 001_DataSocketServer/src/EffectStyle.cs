/*
 * Holds two small data helpers: an attribute that turns three InitVector choices into constant,
 * minimum and maximum vectors, and a serializable float range that returns a random value on each
 * read.
 */
using UnityEngine;

/// <summary>
/// 范文件存储的初始值设置属性
/// </summary>
public class InitEVector3Attribute : PropertyAttribute
{
	public Vector3 m_const;
	public Vector3 m_min;
	public Vector3 m_max;

	public InitEVector3Attribute(InitVector constVal, InitVector min, InitVector max)
	{
		m_const = EnumToVector3(constVal);
		m_min = EnumToVector3(min);
		m_max = EnumToVector3(max);
	}

	private Vector3 EnumToVector3(InitVector ev)
	{
		switch (ev)
		{
			case InitVector.DOWN: return Vector3.down;
			// LARGE_ONE maps to (5, 5, 5); any value not listed falls through to Vector3.zero.
			case InitVector.LARGE_ONE: return Vector3.one * 5;
			case InitVector.LEFT: return Vector3.left;
			case InitVector.ONE: return Vector3.one;
			case InitVector.RIGHT: return Vector3.right;
			case InitVector.UP: return Vector3.up;
			case InitVector.ZERO: return Vector3.zero;
			case InitVector.BACKWARD: return Vector3.back;
		}

		return Vector3.zero;
	}
}

[System.Serializable]
public class RangeFloat
{
	public float m_min;
	public float m_max;

	public float CalcValue
	{
		get
		{
			// Reversed bounds are passed by ref to Utility.Swap, so reading the value can rewrite
			// the stored m_min and m_max; Random.Range on floats can return either bound.
			if (m_min > m_max)
			{
				Utility.Swap<float>(ref m_min, ref m_max);
			}

			return Random.Range(m_min, m_max);
		}
	}
}
