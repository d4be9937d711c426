/*
 * Keeps the player's enchant stones in a locally saved EnchantStoneData and keeps it in step with
 * the server. Awake loads the file and Start registers four response handlers. HandleVerSync
 * compares the server version with the stored one and then requests the full list, requests a
 * checksum once, or only marks the data synced. Full, single-stone and per-template replies
 * rewrite m_data.m_enchantstones, run onQueryEnchantStone and save. The checksum reply builds
 * full-list JSON from local data and hashes it to decide whether a full reload is needed, while
 * the Get methods filter that one list by slot, type, weapon or id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnchantStoneManager : ProtectDataManager<EnchantStoneData> 
{
	private static EnchantStoneManager m_instance = null;
	public List<EnchantStone> m_enchantstone_list;
	public bool m_fortest = false;
    /// <summary>
    /// Set when the checksum request is sent, not when its reply arrives, so a later HandleVerSync
    /// with an unchanged version skips straight to the synced branch.
    /// </summary>
    private bool bCheckSum = false;

    /// <summary>
    /// Runs after full, single, template and matching-checksum updates; OnDestroy clears it and
    /// sets it to null, which is why every call site checks for null first.
    /// </summary>
    public List<EventDelegate> onQueryEnchantStone = new List<EventDelegate>();

	public static EnchantStoneManager Ins
	{
		get
		{
			return m_instance;
		}
	}

	void Awake()
	{
		// Only the first instance sets the file name, creates empty data and loads it; any later
		// instance holds no data of its own.
		if (m_instance == null)
		{
			m_instance = this;

            dataFileName = "EnchantStoneData.dat";
            base.m_data = new EnchantStoneData();
            Load();
		}
	}

	void Start () {
		m_enchantstone_list = new List<EnchantStone>();
		WebResponseDispatcher.Register("QueryEnchantStoneAllResponse", QueryEnchantStoneAllResponse);
        WebResponseDispatcher.Register("QueryEnchantStoneCheckSumResponse", QueryEnchantStoneCheckSumResponse);
        WebResponseDispatcher.Register("QuerySingleEnchantStoneResponse", QuerySingleEnchantStoneResponse);
        WebResponseDispatcher.Register("QueryEnchantStoneTemplateResponse", QueryEnchantStoneTemplateResponse);

    }

    /// <summary>
    /// Takes the SVN and the list reference from the given data, so that list object itself becomes
    /// the live list rather than a copy of its items.
    /// </summary>
    public override void AssignData(EnchantStoneData data)
    {
        base.m_data.SVN = data.SVN;
        base.m_data.m_enchantstones = data.m_enchantstones;
    }

    /// <summary>
    /// Three stages keyed on a_ver: a different SVN fetches everything, an equal SVN asks for a
    /// checksum once, and after that an equal SVN only marks the data synced and notifies listeners
    /// the first time. Example: with local SVN 4, the first call with 4 posts the checksum request;
    /// the next call with 4 sets IsSync if it is still false.
    /// </summary>
    public void HandleVerSync(int a_ver)
    {
        if (m_data.SVN != a_ver)
        {
            QueryEnchantStoneAllRequest request = new QueryEnchantStoneAllRequest();
            UnityWebRequest.Instance.Post<QueryEnchantStoneAllRequest>(request , true);
        }
        else if( !this.bCheckSum )
        {
            // Check sum equal.
            QueryEnchantStoneCheckSumRequest request = new QueryEnchantStoneCheckSumRequest();
            UnityWebRequest.Instance.Post<QueryEnchantStoneCheckSumRequest>(request, true);
            bCheckSum = true;
        }
        else if (!IsSync)
        {
            IsSync = true;

            if (onQueryEnchantStone != null)
            {
                EventDelegate.Execute(this.onQueryEnchantStone);
            }
        }
    }

    public void QueryEnchantStoneAllResponse(string jsonText)
    {
        // Clear empties the list object held at this point, including any reference handed out by
        // GetEnchantStoneList, before anything is parsed; a reply with a list then puts a new list
        // object in its place, so earlier holders end up with an empty list.
        m_data.m_enchantstones.Clear();
        if (jsonText.Length > 0)
        {
            QueryEnchantStoneAllResponse response = JsonConverter.ToObject<QueryEnchantStoneAllResponse>(jsonText);
            if (response != null)
            {
                if (response.list != null)
                {
                    m_data.SVN = response.SVN;
                    // This replaces the list object, so a list obtained earlier from
                    // GetEnchantStoneList(SlotType.ALL, true) keeps the old contents.
                    m_data.m_enchantstones = CovertToEnchantStoneList(response.list);
                }
            }
        }

        // Reached even for empty text or a reply without a list, so listeners still run and the
        // emptied list is saved with its SVN unchanged.
        IsSync = true;

        if (onQueryEnchantStone != null)
        {
            EventDelegate.Execute(this.onQueryEnchantStone);
        }

        Save();
    }

    public void QuerySingleEnchantStoneResponse(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            QuerySingleEnchantStoneResponse response = JsonConverter.ToObject<QuerySingleEnchantStoneResponse>(jsonText);
           
            if (response != null)
            {
                m_data.SVN = response.SVN;

                // A non-negative remove_enchant is a stone id to delete; otherwise the reply's
                // stone replaces any stone with the same id and ends up at the end of the list.
                if (response.remove_enchant >= 0)
                {

                    m_data.m_enchantstones.RemoveAll(delegate(EnchantStone content)
                    {
                        return content.m_id == response.remove_enchant;
                    });
                }
                else
                {
                    m_data.m_enchantstones.RemoveAll(delegate(EnchantStone content)
                    {
                        return content.m_id == response.enchant.m_id;
                    });

                    m_data.m_enchantstones.Add(CovertToEnchant(response.enchant));
                }

                if (onQueryEnchantStone != null)
                {
                    EventDelegate.Execute(this.onQueryEnchantStone);
                }

                Save();
            }
        }
        Save();
    }

    public void QueryEnchantStoneTemplateResponse(string jsonText)
    {
        if (jsonText.Length > 0)
        {

            QueryEnchantStoneTemplateResponse response = JsonConverter.ToObject<QueryEnchantStoneTemplateResponse>(jsonText);
            if (response != null)
            {
                m_data.SVN = response.SVN;

                // Here remove_enchant is compared with m_template, so one removal drops every
                // stone of that template.
                if (response.remove_enchant >= 0)
                {

                    m_data.m_enchantstones.RemoveAll(delegate(EnchantStone content)
                    {
                        return content.m_template == response.remove_enchant;
                    });
                }
                else
                {
                    // Only the first entry's template decides what is removed. Example: local
                    // stones 1 and 2 have template 7 and the reply lists stones 2 and 5 of
                    // template 7, so 1 and 2 are removed and then 2 and 5 are appended.
                    m_data.m_enchantstones.RemoveAll(delegate(EnchantStone content)
                    {
                        return content.m_template == response.enchant_list[0].m_template;
                    });

                    m_data.m_enchantstones.AddRange(CovertToEnchantStoneList(response.enchant_list));
                }

                if (onQueryEnchantStone != null)
                {
                    EventDelegate.Execute(this.onQueryEnchantStone);
                }

                Save();

            }
        }
        Save();
    }


    public void QueryEnchantStoneCheckSumResponse(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            QueryEnchantStoneCheckSumResponse response = JsonConverter.ToObject<QueryEnchantStoneCheckSumResponse>(jsonText);

            // Puts local data into the same shape as a full-list reply, so the checksum is
            // compared against what a full reply would carry.
            QueryEnchantStoneAllResponse tgResponse = new QueryEnchantStoneAllResponse();
            tgResponse.SVN = m_data.SVN;
            tgResponse.list = CovertToEnchantStonePacketPacketList(m_data.m_enchantstones);

            string TargetJson = JsonConverter.ToJson<QueryEnchantStoneAllResponse>(tgResponse);
            // Adds a space after every colon and comma, including any inside string values, so
            // {"SVN":4,"list" becomes {"SVN": 4, "list". The hash matches only if the server
            // hashed text spaced the same way.
            TargetJson = TargetJson.Replace(":", ": ");
            TargetJson = TargetJson.Replace(",", ", ");

            // A mismatch posts a full request instead of marking the data synced; that request's
            // reply then sets IsSync.
            if (response.checksum != MD5Utility.CalculateHash(TargetJson))
            {
                QueryEnchantStoneAllRequest request = new QueryEnchantStoneAllRequest();
                UnityWebRequest.Instance.Post<QueryEnchantStoneAllRequest>(request, true);
            }
            else
            {
                IsSync = true;

                if (onQueryEnchantStone != null)
                {
                    EventDelegate.Execute(this.onQueryEnchantStone);
                }
            }
            
        }

    }

    /// <summary>
    /// equiped true means every stone, equipped or not. False keeps only unequipped stones
    /// (m_weapon == -1). SlotType.ALL with true returns the live list itself; every other branch
    /// returns a new list.
    /// </summary>
    public List<EnchantStone> GetEnchantStoneList(SlotType m_type = SlotType.ALL , bool equiped = true)
    {
        if (m_type == SlotType.ALL)
        {
            if (equiped)
            {
                return m_data.m_enchantstones;
            }
            else
            {
                return m_data.m_enchantstones.FindAll(x => x.m_weapon == -1);
            }
        }
        else
        {
            if (equiped)
            {
                return m_data.m_enchantstones.FindAll(x => x.Slot == m_type);
            }
            else
            {
                return m_data.m_enchantstones.FindAll(x => x.Slot == m_type && x.m_weapon == -1);
            }
        }
    }

    /// <summary>
    /// Works like GetEnchantStoneList but keys on EncahantType, with NONE meaning any type. Because
    /// equiped defaults to false, a call with no arguments returns only unequipped stones in a new
    /// list; NONE with true returns the live list.
    /// </summary>
    public List<EnchantStone> GetEnchantStoneListByEnchantType(EnchantType m_type = EnchantType.NONE, bool equiped = false)
    {
        if (m_type == EnchantType.NONE)
        {
            if (equiped)
            {
                return m_data.m_enchantstones;
            }
            else
            {
                return m_data.m_enchantstones.FindAll(x => x.m_weapon == -1);
            }
        }
        else
        {
            if (equiped)
            {
                return m_data.m_enchantstones.FindAll(x => x.EncahantType == m_type);
            }
            else
            {
                return m_data.m_enchantstones.FindAll(x => x.EncahantType == m_type && x.m_weapon == -1);
            }
        }
    }

    /// <summary>
    /// Returns a new list of the stones on weaponid whose enchant type and value type both match;
    /// since unequipped stones carry m_weapon -1, passing -1 lists free stones of that kind.
    /// </summary>
    public List<EnchantStone> GetEnchantStoneInWeaponList(EnchantType m_enchanttype, int weaponid, ValueType m_valuetype)
    {
        return m_data.m_enchantstones.FindAll(x => x.m_weapon == weaponid && x.EncahantType == m_enchanttype && x.ValueType == m_valuetype);
    }


    /// <summary>
    /// Linear search by id that returns the element type's default when no stone matches.
    /// </summary>
    public EnchantStone GetEnchantStone(int a_id)
    {
        return m_data.m_enchantstones.Find(delegate(EnchantStone content)
         {
             return content.m_id == a_id;
         });
    }

    public EnchantStone CovertToEnchant(EnchantStonePacket enchantpacket)
    {
        EnchantStone enchantstone = new EnchantStone()
        {
            m_id = enchantpacket.m_id,
            m_template = enchantpacket.m_template,
            m_weapon = enchantpacket.m_weapon,
            m_value = enchantpacket.m_value,
            m_count = enchantpacket.m_count,
        };
        return enchantstone;
    }

    /// <summary>
    /// Builds new stone objects in the order of enchantpackets, so later changes to the stones do
    /// not touch the packets.
    /// </summary>
    public List<EnchantStone> CovertToEnchantStoneList(List<EnchantStonePacket> enchantpackets)
    {
        List<EnchantStone> enchantstones = new List<EnchantStone>();

        foreach (EnchantStonePacket enchantpacket in enchantpackets)
        {
            EnchantStone enchantstone = new EnchantStone();

            enchantstone.m_id = enchantpacket.m_id;
            enchantstone.m_template = enchantpacket.m_template;
            enchantstone.m_weapon = enchantpacket.m_weapon;
            enchantstone.m_value = enchantpacket.m_value;
            enchantstone.m_count = enchantpacket.m_count;

            enchantstones.Add(enchantstone);
        }

        return enchantstones;
    }

    /// <summary>
    /// Reverses CovertToEnchantStoneList. The final Sort orders packets by EnchantStonePacket's
    /// default comparison, so the checksum JSON does not depend on the order in which stones were
    /// added locally.
    /// </summary>
    public List<EnchantStonePacket> CovertToEnchantStonePacketPacketList(List<EnchantStone> stones)
    {
        List<EnchantStonePacket> enchantstones = new List<EnchantStonePacket>();

        foreach (EnchantStone content in stones)
        {
            EnchantStonePacket enchantstone = new EnchantStonePacket();

            enchantstone.m_id = content.m_id;
            enchantstone.m_template = content.m_template;
            enchantstone.m_weapon = content.m_weapon;
            enchantstone.m_value = content.m_value;
            enchantstone.m_count = content.m_count;

            enchantstones.Add(enchantstone);
        }

        enchantstones.Sort();

        return enchantstones;
    }

    /// <summary>
    /// Unregisters the same four names and delegates that Start registered.
    /// </summary>
    void OnDestroy()
    {
        this.onQueryEnchantStone.Clear();
        this.onQueryEnchantStone = null;
        WebResponseDispatcher.UnRegister("QueryEnchantStoneAllResponse", QueryEnchantStoneAllResponse);
        WebResponseDispatcher.UnRegister("QueryEnchantStoneCheckSumResponse", QueryEnchantStoneCheckSumResponse);
        WebResponseDispatcher.UnRegister("QuerySingleEnchantStoneResponse", QuerySingleEnchantStoneResponse);
        WebResponseDispatcher.UnRegister("QueryEnchantStoneTemplateResponse", QueryEnchantStoneTemplateResponse);
	}
}
