/*
 * Describes one shop entry: the target and cost types with their amounts, VIP, friend and clan
 * limits, a daily purchase amount and hidden begin and end date strings. Ordering and equality
 * both use only the ID, so sorting a list of entries puts them in ID order.
 */
using UnityEngine;
using System.Collections;
using System;

public class ShopTemplate : TemplateObject, IComparable<ShopTemplate>, IEquatable<ShopTemplate>
{
    public bool m_bEnable;
    public int TagIndex;
    public SpriteDescriber m_name;
    
    //目标类型 & 量
    public ShopTargetType m_targetType;
    public int m_targetValue;
    public int m_targetAdditionValue;
    
    //消耗类型 & 量 
    public CoinDef m_costType;
    public int m_costValue;

    public int m_vipLimit;
    public int m_friendLimit;
    public int m_clanLimit;
    public int m_amountDay;      // 今天可以购买的数量
    public bool canChargeByVip;
    public int sort;

    [HideInInspector]
    public string m_beginDate;
    [HideInInspector]
    public string m_endDate;


    public int CompareTo(ShopTemplate b)
    {
        return ID.CompareTo(b.ID);
    }

    /// <summary>
    /// Two entries with the same ID are equal here even if every other field differs.
    /// </summary>
    public bool Equals(ShopTemplate other)
    {
        return ID.Equals(other.ID);
    }
};



public sealed class ShopTemplateStorage
    : StorageObject<ShopTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(ShopTemplate);
    }

    public System.Collections.IEnumerator Init()
    {
        yield return LoadSetting();
    }

};
