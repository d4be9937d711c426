using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cache of loaded assets by path. PrepareThese loads what a request names from Resources and then
/// calls it back; loading ends inside that call, so no callback is ever left waiting.
/// </summary>
public class ResStore<T> where T : Object
{
    Dictionary<string, T> m_res = new Dictionary<string, T>();

    public Object GetRes(string a_path)
    {
        T res;
        m_res.TryGetValue(a_path, out res);
        return res;
    }

    public void PrepareThese(LoadResourceEvent a_evt)
    {
        foreach (string path in a_evt.m_assets)
        {
            if (m_res.ContainsKey(path) == false)
                // Resources paths carry no extension: "Atlas/Buff.prefab" loads "Atlas/Buff".
                m_res[path] = Resources.Load<T>(System.IO.Path.ChangeExtension(path, null));
        }
        if (a_evt.m_callback != null)
            a_evt.m_callback();
    }

    /// <summary>
    /// Drops a callback still waiting for its load; as loads finish at once, none is ever waiting.
    /// </summary>
    public void RemoveCallBack(LoadResourceEvent.CompleteCallback a_callback)
    {
    }
}
