using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Message board of one enum: handlers are written under a note and called with the note's
/// arguments. Handlers are kept per enum type, so they stay when a scene object (such as PSCaller)
/// takes over as the instance. Handlers are called even while the object is inactive. The board is
/// locked, since executors erase their handlers from their finalizers.
/// </summary>
public class EnumEventListener<T> : MonoBehaviour
{
    public delegate void NoteCallback(params object[] objs);

    static EnumEventListener<T> ins;
    static Dictionary<T, NoteCallback> notes = new Dictionary<T, NoteCallback>();

    /// <summary>
    /// The scene's listener, or a new one on its own object when the scene has none.
    /// </summary>
    public static EnumEventListener<T> Ins
    {
        get
        {
            lock (notes)
            {
                if (ins == null)
                {
                    ins = new GameObject(typeof(T).Name).AddComponent<EnumEventListener<T>>();
                }
                return ins;
            }
        }
    }

    void Awake()
    {
        ins = this;
    }

    void OnDestroy()
    {
        if (ins == this)
        {
            ClearAll();
            ins = null;
        }
    }

    protected virtual void ClearAll()
    {
        lock (notes)
        {
            notes.Clear();
        }
    }

    public void WriteNote(T note, NoteCallback callback)
    {
        lock (notes)
        {
            NoteCallback old;
            notes.TryGetValue(note, out old);
            notes[note] = old + callback;
        }
    }

    public void EraseNote(T note, NoteCallback callback)
    {
        lock (notes)
        {
            NoteCallback old;
            if (notes.TryGetValue(note, out old))
            {
                notes[note] = old - callback;
            }
        }
    }

    /// <summary>
    /// Handlers added or erased during the call take effect from the next call.
    /// </summary>
    public virtual void Call(T note, params object[] objs)
    {
        NoteCallback call;
        lock (notes)
        {
            notes.TryGetValue(note, out call);
        }
        if (call != null)
        {
            call(objs);
        }
    }
}
