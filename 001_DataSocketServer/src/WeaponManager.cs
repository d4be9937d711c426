/*
 * Keeps the player's weapon list in step with the server and persists it as a singleton
 * ProtectDataManager. On each call, HandleVerSync chooses a full download, a one-time checksum
 * query, or marking the data synced, based on template slot counts, the stored SVN and the checks
 * already made. Server responses arrive through handlers registered in Start and set a dirty flag.
 * UpdateDirty polls that flag once a second, then sorts, saves and notifies the onQueryWeapon
 * listeners, so several responses within one second lead to one save and one notification.
 * Conversion helpers copy fields between the stored Weapon and the WeaponPacket shapes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponManager : ProtectDataManager<WeaponData>
{
    public List<Weapon> m_weapon_list;

    public EventDelegate onQueryUpdateDictionary;

    /// <summary>
    /// This is public so that EventDelegate.Parameter in CheckParamDictionary can read it by name.
    /// </summary>
    [HideInInspector]
    public int m_checkID;

    /// <summary>
    /// Set once the checksum query has been sent, so HandleVerSync requests a checksum at most once
    /// per instance.
    /// </summary>
    private bool bCheckSum;

    /// <summary>
    /// Set by the response handlers and cleared by UpdateDirty when it acts on it.
    /// </summary>
    private bool m_bQueryWeaponDirty;

    private static WeaponManager m_instance;

    public static WeaponManager Ins
    {
        get
        {
            return m_instance;
        }
    }

    private void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            dataFileName = "WeaponData.dat";
            m_data = new WeaponData();
            Load();
        }
    }

    private void Start()
    {
        m_weapon_list = new List<Weapon>();
        WebResponseDispatcher.Register("QueryWeaponAllResponse", QueryWeaponAllResponse);
        WebResponseDispatcher.Register("QueryWeaponCheckSumResponse", WeaponCheckSumResponse);
        WebResponseDispatcher.Register("QuerySingleWeaponResponse", QuerySingleWeaponResponse);
        // UpdateDirty first runs after one second and then every second; OnDestroy cancels it and
        // unregisters the same three handlers.
        InvokeRepeating("UpdateDirty", 1f, 1f);
    }

    private void OnDestroy()
    {
        onQueryWeapon.Clear();
        onQueryWeapon = null;
        WebResponseDispatcher.UnRegister("QueryWeaponAllResponse", QueryWeaponAllResponse);
        WebResponseDispatcher.UnRegister("QueryWeaponCheckSumResponse", WeaponCheckSumResponse);
        WebResponseDispatcher.UnRegister("QuerySingleWeaponResponse", QuerySingleWeaponResponse);
        CancelInvoke("UpdateDirty");
    }

    private void UpdateDirty()
    {
        if (m_bQueryWeaponDirty)
        {
            m_bQueryWeaponDirty = false;
            // Sort uses Weapon's default comparison, so Weapon must be comparable. The listeners
            // run after the save and see the sorted list.
            m_data.m_weapons.Sort();
            Save();
            if (onQueryWeapon != null)
            {
                EventDelegate.Execute(onQueryWeapon);
            }
        }
    }

    public override void AssignData(WeaponData data)
    {
        // Only SVN and the weapon list are copied, and the list is shared by reference.
        m_data.SVN = data.SVN;
        m_data.m_weapons = data.m_weapons;
    }

    /// <summary>
    /// The checks run in order and only the first that applies acts. A weapon whose slot count
    /// differs from its template, or a stored SVN different from a_ver, forces a full download.
    /// Otherwise the first call posts a checksum query, and a later call, if not yet synced, sets
    /// IsSync and the dirty flag so listeners are notified.
    /// </summary>
    public void HandleVerSync(int a_ver)
    {
        if (!CheckWeapon())
        {
            QueryWeaponAllRequest request = new QueryWeaponAllRequest();
            UnityWebRequest.Instance.Post(request, true);
        }
        else if (m_data.SVN != a_ver)
        {
            QueryWeaponAllRequest allRequest = new QueryWeaponAllRequest();
            UnityWebRequest.Instance.Post(allRequest, true);
        }
        else if (!bCheckSum)
        {
            QueryWeaponCheckSumRequest checkSumRequest = new QueryWeaponCheckSumRequest();
            UnityWebRequest.Instance.Post(checkSumRequest, true);
            bCheckSum = true;
        }
        else if (!IsSync)
        {
            IsSync = true;
            m_bQueryWeaponDirty = true;
        }
    }

    private static StorageObject<WeaponTemplate> wts = null;

    /// <summary>
    /// Looks up each weapon's template by m_template and compares the slot_id length with the
    /// template's slot count. One mismatch returns false, and an empty list returns true. The
    /// storage is kept in a static field but fetched again on every call.
    /// </summary>
    public bool CheckWeapon()
    {
        wts = DataManager.instance.GetStorage<WeaponTemplateStorage>();

        foreach (Weapon w in m_data.m_weapons)
        {
            WeaponTemplate wt = wts.GetAt(w.m_template);
            if (w.slot_id.Length != wt.m_slot.Count)
            {
                return false;
            }
        }

        return true;
    }

    public void QueryWeaponAllResponse(string jsonText)
    {
        // The list is cleared before parsing, so an empty body or a response without a list leaves
        // no weapons but still sets the dirty flag. SVN is updated only when a list is present.
        IsSync = true;
        m_data.m_weapons.Clear();
        if (jsonText.Length > 0)
        {
            QueryWeaponAllCompressResponse queryWeaponAllResponse = JsonConverter.ToObject<QueryWeaponAllCompressResponse>(jsonText);
            if (queryWeaponAllResponse != null && queryWeaponAllResponse.list != null)
            {
                m_data.SVN = queryWeaponAllResponse.SVN;
                List<WeaponPacket> packets = new List<WeaponPacket>();
                foreach (CompressWeaponPacket packet in queryWeaponAllResponse.list)
                {
                    WeaponPacket wp = new WeaponPacket();
                    wp.ParseFromCompress(packet);
                    packets.Add(wp);
                }

                m_data.m_weapons = CovertToWeaponList(packets);
            }
        }
        m_bQueryWeaponDirty = true;
    }

    public void QuerySingleWeaponResponse(string jsonText)
    {
        // A remove_weapon of 0 or more names a weapon to delete. A negative value means the packet
        // carries a weapon that replaces any stored weapon with the same id, and its m_usecard is
        // passed to CheckParamDictionary. Save runs even when the body is empty or cannot be
        // parsed.
        if (jsonText.Length > 0)
        {
            QuerySingleWeaponResponse info = JsonConverter.ToObject<QuerySingleWeaponResponse>(jsonText);
            if (info != null)
            {
                m_data.SVN = info.SVN;
                if (info.remove_weapon >= 0)
                {
                    m_data.m_weapons.RemoveAll((Weapon content) => content.m_id == info.remove_weapon);
                }
                else
                {
                    m_data.m_weapons.RemoveAll((Weapon content) => content.m_id == info.weapon.m_id);
                    m_data.m_weapons.Add(CovertToWeapon(info.weapon));
                    CheckParamDictionary(info.weapon.m_usecard);
                }
                m_bQueryWeaponDirty = true;
            }
        }
        Save();
    }

    public void WeaponCheckSumResponse(string jsonText)
    {
        // Rebuilds JSON from the local SVN and weapons and adds a space after every colon and
        // comma, including any inside string values. It then compares the MD5 of that text with
        // the server's checksum. A mismatch starts a full download, and a match marks the data
        // synced.
        if (jsonText.Length > 0)
        {
            QueryWeaponCheckSumResponse item = JsonConverter.ToObject<QueryWeaponCheckSumResponse>(jsonText);
            QueryWeaponAllResponse weaponPacket = new QueryWeaponAllResponse();
            weaponPacket.SVN = m_data.SVN;
            weaponPacket.list = CovertToWeaponPacketList(m_data.m_weapons);
            string json = JsonConverter.ToJson(weaponPacket);
            json = json.Replace(":", ": ");
            json = json.Replace(",", ", ");
            if (item.checksum != MD5Utility.CalculateHash(json))
            {
                QueryWeaponAllRequest item2 = new QueryWeaponAllRequest();
                UnityWebRequest.Instance.Post(item2, true);
            }
            else
            {
                IsSync = true;
                m_bQueryWeaponDirty = true;
            }
        }
    }

    /// <summary>
    /// With ShowEquiped false, returns a new list of the weapons whose m_usecard is -1. With true,
    /// it returns the stored list itself.
    /// </summary>
    public List<Weapon> GetWeaponList(bool ShowEquiped = true)
    {
        if (ShowEquiped)
        {
            return m_data.m_weapons;
        }
        return m_data.m_weapons.FindAll((Weapon content) => content.m_usecard == -1);
    }

    public Weapon GetWeapon(int a_id)
    {
        // Returns null when no weapon has that id.
        return m_data.m_weapons.Find((Weapon content) => content.m_id == a_id);
    }

    #region 資料對轉

    /// <summary>
    /// Copies field by field. The slot_id array is shared with the packet, not duplicated.
    /// </summary>
    public List<Weapon> CovertToWeaponList(List<WeaponPacket> weaponpackets)
    {
        List<Weapon> weapons = new List<Weapon>();
        foreach (WeaponPacket wp in weaponpackets)
        {
            Weapon w = new Weapon();

            w.m_id = wp.m_id;
            w.m_template = wp.m_template;
            w.m_sharktime = wp.m_sharktime;
            w.m_evolvetime = wp.m_evolvetime;
            w.slot_id = wp.slot_id;
            w.slot_usetime = wp.slot_usetime;
            w.m_usecard = wp.m_usecard;

            weapons.Add(w);
        }
        return weapons;
    }

    public Weapon CovertToWeapon(WeaponPacket weaponpacket)
    {
        Weapon w = new Weapon();

        w.m_id = weaponpacket.m_id;
        w.m_template = weaponpacket.m_template;
        w.m_sharktime = weaponpacket.m_sharktime;
        w.m_evolvetime = weaponpacket.m_evolvetime;
        w.slot_id = weaponpacket.slot_id;
        w.slot_usetime = weaponpacket.slot_usetime;
        w.m_usecard = weaponpacket.m_usecard;

        return w;
    }

    /// <summary>
    /// The checksum check uses this to rebuild its payload, so any field this copy leaves out or
    /// changes alters the hash.
    /// </summary>
    public List<WeaponPacket> CovertToWeaponPacketList(List<Weapon> weapons)
    {
        List<WeaponPacket> weaponpackets = new List<WeaponPacket>();
        foreach (Weapon w in weapons)
        {
            WeaponPacket wp = new WeaponPacket();

            wp.m_id = w.m_id;
            wp.m_template = w.m_template;
            wp.m_sharktime = w.m_sharktime;
            wp.m_evolvetime = w.m_evolvetime;
            wp.slot_id = w.slot_id;
            wp.slot_usetime = w.slot_usetime;
            wp.m_usecard = w.m_usecard;

            weaponpackets.Add(wp);
        }
        return weaponpackets;
    }

    #endregion

    #region 武器背包更新

    /// <summary>
    /// UpdateDirty runs these after each save of a changed list; OnDestroy empties the list and
    /// sets it to null.
    /// </summary>
    public List<EventDelegate> onQueryWeapon = new List<EventDelegate>();

    /// <summary>
    /// Stores id in m_checkID. For any id other than -1, and only when a listener is set, it binds
    /// the listener's first parameter to read m_checkID from this object by name and runs it, so
    /// that listener must already have at least one parameter slot.
    /// </summary>
    public void CheckParamDictionary(int id)
    {
        m_checkID = id;
        if (id != -1 && onQueryUpdateDictionary != null)
        {
            EventDelegate.Parameter item = new EventDelegate.Parameter(this, "m_checkID");
            onQueryUpdateDictionary.parameters[0] = item;
            onQueryUpdateDictionary.Execute();
        }
    }

    #endregion

    #region 武器背包滿人相關

    public bool IsOverWeaponSize( int a_newWeaponCount = 0 )
    {
       // Compares the current count plus incoming weapons with purchased space plus the default
       // size. For example, with 48 weapons, 2 incoming, WeaponSize 20 and WEAPON_SIZE_DEFAULT 30,
       // it checks whether 50 is greater than 50, which gives false.
       return  m_data.m_weapons.Count + a_newWeaponCount > UserProfileManager.Ins.WeaponSize + Define.WEAPON_SIZE_DEFAULT;
    }

    public bool IsMaxWeaponSize()
    {
        // Returns true once purchased plus default capacity reaches or passes WEAPON_SIZE_LIMIT.
        return ( UserProfileManager.Ins.WeaponSize + Define.WEAPON_SIZE_DEFAULT ) >= Define.WEAPON_SIZE_LIMIT;
    }

    #endregion

}
