using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Copies of a prefab under a parent, kept by id. Copies given back with NoUse are hidden and
/// used again by the next Produce.
/// </summary>
public class PrefabDict<T> : Dictionary<int, T> where T : Component
{
	GameObject parent;
	T prefab;
	Stack<T> spare = new Stack<T>();

	public void ReUse(GameObject parent, T prefab)
	{
		this.parent = parent;
		this.prefab = prefab;
	}

	/// <summary>
	/// A shown copy under id; a copy already under id is given back first.
	/// </summary>
	public T Produce(int id)
	{
		NoUse(id);
		T obj = spare.Count > 0 ? spare.Pop() : NGUITools.AddChild(parent, prefab.gameObject).GetComponent<T>();
		obj.gameObject.SetActive(true);
		this[id] = obj;
		return obj;
	}

	public void NoUse(int id)
	{
		T obj;
		if (TryGetValue(id, out obj))
		{
			Remove(id);
			obj.gameObject.SetActive(false);
			spare.Push(obj);
		}
	}

	public void ResetAll()
	{
		new List<int>(Keys).ForEach(NoUse);
	}

	public void Destroy()
	{
		ResetAll();
		foreach (T obj in spare)
		{
			if (obj != null)
			{
				Object.Destroy(obj.gameObject);
			}
		}
		spare.Clear();
	}
}
