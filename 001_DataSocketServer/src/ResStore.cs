using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cache of loaded assets by path. Requests given to PrepareThese are loaded from Resources on the
/// next frame and then called back; a callback removed before that is not called.
/// </summary>
public class ResStore<T> : MonoBehaviour where T : Object
{
    Dictionary<string, T> m_res = new Dictionary<string, T>();
    List<LoadResourceEvent> m_waiting = new List<LoadResourceEvent>();

    public Object GetRes(string a_path)
    {
        T res;
        m_res.TryGetValue(a_path, out res);
        return res;
    }

    public void PrepareThese(LoadResourceEvent a_evt)
    {
        m_waiting.Add(a_evt);
    }

    public void RemoveCallBack(LoadResourceEvent.CompleteCallback a_callback)
    {
        m_waiting.RemoveAll(e => e.m_callback == a_callback);
    }

    void Update()
    {
        List<LoadResourceEvent> evts = m_waiting;
        m_waiting = new List<LoadResourceEvent>();
        foreach (LoadResourceEvent e in evts)
        {
            foreach (string path in e.m_assets)
            {
                if (m_res.ContainsKey(path) == false)
                    // Resources paths carry no extension: "Atlas/Buff.prefab" loads "Atlas/Buff".
                    m_res[path] = Resources.Load<T>(System.IO.Path.ChangeExtension(path, null));
            }
            if (e.m_callback != null)
                e.m_callback();
        }
    }
}
