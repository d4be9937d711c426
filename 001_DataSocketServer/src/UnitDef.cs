/*
 * Declares unlock conditions, stage, mission, weapon, slot and skill enums, and small serializable
 * structs for lists, dialogue lines, effect lists, skill pools and gifts.
 */
using System.Collections.Generic;
using UnityEngine;

public enum UnlockCond 
{
    MAX_HEIGHT,
    MAX_DISTANCE,
    MAX_SPEED,

    TOTAL_DISTANCE,

    TOTAL_GET_GAME_COIN,

    COUNT_BATTLE_PLAY,
    COUNT_GOTO_HEAVEN,

    COUNT_PLAYER,

    COUNT_EQUIP,

    COUNT_TOUCH_ELEMENT,

    COUNT_TOUCH_ELEMENT_ONE_GAME,
}
/// <summary>
/// Wraps a list in a struct so lists of lists can be serialized, as VecListList does; Unity doesn't
/// serialize nested lists directly.
/// </summary>
[System.Serializable]
public struct VecList
{
    /// <summary>
    /// A default value has a null list until assigned or deserialized.
    /// </summary>
    public List<Vector2> list;
}
[System.Serializable]
public struct VecListList
{
    public List<VecList> list;
}
[System.Serializable]
public struct FloatList
{
    public List<float> list;
}

/// <summary>
/// Members on one line still number from 0 in order: EVERYDAY is 0, EVERYDAYRESET 4.
/// </summary>
[System.Serializable]
public enum StageStyle
{
    EVERYDAY, MAINSTAGE, EVERYWEEK, BYDATE, EVERYDAYRESET
}

[System.Serializable]
public enum StageType
{
    DEFAULT, BigStage, LittleStage
}

[System.Serializable]
public enum MissionOpenType
{
    EVERYDAY, NORMAL, EVENT, FROM_START
}

[System.Serializable]
public enum LimitType
{
    NONE, COST, JOB, HP
}

[System.Serializable]
public struct NewbieAnimatorEvent
{
    public NewbieAnimatorParamType m_type;
    public string m_paramName;
    public int param;
}
public enum NewbieAnimatorParamType
{
    Int, Bool, Trigger
} 


[System.Serializable]
public enum WeaponType
{
    SWORD, SHIELD, STAFF, MAGIC, LANTERN
}

[System.Serializable]
public struct TalkSentence
{
    public string head;
    public string text;
    public DesName talkText;
}

public enum RandomItemType
{
    STONE, EVOLVE
}

[System.Serializable]
public enum SlotType
{
    ALL, EMPTY, TRIANGLE, CIRCLE
}

[System.Serializable]
public enum SkillType
{
    NONE, Skill1
}

/// <summary>
/// Holds an id with two integer bounds, low and up.
/// </summary>
[System.Serializable]
public struct SkillPoolUnit
{
    public int id;
    public int low;
    public int up;
}

[System.Serializable]
public struct GhostEffect
{
    public List<int> m_effects;
}

[System.Serializable]
public struct RankEffect
{
    public string name;
    public List<int> m_effects;
}

[System.Serializable]
public struct GiftCoinDef
{
    public CoinDef m_type;
    public int m_value;
}

[System.Serializable]
public struct Glows
{
    /// <summary>
    /// Uses the seven-member ParamDef, not HeroParamDef.
    /// </summary>
    public ParamDef type;
    public int value;
}

[System.Serializable]
public struct GlowsList
{
    public List<Glows> m_list;
}

[System.Serializable]
public struct IndexToCashItem
{
    public int index;
    public string itemName;
}
