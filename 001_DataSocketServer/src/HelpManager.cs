/*
 * Shows a paged help panel whose pages come from TipTemplateStorage, exposed through a static Ins
 * set by the first instance to wake. Each page is drawn by reusing pooled sprite and label objects
 * made from two prefabs; the pools grow on demand and surplus entries are hidden. Paging wraps
 * around at both ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HelpManager : MonoBehaviour
{
    static HelpManager m_instance = null;
    /// <summary>
    /// Set in Awake by the first instance and cleared in OnDestroy only by that same instance.
    /// </summary>
    public static HelpManager Ins
    {
        get
        {
            return m_instance;
        }
    }

    public SpriteNumberEx m_curPage;
    public SpriteNumberEx m_maxPage;

    public GameObject m_tipUnitPrefab;
    public GameObject m_tipUnitPrefab2;

    public GameObject m_tipPanel;

    private int m_totalTip;
    private int m_curIndex;


    /// <summary>
    /// Pooled objects parented under m_tipPanel and reused across pages. They are destroyed in
    /// OnDestroy.
    /// </summary>
    private List<BindAtlasLoader> m_tipAtlas = new List<BindAtlasLoader>();
    private List<SetLabelString> m_tipLabel = new List<SetLabelString>();
	void Awake ()
    {
        if(m_instance == null)
        {
            m_instance = this;
        }
	}
	
    void Start()
    {
        // The tip count read here is the divisor in SetTip, so Start must run before any page is
        // shown.
        m_totalTip = DataManager.instance.GetStorage<TipTemplateStorage>().Count;
        m_maxPage.Number = m_totalTip;
        m_curIndex = 0;
        SetTip(m_curIndex);
    }

    public void Open(int a_index)
    {
        SetTip(a_index);
        m_tipPanel.SetActive(true);
    }

    public void Close()
    {
        m_tipPanel.SetActive(false);
    }

    void OnDestroy()
    {
        for(int i = 0; i < m_tipAtlas.Count; ++i)
        {
            if(m_tipAtlas[i] && m_tipAtlas[i].gameObject)
            {
                Destroy(m_tipAtlas[i].gameObject);
            }
        }
        m_tipAtlas.Clear();
        m_tipAtlas = null;

        for (int i = 0; i < m_tipLabel.Count; ++i)
        {
            if (m_tipLabel[i] && m_tipLabel[i].gameObject)
            {
                Destroy(m_tipLabel[i].gameObject);
            }
        }
        m_tipLabel.Clear();
        m_tipLabel = null;

        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    /// <summary>
    /// m_curIndex may step past either end, and SetTip wraps it back into range.
    /// </summary>
    public void OnNext()
    {
        SetTip(++m_curIndex);
    }

    public void OnPre()
    {
        SetTip(--m_curIndex);
    }

    private void SetTip(int a_index)
    {
        // Adding m_totalTip before the modulo handles stepping back from page 0. With 5 tips, -1
        // becomes 4 and 5 becomes 0. This holds for indexes down to -m_totalTip.
        m_curIndex = (a_index + m_totalTip) % m_totalTip;
        // The page number shown to the user is 1-based.
        m_curPage.Number = m_curIndex + 1;
        TipTemplate tip = DataManager.instance.GetStorage<TipTemplateStorage>().GetAt(m_curIndex);
        int i = 0;
        foreach (TipSpriteContent temp in tip.m_content)
        {
            if (m_tipAtlas.Count <= i)
            {
                GameObject obj2 = Instantiate(m_tipUnitPrefab) as GameObject;
                obj2.transform.parent = m_tipPanel.transform;
                obj2.transform.localRotation = Quaternion.identity;
                BindAtlasLoader tipUnit = obj2.GetComponent<BindAtlasLoader>();
                m_tipAtlas.Add(tipUnit);
            }
            m_tipAtlas[i].gameObject.SetActive(true);
            // Pixel-perfect sizing is used only when the tip gives no explicit size, and a
            // non-zero rect is applied below instead.
            m_tipAtlas[i].m_bMakePixelPerfect = temp.rect == Vector2.zero;
            m_tipAtlas[i].LoadedBindAtlas(temp.atlas);
            m_tipAtlas[i].transform.localPosition = temp.pos;
            m_tipAtlas[i].transform.localScale = temp.scale;
            m_tipAtlas[i].Sprite.depth = temp.layer;
            m_tipAtlas[i].Sprite.type = temp.bSlice ? UIBasicSprite.Type.Sliced : UIBasicSprite.Type.Simple;
            if (temp.rect != Vector2.zero)
            {
                m_tipAtlas[i].Sprite.SetDimensions((int)temp.rect.x, (int)temp.rect.y);
            }
            ++i;
        }

        // Hides entries left over from a previous page that had more sprites.
        for (int j = i; j < m_tipAtlas.Count; ++j)
        {
            m_tipAtlas[j].gameObject.SetActive(false);
        }

        i = 0;
        foreach (TipLabelContent temp in tip.m_contentLabel)
        {
            if (m_tipLabel.Count <= i)
            {
                GameObject obj2 = Instantiate(m_tipUnitPrefab2) as GameObject;
                obj2.transform.parent = m_tipPanel.transform;
                obj2.transform.localRotation = Quaternion.identity;
                SetLabelString tipUnit = obj2.GetComponent<SetLabelString>();
                m_tipLabel.Add(tipUnit);
            }
            m_tipLabel[i].gameObject.SetActive(true);
            m_tipLabel[i].SetUp(temp.name);
            m_tipLabel[i].transform.localPosition = temp.pos;
            m_tipLabel[i].transform.localScale = temp.scale;
            m_tipLabel[i].label.depth = temp.layer;
            m_tipLabel[i].label.fontSize = temp.fontsize;
            // Unlike sprites, labels always take rect as their size.
            m_tipLabel[i].label.SetDimensions((int)temp.rect.x, (int)temp.rect.y);
            ++i;
        }

        for (int j = i; j < m_tipLabel.Count; ++j)
        {
            m_tipLabel[j].gameObject.SetActive(false);
        }
    }
}
