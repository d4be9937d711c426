using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using NW;
#endif

//For Hero Faith Attrbute
[Serializable]
public class GrowUpSlope
{
    public float[] m_slope = new float[7];
}

[Serializable]
public class AtkEffectInfo
{
#if UNITY_EDITOR
    [Node]
#endif
    public int EffId;
#if UNITY_EDITOR
    [Node]
#endif
    public List<int> HurtEffGroup;
#if UNITY_EDITOR 
    [Node]
#endif
    public int HurtEffId
    {
        get
        {
            if (HurtEffGroup != null && HurtEffGroup.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, HurtEffGroup.Count);
                return HurtEffGroup[index];
            }

            return 0;
        }
    }
}

[Serializable]
public class PassiveSkillShowSetting
{
#if UNITY_EDITOR
    [DefaultValue(-150, 0)]
#endif
    public Vector2 pos = new Vector2(-150, 0);
#if UNITY_EDITOR
    [Node(Min = 1)]
#endif
    public float scale = 1;
}

[Serializable]
public class PlayerTemplate : CharTemplate
{
    public float m_scale = 1;

    public int m_iconImage;
    public int m_cost;
    public int m_InBorn;
    [LabelName("主动技能", 3)]
    public List<BindSkillTemplate> m_bind_activeSkill;
    [LabelName("被动组合", 7)]
    public BindPassiveIndexTemplate m_bind_supportSkillGroup;
    [LabelName("英雄特性", 0)]
    public BindFavEffectTemplate m_bind_favEffect;
    public CharAbility m_initAbility;

    [LabelName("成长基数", 8)]
    public GrowUpSlope m_growUpSlope;

    [LabelName("普通攻击", 11)]
    public HeroAttackAnim m_atkAnim;//Anim
    [LabelName("普攻绑定", 11)]
    public AtkEffectInfo m_atkInfo;//Eff

    [LabelName("技能攻击", 12)]
    public HeroSkillAnim m_skillAnim;//Anim
    [LabelName("技能绑定：Info为第三索引", 12)]
    public int skillEffectId;
    public HeroSkillInfo skillInfo;

    [LabelName("技能等待", 13)]
    public float waitSkill = 3f;

    public CharType m_charType;
    public CharRace m_race;

    public int m_skSound = -1;
    
    [LabelName("技能显示", 14)]
    public PassiveSkillShowSetting m_passiveShowSetting;

    public SkillTemplate GetActiveSkill(int skillLv)
    {
        if (m_bind_activeSkill.Count <= skillLv)
            return null;
        return m_bind_activeSkill[skillLv].Get();
    }
    public PassiveSkillTemplate GetSupportSkill(int skillLv)
    {
        if (m_bind_supportSkillGroup.Get() == null)
            return null;

        return m_bind_supportSkillGroup.Get().GetAt(skillLv);
    }

    public CharAbility GetFavEffect(int a_index)
    {
        if (m_bind_favEffect == null || m_bind_favEffect.Get() == null || m_bind_favEffect.Get().m_effect.Count <= a_index)
            return new CharAbility();

        return m_bind_favEffect.Get().m_effect[a_index];
    }
}

public sealed class PlayerTemplateStorage
    : StorageObject<PlayerTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(PlayerTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
};

[Serializable]
public class BindPlayerTemplate
    : BindTemplateObject<PlayerTemplate>
{
};
