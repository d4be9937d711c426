/*
 * Fills one reusable bag-list row from a BagStruct and forwards row clicks to its BagView. Each
 * apply first runs a per-item-type routine that sets the icon, texts, count, price and use button.
 * It then runs a per-source routine that can override those settings, so the source step wins
 * where both touch the same value. The flags bCanSellSelf, bShowUseBtn and bShowPriceWhenMulti are
 * only turned into visibility later, in CustomApplyState, so state must be applied after the
 * packet for the row to look right. Use, hold and sell-toggle events pass the stored Id to the
 * owning view.
 */
using System.Collections.Generic;
using UnityEngine;

public class BagUnit : ReuseListUnit<BagView, BagStruct> 
{
	/// <summary>
	/// Bag entry id copied from the last applied packet; every callback below reports this value
	/// rather than the row index.
	/// </summary>
	public int	Id;

	public BindAtlasLoader		m_icon;
	public SpriteNumberEx		m_count;
    public SpriteNumberEx       m_maxCount;
    public SpriteNumberEx       m_price;
    public GameObject           m_maxRoot;
    public GameObject           m_countLabel;
    public GameObject           m_priceRoot;
    public GameObject           m_over;
    public GameObject[]         m_pieceObj;
	public SetLabelString		m_name;
	public SetLabelString		m_desc;
	public UIToggle				m_sellToggle;
	public UIButton				m_useBtn;
	public SetLabelString		m_useBtnLabel;
    public string               m_uncheckSpriteName;
    public string               m_checkSpriteName;
    /// <summary>
    /// Gates OnHold; only role and weapon piece items set it true, so holding any other row does
    /// nothing.
    /// </summary>
    bool                        bHoldEnable = false;
    /// <summary>
    /// The initial values only hold until the first apply. Afterwards most apply paths overwrite
    /// these flags, so a reused row normally keeps none of the previous packet's choices. A normal
    /// item with a negative sub_id returns early and leaves bCanSellSelf and bShowUseBtn as they
    /// were.
    /// </summary>
    bool bCanSellSelf = true;
    bool bShowUseBtn = true;
    bool bShowPriceWhenMulti = true;
    public EventDelegate        m_useevent;

    /// <summary>
    /// The apply methods index this list by fixed positions 0 to 3, so it needs at least four
    /// entries in that order.
    /// </summary>
    [Tooltip("0: use, 1: summon, 2: combine, 3: Cancel")]
    public List<SpriteDescriber> m_btnSpriteByType;
    public SpriteDescriber m_cancelSelectDesc;


    void Start()
	{
        Init();
    }

    void OnDestroy()
    {

    }


    /// <summary>
    /// The view argument is not needed to fill the row, so this overload just delegates to the
    /// packet-only one.
    /// </summary>
    protected override void CustomApply(int a_index, BagStruct a_packet, BagView a_control)
    {
        CustomApply(a_index, a_packet);
    }

    /// <summary>
    /// Order matters: the bag-type step sets defaults such as price and sellability, then the
    /// apply-from step overrides them. For example, a normal item shown from Strong has its price
    /// replaced by item.value and its use button disabled. Types or sources outside the listed
    /// cases leave the row unchanged for that step.
    /// </summary>
    protected override void CustomApply(int a_index, BagStruct a_packet)
    {
        Id = a_packet.id;
        switch (a_packet.m_type)
        {
            case BagType.NormalItem:
                ApplyBagTypeNormal(a_packet);
                break;
            case BagType.RandomItem:
                ApplyBagTypeRandom(a_packet);
                break;
            case BagType.StoneItem:
                ApplyBagTypeStone(a_packet);
                break;
        }

        switch (a_packet.m_applyfrom)
        {
            case ApplyFrom.Normal:
                ApplyFromNormal(a_packet);
                break;
            case ApplyFrom.Strong:
                ApplyFromStrong(a_packet);
                break;
            case ApplyFrom.Combine:
                ApplyFromCombine(a_packet);
                break;
        }
    }

    /// <summary>
    /// bCustomState[0] is the view-wide sell mode set by BagView.SetSellState. In sell mode the
    /// toggle appears only for sellable items and the use button hides. Outside sell mode the
    /// toggle hides and the use button appears if bShowUseBtn is set. The price shows only in sell
    /// mode, for sellable items, and only when the source allows it.
    /// </summary>
    protected override void CustomApplyState(TPacketState a_state)
    {
        m_sellToggle.gameObject.SetActive(a_state.bCustomState[0] && bCanSellSelf);
        m_useBtn.gameObject.SetActive(!a_state.bCustomState[0] && bShowUseBtn);
        m_sellToggle.value = a_state.bToggle;

        m_priceRoot.SetActive(a_state.bCustomState[0] && bCanSellSelf && bShowPriceWhenMulti);
    }

    /// <summary>
    /// Only re-enables the price; everything else keeps what the bag-type step set.
    /// </summary>
    void ApplyFromNormal(BagStruct a_packet)
    { 
        bShowPriceWhenMulti = true;
    }

    /// <summary>
    /// Overrides the bag-type result so the row is sellable but not usable. It also shows the
    /// template's value field as the price instead of count times unit price.
    /// </summary>
    void ApplyFromStrong(BagStruct a_packet)
    {
        bShowPriceWhenMulti = false;
        bCanSellSelf = true;
        m_useBtn.isEnabled = false;
        bShowUseBtn = false;
        m_useBtn.normalSprite = m_btnSpriteByType[0].SpriteName;
        m_useBtnLabel.SetUp(m_btnSpriteByType[0]);

        ItemTemplateStorage storage = DataManager.instance.GetStorage<ItemTemplateStorage>();
        ItemTemplate item = storage.GetAt(a_packet.sub_id);
        m_price.Number = item.value;
    }

    /// <summary>
    /// Runs after the bag-type step. For a negative sub_id it replaces whatever was shown with the
    /// cancel-selection entry and the cancel button sprite.
    /// </summary>
    void ApplyFromCombine(BagStruct a_packet)
    {
        bShowPriceWhenMulti = false;
        m_useBtn.normalSprite = m_btnSpriteByType[0].SpriteName;
        m_useBtnLabel.SetUp(m_btnSpriteByType[0]);
        if (a_packet.sub_id < 0)
        {
            m_icon.LoadedBindAtlas(UICommon.GetNullIconDes());
            m_count.Number = 0;
            m_count.transform.localPosition = 32.0f * Vector3.right;
            m_count.gameObject.SetActive(false);
            m_over.SetActive(false);

            m_icon.LoadedBindAtlas(m_cancelSelectDesc);
            m_name.SetUp(m_cancelSelectDesc);
            m_desc.SetUp(m_cancelSelectDesc.m_category, m_cancelSelectDesc.m_commentStrTag);
            m_useBtn.normalSprite = m_btnSpriteByType[3].SpriteName;
            m_useBtnLabel.SetUp(m_btnSpriteByType[3]);
            m_maxRoot.SetActive(false);
        }
        
        // Combine rows show an enabled use button wired to m_useevent and never the sell toggle,
        // whatever the item.
        bCanSellSelf = false;
        m_useBtn.onClick.Clear();
        m_useBtn.onClick.Add(m_useevent);
        m_useBtn.isEnabled = true;
        bShowUseBtn = true;
    }

    void ApplyBagTypeNormal(BagStruct a_packet)
    {
        // A negative sub_id has no template to read; the Combine source fills such a row with the
        // cancel entry instead.
        if (a_packet.sub_id < 0)
        {
            return;
        }

        ItemTemplateStorage storage = DataManager.instance.GetStorage<ItemTemplateStorage>();
        ItemTemplate item = storage.GetAt(a_packet.sub_id);
        
        m_icon.LoadedBindAtlas(item.Desc);
        m_count.Number = ItemManager.Ins.GetItemAmount(a_packet.sub_id);
        m_count.gameObject.SetActive(true);
        m_over.SetActive(ItemManager.Ins.GetItemAmount(a_packet.sub_id) > m_count.Number);
        m_countLabel.SetActive(true);
        m_name.SetUp(item.Desc);
        m_desc.SetUp(item.Desc.m_category, item.Desc.m_commentStrTag);
        // Items priced at zero or below cannot be sold.
        bCanSellSelf = item.m_price.m_value > 0;
        m_useBtn.onClick.Clear();
        m_useBtn.onClick.Add(m_useevent);
        // Enabled state uses the owned amount, while visibility further down uses int.MaxValue. So
        // an item that is usable at some amount shows its button but stays disabled until enough
        // copies are owned.
        m_useBtn.isEnabled = item.CanUseAtBag(m_count.Number);
        // The price is the total for all owned copies: 3 copies at a unit value of 50 give 150,
        // and OnSellToggle reports that total.
        m_price.Number = m_count.Number * item.m_price.m_value;

        // Piece items show a current/max pair: the max comes from item.value, the count shifts
        // left to -13 to sit beside it, and m_pieceObj picks the role or weapon marker. Other
        // items put the count back at 32 and hide both markers.
        switch (item.m_itemType)
        {
            case ItemType.ROLE_PIECE:
                m_useBtn.normalSprite = m_btnSpriteByType[1].SpriteName;
                m_useBtnLabel.SetUp(m_btnSpriteByType[1]);
                m_maxRoot.SetActive(true);
                m_maxCount.Number = item.value;
                m_count.transform.localPosition = -13.0f * Vector3.right;
                m_pieceObj[0].SetActive(true);
                m_pieceObj[1].SetActive(false);
                bHoldEnable = true;
                break;
            case ItemType.WEAPON_PIECE:
                m_useBtn.normalSprite = m_btnSpriteByType[2].SpriteName;
                m_useBtnLabel.SetUp(m_btnSpriteByType[2]);
                m_maxRoot.SetActive(true);
                m_maxCount.Number = item.value;
                m_count.transform.localPosition = -13.0f * Vector3.right;
                m_pieceObj[0].SetActive(false);
                m_pieceObj[1].SetActive(true);
                bHoldEnable = true;
                break;
            default:
                m_useBtn.normalSprite = m_btnSpriteByType[0].SpriteName;
                m_useBtnLabel.SetUp(m_btnSpriteByType[0]);
                m_maxRoot.SetActive(false);
                m_count.transform.localPosition = 32.0f * Vector3.right;
                m_pieceObj[0].SetActive(false);
                m_pieceObj[1].SetActive(false);
                bHoldEnable = false;
                break;
        }
        bShowUseBtn = item.CanUseAtBag(int.MaxValue);
    }

    /// <summary>
    /// Looks up the random item by sub_id in ItemManager's list; the icon and name come from its
    /// type and the description from its value.
    /// </summary>
    void ApplyBagTypeRandom(BagStruct a_packet)
    {
        RandomItemPacket random = ItemManager.Ins.GetRandomItems().Find(content => content.id == a_packet.sub_id);
        m_count.gameObject.SetActive(false);
        m_over.SetActive(false);
        m_pieceObj[0].SetActive(false);
        m_pieceObj[1].SetActive(false);
        m_icon.LoadedBindAtlas(UICommon.GetIconDes(random.type));
        m_name.SetUp(TextCategory.RewardName, random.type.ToString());
        m_desc.SetUp(random.value.ToString());
        // Random items can be sold but never used or held.
        bCanSellSelf = true;
        m_useBtn.onClick.Clear();
        m_useBtn.onClick.Add(m_useevent);
        m_useBtn.isEnabled = false;
        bShowUseBtn = false;
        bHoldEnable = false;
        // A random item's price is the flat random-item price, without a count factor.
        m_price.Number = Define.RANDOM_ITEM_PRICE;
        m_maxRoot.SetActive(false);
        m_count.transform.localPosition = 32.0f * Vector3.right;

    }

    /// <summary>
    /// Enchant stones show their template's icon and name, with a description built from the type
    /// name followed by the stone's value text.
    /// </summary>
    void ApplyBagTypeStone(BagStruct a_packet)
    {
        EnchantStone stone = EnchantStoneManager.Ins.GetEnchantStone(a_packet.sub_id);
        m_count.gameObject.SetActive(false);
        m_countLabel.SetActive(false);
        m_over.SetActive(false);
        m_pieceObj[0].SetActive(false);
        m_pieceObj[1].SetActive(false);

        EnchantTemplateStorage storage = DataManager.instance.GetStorage<EnchantTemplateStorage>();
        EnchantTemplate enchant = storage.GetAt(stone.m_template);

        m_icon.LoadedBindAtlas(enchant.m_describe);
        m_name.SetUp(enchant.m_describe);
        string desc = enchant.GetTypeName + stone.ShowValue;
        m_desc.SetUp(desc);
        bCanSellSelf = true;
        // Unlike the other types, no handler is added back after clearing, so the use button of a
        // stone row triggers nothing.
        m_useBtn.onClick.Clear();
        m_useBtn.isEnabled = false;
        bShowUseBtn = false;
        bHoldEnable = false;
        m_price.Number = Define.RANDOM_ITEM_PRICE;
        m_maxRoot.SetActive(false);
        m_count.transform.localPosition = 32.0f * Vector3.right;
    }

    public void OnUse()
    {
        m_control.OnUse(Id);
    }

    public void OnHold()
    {
        if (bHoldEnable == true)
        {
            m_control.OnHold(Id);
        }
    }
    
    /// <summary>
    /// Reports the displayed price: count times unit price for normal items, and the flat constant
    /// for random items and stones.
    /// </summary>
    public void OnSellToggle(bool a_bToggle)
    {
        m_control.OnSell(Id, a_bToggle, m_price.Number);
    }
}
