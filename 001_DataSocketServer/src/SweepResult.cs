/*
 * Shows the outcome of a stage sweep: rewards, rank, exp and TP progress, and before and after
 * values of rank-based limits. SaveOldInfo must run before the sweep so m_oldRank and the [0]
 * entries of the limit arrays hold pre-sweep values; Apply then reads the current rank, fills the
 * [1] entries and colours changed ones green. Rewards are flattened into m_saveItems, with enchant
 * drops counted per id, and shown one page at a time across the fixed m_items slots with left and
 * right arrows.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One reward slot: icon, count, and piece_index 0 for a role piece, 1 for a weapon piece, -1
/// otherwise.
/// </summary>
public struct SweepItemInfo {
    public SpriteDescriber desc;
    public int count;
    public int piece_index;
    public SweepItemInfo(SpriteDescriber a_desc, int a_count, int a_index = -1) {
        this.desc = a_desc;
        this.count = a_count;
        this.piece_index = a_index;
    }
}
public class SweepItem : MonoBehaviour {
    public BindAtlasLoader m_icon;
    public SpriteNumberEx m_count;
    
    public GameObject[] piece;

    public virtual void Apply(SweepItemInfo a_info) {
        m_icon.LoadedBindAtlas(a_info.desc);
        m_count.Number = a_info.count;
        
        // piece needs at least two entries; index -1 hides both markers.
        piece[0].SetActive(a_info.piece_index == 0);
        piece[1].SetActive(a_info.piece_index == 1);
    }
}

public class SweepResult : MonoBehaviour
{
    public List<SweepItem> m_items;

    public SpriteNumberEx[] m_level;
    public SpriteNumberEx m_oldlevel;
    public SpriteNumberEx m_curExp;
    public SpriteNumberEx m_maxExp;
    public SpriteNumberEx m_nextExpUp;
    public UISprite m_expBar;
    public SpriteNumberEx m_curTP;
    public SpriteNumberEx[] m_maxTP;
    public UISprite m_TPBar;
    public SpriteNumberEx m_earnExp;
    public SpriteNumberEx m_earnTP;
    public SpriteNumberEx[] m_ap;
    public SpriteNumberEx[] m_cost;
    public SpriteNumberEx[] m_friend;
    public SpriteNumberEx[] m_tpLimit;
    public SpriteNumberEx m_coin;
    public GameObject m_detail;
    public BoxCollider2D m_bkCollider;
    public GameObject m_rewardTitle;

    public GameObject[] m_leftRight;
    public UIScrollView m_view;

    public UIButton adBtn;
    public GameObject adLoading;


    private int m_oldRank;

    private List<SweepItemInfo> m_saveItems = new List<SweepItemInfo>();

    private int m_curPage;

    public void SaveOldInfo() {
        m_oldRank = UserProfileManager.Ins.Rank;
        m_oldlevel.Number = m_oldRank;
        m_ap[0].Number = Formula.MaxAPByRank(m_oldRank);
        m_tpLimit[0].Number = Formula.MaxTPByRank(m_oldRank);
        m_cost[0].Number = Formula.TeamCostByRank(m_oldRank);
        m_friend[0].Number = Formula.MaxFriendByRank(m_oldRank);
    }

    public void Apply(StageSweepResponse a_result) {
        int newRank = UserProfileManager.Ins.Rank;
        // The detail panel appears only when the rank changed during the sweep.
        ShowNewInfo(!(newRank == m_oldRank));

        SetUpItems(a_result.item);
        ShowItem();

        foreach(var content in m_level) {
            content.Number = UserProfileManager.Ins.Rank;
        }

        m_earnExp.Number = a_result.exp;
        m_earnTP.Number = a_result.coinTP;

        m_curExp.Number = UserProfileManager.Ins.Exp;
        // Rank is 1-based and the table 0-based: rank 1 reads entry 0, and a rank beyond the table
        // reads the last entry.
        m_maxExp.Number = DataManager.Config.PlayerRankExp[Mathf.Clamp(UserProfileManager.Ins.Rank-1,0,DataManager.Config.PlayerRankExp.Count-1)];
        m_nextExpUp.Number = m_maxExp.Number - m_curExp.Number;
        // The guard avoids dividing by zero when the rank has no exp requirement.
        if (m_maxExp.Number > 0) {
            m_expBar.fillAmount = (float)m_curExp.Number / (float)m_maxExp.Number;
        }

        int curTP = UserProfileManager.Ins.GetCoin(CoinDef.TP);
        m_curTP.Number = curTP;
        foreach(var content in m_maxTP) {
            content.Number = Formula.MaxTPByRank(newRank);
        }
        if (m_maxTP[0].Number > 0) {
            m_TPBar.fillAmount = (float)m_curTP.Number / (float)m_maxTP[0].Number;
        }

        m_ap[1].Number = Formula.MaxAPByRank(newRank);
        // Each limit is green only when its after value differs from the one SaveOldInfo recorded.
        m_ap[1].Color = m_ap[0].Number != m_ap[1].Number ? Color.green : Color.white;
        m_tpLimit[1].Number = Formula.MaxTPByRank(newRank);
        m_tpLimit[1].Color = m_tpLimit[0].Number != m_tpLimit[1].Number ? Color.green : Color.white;
        m_cost[1].Number = Formula.TeamCostByRank(newRank);
        m_cost[1].Color = m_cost[0].Number != m_cost[1].Number ? Color.green : Color.white;
        m_friend[1].Number = Formula.MaxFriendByRank(newRank);
        m_friend[1].Color = m_friend[0].Number != m_friend[1].Number ? Color.green : Color.white;

        adBtn.gameObject.SetActive(a_result.bAd);
        adLoading.SetActive(false);
	}

    private void ShowNewInfo(bool a_bShow) {
        m_detail.SetActive(a_bShow);
        m_bkCollider.enabled = a_bShow;
        // With details hidden the reward title moves up to y 80, otherwise down to y −550 below
        // them; the scroll view is then reset to its start.
        m_rewardTitle.transform.localPosition = a_bShow ? new Vector3(0, -550.0f, 0) : new Vector3(0, 80.0f, 0);

        m_view.SetDragAmount(0, 0, false);
        m_view.UpdateScrollbars(true);
        m_view.RestrictWithinBounds(false);
    }

    private void SetUpItems(List<DropData> a_items) {
        m_saveItems.Clear();
        // Paging restarts at the first page for every result.
        m_curPage = 0;

        Dictionary<int, int> enchants = new Dictionary<int, int>();
        foreach (var content in a_items) {
            switch (content.m_type) {
                // Game coins go to a label rather than a slot; if several GAME entries arrive, the
                // last count wins.
                case DropType.GAME:
                    m_coin.Number = content.count;
                    break;
                case DropType.CASH:
                    m_saveItems.Add(new SweepItemInfo(UICommon.GetIconDes(CoinDef.SHOP), content.count));
                    break;
                case DropType.ITEM:
                    ItemTemplate template = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(content.m_id);
                    m_saveItems.Add(new SweepItemInfo(template.Desc, content.count, template.m_itemType == ItemType.ROLE_PIECE ? 0 : template.m_itemType == ItemType.WEAPON_PIECE ? 1 : -1));
                    break;
                // Each enchant entry adds 1 regardless of its count; three drops of id 5 become
                // one slot showing 3.
                case DropType.ENCHANT:
                    if (enchants.ContainsKey(content.m_id)) {
                        enchants[content.m_id]++;
                    }
                    else {
                        enchants.Add(content.m_id, 1);
                    }
                    break;
            }
        }

        // Enchant slots are appended after all other rewards, in the dictionary's enumeration
        // order.
        foreach (var content in enchants) {
            EnchantTemplate template = DataManager.instance.GetStorage<EnchantTemplateStorage>().GetAt(content.Key);
            m_saveItems.Add(new SweepItemInfo(template.m_describe, content.Value));
        }
    }

    private void ShowItem() {
        // Last page = (Count − 1) / slots: 7 items in 3 slots give pages 0–2; with no items, −1 /
        // 3 is 0 in integer division.
        m_curPage = Mathf.Clamp(m_curPage, 0, (m_saveItems.Count - 1) / m_items.Count);

        m_items.ForEach((content) => content.gameObject.SetActive(true));

        int index = 0;
        // Fills slots from the page start until the page or the list ends; page 2 of 7 items in 3
        // slots fills one slot.
        for (int i = m_curPage * m_items.Count; i < (m_curPage + 1) * m_items.Count && i < m_saveItems.Count && (index < m_items.Count); i++, index++) {
            m_items[index].Apply(m_saveItems[i]);
        }
        for (int i = index; i < m_items.Count; i++) {
            // Slots left over on a short page are hidden.
            m_items[i].gameObject.SetActive(false);
        }

        m_leftRight[0].SetActive(m_curPage > 0);
        // The right arrow stays visible until the last page.
        m_leftRight[1].SetActive(m_curPage < (m_saveItems.Count - 1) / m_items.Count);
    }

    void OnDestroy() {
    }
    public void OnBtnLeft() {
        // No bound check here; ShowItem's clamp pulls the page back into range.
        m_curPage--;
        ShowItem();
    }

    public void OnBtnRight() {
        m_curPage++;
        ShowItem();
    }

    public void OnBtnClick() {
        gameObject.SetActive(false);
    }

    public void AdLoading(bool a_open) {
        adLoading.SetActive(a_open);
    }

    public void CloseAd() {
        adBtn.gameObject.SetActive(false);
    }
}
