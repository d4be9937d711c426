using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class WeaponTemplate : TemplateObject
{
    public SpriteDescriber m_describe;
    public SpriteDescriber Race;
    public WeaponType m_weaponImageType;
    public CharRace m_raceLimit;
    public int m_Star;
    public int MaxLevel;
    public CharAbility m_params;
    public List<SlotType> m_slot;
}

public sealed class WeaponTemplateStorage
    : StorageObject<WeaponTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(WeaponTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}

/// <summary>
/// An empty non-generic subclass, so its fields can be serialized by Unity versions that skip
/// generic field types.
/// </summary>
[Serializable]
public class BindWeaponTemplate
    : BindTemplateObject<WeaponTemplate>
{
}
