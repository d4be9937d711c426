/*
 * Builds a vertical column of donate rows from the clan mission templates whose type is DONATE. It
 * reuses the rows made by earlier Apply calls and instantiates more from the m_donateUnit prefab
 * only when the list grows. Awake must run before Apply, because it fetches the template storage
 * and creates the row list. Each row gets this view, so a donate check goes back through
 * DoDonateCheck to m_manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ClanDonateView : MonoBehaviour
{
    public ClanDonateManager m_manager;
    public GameObject m_donateUnit;

    public int m_startHeight;
    public int m_unitHeight;

    StorageObject<ClanMissionTemplate> m_cmStore;
    List<ClanMissionTemplate> m_donateList;
    List<ClanDonateUnit> m_unitList;

    void Start()
    {

    }

    void Awake()
    {
        m_cmStore = DataManager.instance.GetStorage<ClanMissionTemplateStorage>();

        if(m_unitList == null)
        {
            m_unitList = new List<ClanDonateUnit>();
        }
    }
    
    void Update()
    {

    }

    public void Apply()
    {
        int count = 0;
        m_donateList = m_cmStore.GetAll().FindAll(x => x.m_clanMissionType == ClanMissionType.DONATE);
        // List.Sort with no argument orders the templates by ClanMissionTemplate's own comparison.
        m_donateList.Sort();

        foreach(ClanMissionTemplate template in m_donateList)
        {
            if(m_unitList.Count > count)
                m_unitList[count].Apply(template);
            else
            {
                GameObject obj = Instantiate(m_donateUnit) as GameObject;

                ClanDonateUnit unit = obj.GetComponents<ClanDonateUnit>()[0];

                unit.transform.parent = transform;
                unit.transform.localScale = Vector3.one;

                unit.View = this;

                // New rows stack downward by count. With m_startHeight 200 and m_unitHeight 50,
                // the third row (Count 2) sits at y 100.
                unit.transform.localPosition = (m_startHeight - (m_unitHeight * m_unitList.Count)) * Vector3.up;

                unit.Apply(template);

                m_unitList.Add(unit);
            }

            ++count;
        }
    }

    public void DoDonateCheck(ClanMissionTemplate template)
    {
        m_manager.DoDonateCheck(template);
    }
}
