/*
 * Describes one sound entry: name, stop mode, loop and multi-music flags, in and out times, volume
 * and a bound audio clip; the storage loads all entries by ID when Init runs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


[Serializable]
public class SoundTemplate : TemplateObject
{
    public string m_name;
    public StopWay m_type;

    public bool m_loop;

    public bool m_multimusic;

    public float in_time;
    public float out_time;

    public float m_volume;

    public BindAudioClip m_audio;
}

public sealed class SoundTemplateStorage
    : StorageObject<SoundTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(SoundTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
