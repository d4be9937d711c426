/*
 * Shows one drop icon in the stage reward panel and remembers its ID and DropType for the
 * read-only properties.
 */
using UnityEngine;

public class StageRewardUnit : MonoBehaviour 
{
    public int IconID
    {
        get { return m_iconID; }
    }

    public DropType Type
    {
        get { return m_type; }
    }

    public BindAtlasLoader m_image;
    public SetLabelString m_piece;

    private int m_iconID;
    private DropType m_type;

    // Use this for initialization
    void Start()
    {
    }
	
    /// <summary>
    /// Loads the item's icon. The piece label is shown only for weapon and role pieces, with the
    /// text UICommon returns for that item type.
    /// </summary>
    public void ApplyItem( int i )
    {
        this.m_iconID = i;
        this.m_type = DropType.ITEM;

        //由圖片 icon ID 找到 atlas 和 圖片名稱
        ItemTemplate item = DataManager.instance.GetStorage
            <ItemTemplateStorage>().GetAt(i);
        this.m_image.LoadedBindAtlas(item.Desc);

        if (item.m_itemType == ItemType.WEAPON_PIECE)
        {
            this.m_piece.gameObject.SetActive(true);
            this.m_piece.SetUp( (DesName) UICommon.GetIconDes( item.m_itemType ) );
        }
        else if (item.m_itemType == ItemType.ROLE_PIECE)
        {
            this.m_piece.gameObject.SetActive(true);
            this.m_piece.SetUp((DesName)UICommon.GetIconDes(item.m_itemType));
        }
        else
        {
            this.m_piece.gameObject.SetActive(false);	
        }      
    }
	
    /// <summary>
    /// Stones always hide the piece label and take their icon from the enchant template's
    /// m_describe.
    /// </summary>
    public void ApplyStone(int i)
    {
        this.m_iconID = i;
        this.m_type = DropType.ENCHANT;

        this.m_piece.gameObject.SetActive(false);

        //由圖片 icon ID 找到 atlas 和 圖片名稱
        EnchantTemplate stone = DataManager.instance.GetStorage
            <EnchantTemplateStorage>().GetAt(i);
        this.m_image.LoadedBindAtlas(stone.m_describe);
    }
}
