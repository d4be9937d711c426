/*
 * Opens a count picker for sweeping a stage after working out the maximum sweep count and
 * per-sweep cost. While the player is under the VIP-indexed sweep allowance, the cap is the
 * remaining allowance and each sweep costs 1 with no item used; past it, sweeps need a
 * free-refresh stage ticket item and are capped by tickets held and Define.SWEEP_MAX. It then
 * shows the AP or KP balance and the totals for a count of 1, and stores the accept and reject
 * callbacks. UpdateCustom refreshes the item cost label and its colour from m_count.
 */
using UnityEngine;

public class SweepChoiceWindows : CountChoiceWindows {
    public bool m_bUseItem = false;

    private bool m_bApType = true;
    private int m_costItemEach = 1;
    private int itc = 0;

    public UILabel m_itemTotal;
    public UILabel m_apTotal;
    public UILabel m_itemCount;
    public SetLabelString m_costTargetString;
    public SpriteNumberEx m_hardMax;
    public BindAtlasLoader[] SubItemIcon;

    public UIWarningMsg m_noSweepMsg;
    public UIWarningMsg m_noAPMsg;

    public DesName[] CostString;
    public void Apply(BigStageTemplate a_template, int a_curCnt, int a_max, int a_costEach, bool a_bApType, int a_costItemEach, MessageResponse a_accept = null, MessageResponse a_reject = null) {
        // A non-positive a_max shows the no-AP warning and returns before the window is activated
        // or callbacks stored.
        if (a_max <= 0) { // 는 AP초과로 보유 스태미나가 0인 상황이므로 행동력이 없다는 팝업 출력
            WarningSystem.Instance.ShowWarningMessage(m_noAPMsg);
            return;
        }

        UnitName.SetUp(a_template.m_name);
        m_count = 1; //실행하면 횟수는 1로
        m_bApType = a_bApType;
        m_costItemEach = a_costItemEach;

        // Allowance 10, a_curCnt 7, a_max 5 gives m_max = min(5, 3) = 3.
        if (a_curCnt < DataManager.Config.VipSweep[UserProfileManager.Ins.VIP]) { // 보유량이 안되면 vip증가량으로 계산
            m_max = Mathf.Min(a_max, DataManager.Config.VipSweep[UserProfileManager.Ins.VIP] - a_curCnt);
            m_costeach = 1;

            TotalIcon.Sprite.enabled = false;
            m_bUseItem = false;
            m_itemCount.enabled = false;

        }
        else {
            // Find returns null when no template matches, and item.ID on the next line would then
            // throw.
            ItemTemplate item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll().Find((content) => content.m_itemType == ItemType.FREE_REFRESH && content.value == (int)DataDefine.eFreeRefreshType.STAGE);
            itc = ItemManager.Ins.GetItemAmount(item.ID);
            if (itc > 0) { // 에피소드가 아니면 소탕권 보유량 파악
                // a_max 20, itc 7, m_costItemEach 2, SWEEP_MAX 10 gives min(20, 3, 10) = 3;
                // integer division drops the odd ticket.
                m_max = Mathf.Min(a_max, itc / m_costItemEach, Define.SWEEP_MAX);
                m_costeach = a_costEach;

                TotalIcon.Sprite.enabled = true;
				foreach (var item_content in SubItemIcon) {
					item_content.LoadedBindAtlas(item.Desc);
				}
                m_itemTotal.text = itc.ToString();

                m_itemCount.enabled = true;
                m_bUseItem = true;

                // True when the ticket count or SWEEP_MAX set the cap rather than a_max; in the
                // example 3 equals 7/2, so true.
                maxRedAtCount = m_max == (itc / m_costItemEach) || m_max == Define.SWEEP_MAX;
            }
            else {
                WarningSystem.Instance.ShowWarningMessage(m_noSweepMsg);
                return;
            }
        }

        if (m_bApType) {
            m_apTotal.text = UserProfileManager.Ins.GetCoin(CoinDef.AP).ToString();
            m_costTargetString.SetUp(CostString[0]);
            TotalIcon.LoadedBindAtlas(UICommon.GetIconDes(CoinDef.AP));
        }
        else {
            m_apTotal.text = UserProfileManager.Ins.GetCoin(CoinDef.KP).ToString();
            m_costTargetString.SetUp(CostString[1]);
            TotalIcon.LoadedBindAtlas(UICommon.GetIconDes(CoinDef.KP));
        }

        Count.text = m_count.ToString();
        // With m_count 1, Total shows m_costeach and the item label shows m_costItemEach.
        Total.text = (m_count * m_costeach).ToString();
        m_itemCount.text = (m_count * m_costItemEach).ToString();

        m_hardMax.Number = Define.SWEEP_MAX;
        UpdateColor();

        AcceptResponse = a_accept;
        RejectResponse = a_reject;
        gameObject.SetActive(true);
    }

    protected override void UpdateCustom() {
        m_itemCount.text = (m_count * m_costItemEach).ToString();
        // Red only at the maximum when tickets set it: itc 7, cost 2, m_max 3 and count 3 turn the
        // label red.
        m_itemCount.color = m_count == m_max && maxRedAtCount && m_count == itc/m_costItemEach ? Color.red : Color.white;
    }
}
