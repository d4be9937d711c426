/*
 * Holds one weapon's own state (unique id, template id, devour progress, enchant slots) and
 * computes its stats on demand. Stats come from a template looked up by m_template in a static
 * storage shared by all weapons, plus enchant-stone bonuses looked up by m_id. Each template read
 * calls Check first so the storage is loaded lazily. Star indexes several config arrays at Star-1.
 * Ordering, equality and hashing use m_id alone, and WeaponData holds a list of these weapons.
 */
using UnityEngine;
using System.Collections.Generic;//CSharp List

//继承IEquatable是用于比较当前对象和同一类型的另一个对象是否相等，用于Equal方法
public class Weapon: System.IComparable<Weapon>, System.IEquatable<Weapon>
{
	//单把武器的数据信息
	//单把武器的唯一ID
	public int m_id;
	//武器模板ID
	public int m_template;
	//武器当前吞噬大小
	public int m_sharktime;
	//武器进化所需时间（通过吞噬多少来进化）
	public int m_evolvetime;
	//敌人id，-1为没有敌人
	public int[] slot_id;
	//该武器的附魔已经用掉的时间
	public int[] slot_usetime;
	//存放使用次数
	public int m_usecard;
    
    /// <summary>
    /// Static, so one storage is shared by every Weapon. It stays null until the first Check call.
    /// </summary>
    static StorageObject<WeaponTemplate> m_ws;
    static StorageObject<EnchantTemplate> m_es;

	public Weapon()
	{
	}

    public int HP
    {
	    get {
            Check();
		    // Base HP is template Param[0]. Flat HP enchant stones attached to this weapon's id
		    // are added on top.
		    return m_ws.GetAt(m_template).m_params.Param[0] + StonePlusValue(EnchantType.HP);
	    }
    }
    public int Attack
    {
	    get {
		    // Template Param[1] plus the devour-level bonus, truncated to int, then flat ATK
		    // stones are added.
		    return (int)GetAttack() + StonePlusValue(EnchantType.ATK);
	    }
    }

    public int Heal
    {
	    get {
            Check();
            return m_ws.GetAt(m_template).m_params.Param[2] + StonePlusValue(EnchantType.HEAL);
	    }
    }

    public int Critical
    {
	    get {
            Check();
            return m_ws.GetAt(m_template).m_params.Param[3];
	    }
    }

    public int Critical_DMG
    {
	    get {
            Check();
            return m_ws.GetAt(m_template).m_params.Param[4] + StonePlusValue(EnchantType.CRI);
	    }
    }

    public int TimePoint
    {
	    get {
            Check();
            return m_ws.GetAt(m_template).m_params.Param[5];
	    }
    }

    public int AngerPoint
    {
	    get {
            Check();
            return m_ws.GetAt(m_template).m_params.Param[6];
	    }
    }

    public int Star
    {
	    get {
		    return GetStar();
	    }
    }

    public CharAbility AllAbility
    {
        get{
		    CharAbility ch = new CharAbility(HP,Attack,Heal,Critical, Critical_DMG, TimePoint, AngerPoint, 0);
		    return ch;
        }
    }

    public CharAbility HalfAbility
    {
        get{
		    // Integer division truncates each value, so an HP of 101 becomes 50.
		    CharAbility ch = new CharAbility(HP/2,Attack/2,Heal/2,Critical/2, Critical_DMG/2, TimePoint/2, AngerPoint/2, 0);
		    return ch;
        }
    }
    
    public BindAtlas Altas
    {
	    get {
            Check();
            return m_ws.GetAt(m_template).m_describe.m_atlas;
	    }
    }

    public string Sprite
    {
	    get {
            Check();
            return m_ws.GetAt(m_template).m_describe.m_sprite;
	    }
    }
    
    public SpriteDescriber Desc
    {
	    get {
            Check();
            return m_ws.GetAt(m_template).m_describe;
	    }
    }

    public SpriteDescriber RaceSprite
    {
	    get {
            Check();
            return m_ws.GetAt(m_template).Race;
	    }
    }
    
    public CharRace Race
    {
	    get {
            Check();
            return m_ws.GetAt(m_template).m_raceLimit;
        }
    }

    public SpriteDescriber Name
    {
	    get {
            Check();
            return m_ws.GetAt(m_template).m_describe;
        }
    }
    
    public int CostValue
    {
	    get {
		    // Star 1 reads element 0. Star must be at least 1 and no larger than the config
		    // array's length.
		    return DataManager.Config.CutCostGame[Star-1];
	    }
    }

    public int SellPrice
    {
	    get {
		    return DataManager.Config.WeaponSellPrice[Star-1];
	    }
    }

    /// <summary>
    /// Returns how many slots hold an id other than -1, the same count as EnchantNum, not a yes/no
    /// answer.
    /// </summary>
    public int IsSlotEmpty()
    {
	    int count = 0;
	    foreach(int id in slot_id)
	    {
            if(id != -1)
                count++;
	    }
	    return count;
    }

    /// <summary>
    /// Each SharkIncrease entry is a tier of SharkRange levels, and each level costs that entry's
    /// amount of devour time. Example: with SharkIncrease [10,20], SharkRange 2 and m_sharktime 35,
    /// tier 0 takes 10 twice, leaving 15 at level 2. Tier 1 then stops because 15 &lt; 20, giving
    /// maxExp 20 and nowExp 15.
    /// </summary>
    public SharkDetailClass SharkDetail
    {
	    get {
            GameConfig gc = DataManager.Config;
            int getTime = m_sharktime;
            int mlevel = 0;
            SharkDetailClass sharkDetail = new SharkDetailClass();
            for(int i = 0 ; i < gc.SharkIncrease.Count; ++i)
            {

                for(int j = 0 ; j < gc.SharkRange; ++j)
                {
        
                    if(getTime >= gc.SharkIncrease[i])
                    {
                        getTime -= gc.SharkIncrease[i];
                        mlevel++;
                    }else{
        
                        sharkDetail.level = mlevel;
                        sharkDetail.maxExp = gc.SharkIncrease[i];
                        sharkDetail.nowExp = getTime;
                        sharkDetail.maxLevel = MaxLevel;
                        return sharkDetail;
                    }
                }
            }
            // Reached only when every tier is full. The level is then the number of entries times
            // SharkRange, progress is reported as 0, and the last increase is shown as the cap.
            sharkDetail.level = mlevel;
            sharkDetail.maxExp = gc.SharkIncrease[gc.SharkIncrease.Count - 1];
            sharkDetail.maxLevel = MaxLevel;
            sharkDetail.nowExp = 0;
            return sharkDetail;
	    }
    }

    public int MaxLevel
    {
	    get {
		    Check();
		    return m_ws.GetAt(m_template).MaxLevel;
	    }
    }

    public int EnchantNum
    {
	    get {
		    int count = 0;
		    foreach(int id in slot_id)
		    {
			    if(id != -1)
                    count++;
		    }
		    return count;
	    }
    }

    public int MaxEnchantNum
    {
	    get {
            return slot_id.Length;
	    }
    }

    public WeaponType WeaponImageType
    {
	    get {
            Check();
		    return m_ws.GetAt(m_template).m_weaponImageType;
	    }
    }

    /// <summary>
    /// A place of -1 means no slot was chosen, so the cost is 0.
    /// </summary>
    public int EnchantCost(int place)
    {
	    if(place == -1)
		    return 0;
	    GameConfig gc = DataManager.Config;
	    // Cost starts at the base plus a step for each past use of this slot. It is multiplied
	    // once per star above 1 and divided at the end. Example: base 100, step 10, 2 uses, factor
	    // 2, Star 3, div 10 gives 120*2*2=480, and 480/10=48.
	    int cost = gc.EnchantIniCost + gc.EnchantIncreaseTime * slot_usetime[place];
	    for(int i = 0; i < Star - 1; i++)
		    cost *= gc.EnchantIncreaseByStar;
	    cost /= gc.EnchantIncreaseDiv;
	    return cost;
    }

    float GetAttack()
    {
        Check();
        return m_ws.GetAt(m_template).m_params.Param[1] + ExtraAttack();
    }

    int GetStar()
    {
        Check();
        return m_ws.GetAt(m_template).m_Star;
    }
    
    public void Check()
    {
        if (m_ws == null)
        {
            m_ws = DataManager.instance.GetStorage<WeaponTemplateStorage>();
        }
    }

    /// <summary>
    /// Devour level times (Star + config base). Example: level 3, Star 2, base 1 adds 9 attack.
    /// </summary>
    public int ExtraAttack()
    {
	    return SharkDetail.level * (Star + DataManager.Config.WeaponSharkStarBase);
    }

    public int StonePlusValue(EnchantType et)
    {
	    if (m_es == null)
	    {
	        m_es = DataManager.instance.GetStorage<EnchantTemplateStorage>();
	    }
	    
	    // Only NUMBER-type stones of the given enchant type that are attached to this weapon id
	    // are summed here.
	    List<EnchantStone> stoneList = EnchantStoneManager.Ins.GetEnchantStoneInWeaponList(et , m_id , ValueType.NUMBER);
	    int num = 0;
	    
	    
	    foreach (EnchantStone stone in stoneList)
	    {
              // Each stone's value is cast to int before it is added, so each fraction is dropped
              // separately.
              num += (int)stone.m_value;
	    }
	    return num;
    }
    
    public float StoneTimeValue(EnchantType et)
    {
	    if (m_es == null)
	        m_es = DataManager.instance.GetStorage<EnchantTemplateStorage>();
	    
	    // PERCENT stones are kept apart from the flat stones used by StonePlusValue.
	    List<EnchantStone> stoneList = EnchantStoneManager.Ins.GetEnchantStoneInWeaponList(et, m_id, ValueType.PERCENT);
	    float num = 0.0f;
	    foreach (EnchantStone stone in stoneList)
	    {
	        num += (float)stone.m_value;
	    }
	    float to1 = 100;
	    // Returns a multiplier. Stones of 20 and 30 give 1.5, and no stones give 1.
	    return 1 + num/to1;
    }
    
    public int CompareTo(Weapon b)
    {
        // Sorting orders weapons by unique id only.
        return m_id.CompareTo(b.m_id);
    }

   /// <summary>
   /// 比较相等
   /// </summary>
    public bool Equals(Weapon other)
    {
        // Two Weapon objects with the same m_id compare equal even if their other fields differ.
        // GetHashCode below matches this.
        return m_id.Equals(other.m_id);
    }

    public override int GetHashCode()
    {
        return m_id.GetHashCode();
    }
    
    public bool CanEvolve()
    {
        // True only when devour time exactly equals the limit for this star. Less or more returns
        // false.
        return DataManager.Config.LimitSharkTime[Star-1] == m_sharktime;
    }
    
    public bool CanEnchant()
    {
        // Two or more slots can always be enchanted and zero slots never can. A single slot opens
        // only once devour time reaches the star's limit.
        if(slot_id.Length >= 2)
        {
            return true;
        }else if(slot_id.Length == 0)
        {
            return false;
        }else
        {
            if(m_sharktime == DataManager.Config.LimitSharkTime[Star-1])
            {
                return true;
            }else
            {
                return false;
            }
        }
    }

    public void ShowWeaponEnchantNum(List<GameObject> m_enchantObject , GameObject m_head)
    {
        int num = EnchantNum;
        // The header is hidden whenever enchanting is unavailable. The indicator objects are then
        // left as they were.
        if (!CanEnchant())
        {
            m_head.SetActive(false);
        }
        else
        {
            m_head.SetActive(true);
            // When every slot is filled, the fourth object is shown, so the list needs at least
            // four entries here.
            if (num == MaxEnchantNum)
            {
                m_enchantObject[0].gameObject.SetActive(false);
                m_enchantObject[1].gameObject.SetActive(false);
                m_enchantObject[2].gameObject.SetActive(false);
                m_enchantObject[3].gameObject.SetActive(true);
            }
            else
            {
                // Otherwise only the object at index EnchantNum is shown, marking how many slots
                // are filled.
                for (int i = 0; i < m_enchantObject.Count; i++)
                {
                    if (i == num)
                    {
                        m_enchantObject[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        m_enchantObject[i].SetActive(false);
                    }
                }
            }
        }
    }
}

/// <summary>
/// Serializable container for the weapon list.
/// </summary>
[System.Serializable]

public class WeaponData : ProtectData
{
	public List<Weapon> m_weapons;
	public WeaponData()
	{
		// Starts with an empty list, so callers can add weapons without a null check.
		m_weapons = new List<Weapon>();
	}
}
