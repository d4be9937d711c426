using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attaches plugins (small objects that track taps, time and the like for a condition) under this
/// object. Each plugin type has a prefab, indexed by BattlePlugType; a subclass registers in
/// RegistInitial how each type's new object is set up from AttachPlug's arguments.
/// </summary>
public class PlugBuilder : MonoBehaviour
{
    public GameObject[] plugPrefabs;

    protected Dictionary<BattlePlugType, PlugInit> initialFunctions = new Dictionary<BattlePlugType, PlugInit>();
    List<GameObject> plugs = new List<GameObject>();

    protected virtual void Awake()
    {
        RegistInitial();
    }

    protected virtual void OnDestroy()
    {
        ClearAll();
        initialFunctions.Clear();
        plugs.Clear();
    }

    protected virtual void ClearAll() { }

    protected virtual void RegistInitial() { }

    public void AttachPlug(BattlePlugType type, params object[] others)
    {
        GameObject plugObj = Instantiate(plugPrefabs[(int)type]) as GameObject;
        plugObj.transform.parent = transform;
        plugObj.SetActive(true);
        plugs.Add(plugObj);

        PlugInit init;
        if (initialFunctions.TryGetValue(type, out init))
        {
            init(plugObj, others);
        }
    }

    public void DetachAllPlug()
    {
        foreach (GameObject plugObj in plugs)
        {
            Destroy(plugObj);
        }
        plugs.Clear();
    }
}
