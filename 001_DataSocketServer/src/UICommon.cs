/*
 * Static helpers for UI code. They build string keys for currencies and fetch the localized
 * not-enough message, describe where an atlas lives (one per 64 character ids, plus a shared buff
 * atlas), and map game enums to icon descriptions. Each GetIconDes overload maps its enum to an
 * AllIconType through a switch with a fallback value, then takes the m_desc of the first entry
 * with that type in DataManager.Config.IconDesc. GetMobBuffIconName does a similar search over the
 * configured buff sprite names.
 */
using UnityEngine;

public class UICommon
{
    /// <summary>
    /// Built on first access of BuffIconAtlas and then shared by every caller.
    /// </summary>
    private static BindAtlas buffBindAtlas = null;

    /// <summary>
    /// Joins the full type name of CoinDef with the member name, for example "CoinDef_CASH" when
    /// the enum is in no namespace.
    /// </summary>
    public static string CurrencyTag(CoinDef coinType)
    {
        return typeof(CoinDef).ToString() + "_" + coinType.ToString();
    }
    
    public static string CurrencyNotEnough(CoinDef coinType)
    {
        // For CASH this looks up "CoinDef_CASH_NOT_ENOUGH" in the MainUI table; a missing key
        // gives an empty string.
        string tag = CurrencyTag(coinType) + "_NOT_ENOUGH";
        return StringTableManager.Instance.GetString(TextCategory.MainUI, tag);
    }
    #region generateAtlasByConfig
    /// <summary>
    /// Character ids are grouped 64 per atlas: id 130 gives 130 / 64 = 2, so "char_2"; ids 0 to 63
    /// share "char_0".
    /// </summary>
    public static BindAtlas generateCharAtlasByID(int a_id)
    {
        BindAtlas b_atlas = new BindAtlas();
        int ax64 = a_id / 64;
        b_atlas.m_assetName = "char_" + ax64;
        // The same atlas is described three ways: an asset name, a project asset path and a
        // Resources-relative path.
        b_atlas.m_localAsset = "Assets/AssetBundleData/Atlas/char_" + ax64 + ".prefab";
        b_atlas.m_resourceAsset = "Atlas/char_"+ ax64 + ".prefab";
        return b_atlas;
    }
    #endregion

    #region GetIconDes

    /// <summary>
    /// CoinDef values not listed fall back to the AP icon.
    /// </summary>
    public static SpriteDescriber GetIconDes(CoinDef a_type)
    {
        AllIconType temp;
        GameConfig GameConfig = DataManager.Config;

        switch (a_type)
        {
            case CoinDef.AP:
                temp = AllIconType.AP; break;
            case CoinDef.CASH:
                temp = AllIconType.CASH; break;
            case CoinDef.FP:
                temp = AllIconType.FP; break;
            case CoinDef.GAME:
                temp = AllIconType.GAME; break;
            case CoinDef.Iron:
                temp = AllIconType.Iron; break;
            case CoinDef.KP:
                temp = AllIconType.KP; break;
            case CoinDef.PP:
                temp = AllIconType.PP; break;
            case CoinDef.SHOP:
                temp = AllIconType.SHOP; break;
            case CoinDef.Soul:
                temp = AllIconType.Soul; break;
            case CoinDef.TP:
                temp = AllIconType.TP; break;
            default:
                temp = AllIconType.AP;
                break;
        }

        // List.Find scans in order, so if IconDesc has several entries with the same type, the
        // first one wins.
        return GameConfig.IconDesc.Find((GameCofigDescriber content) => {
            return content.type == temp;
        }).m_desc;
    }
    /// <summary>
    /// Coin maps to the GAME icon and MallCoin to SHOP; unlisted values fall back to CASH.
    /// </summary>
    public static SpriteDescriber GetIconDes(ShopCostType a_type)
    {
        AllIconType temp;
        GameConfig GameConfig = DataManager.Config;

        switch (a_type)
        {
            case ShopCostType.Cash:
                temp = AllIconType.CASH; break;
            case ShopCostType.Coin:
                temp = AllIconType.GAME; break;
            case ShopCostType.FriendPoint:
                temp = AllIconType.FP; break;
            case ShopCostType.MallCoin:
                temp = AllIconType.SHOP; break;
            default:
                temp = AllIconType.CASH;
                break;
        }

        return GameConfig.IconDesc.Find((GameCofigDescriber content) => {
            return content.type == temp;
        }).m_desc;
    }

    /// <summary>
    /// Energy maps to the AP icon and NotUse to the Key icon; unlisted values fall back to Card.
    /// </summary>
    public static SpriteDescriber GetIconDes(ShopTargetType a_type)
    {
        AllIconType temp;
        GameConfig GameConfig = DataManager.Config;

        switch (a_type)
        {
            case ShopTargetType.Card:
                temp = AllIconType.Card; break;
            case ShopTargetType.Coin:
                temp = AllIconType.GAME; break;
            case ShopTargetType.Energy:
                temp = AllIconType.AP; break;
            case ShopTargetType.Gift:
                temp = AllIconType.Gift; break;
            case ShopTargetType.Item:
                temp = AllIconType.Item; break;
            case ShopTargetType.NotUse:
                temp = AllIconType.Key; break;
            case ShopTargetType.MallCoin:
                temp = AllIconType.SHOP;
                break;
            case ShopTargetType.OnCard:
                temp = AllIconType.OnCard;
                break;
            default:
                temp = AllIconType.Card;
                break;
        }

        return GameConfig.IconDesc.Find((GameCofigDescriber content) => {
            return content.type == temp;
        }).m_desc;
    }
    /// <summary>
    /// COIN maps to ITEMCOIN and REFRESH_CARD to RefreshCard; unlisted item types fall back to
    /// APEVENT.
    /// </summary>
    public static SpriteDescriber GetIconDes(ItemType a_type)
    {
        AllIconType temp;
        GameConfig GameConfig = DataManager.Config;


        switch (a_type)
        {
            case ItemType.APEVENT:
                temp = AllIconType.APEVENT; break;
            case ItemType.COIN:
                temp = AllIconType.ITEMCOIN; break;
            case ItemType.BOX:
                temp = AllIconType.BOX; break;
            case ItemType.COMBINE:
                temp = AllIconType.COMBINE; break;
            case ItemType.EVOLVE:
                temp = AllIconType.EVOLVE; break;
            case ItemType.FAV:
                temp = AllIconType.FAV; break;
            case ItemType.FREE_REFRESH:
                temp = AllIconType.FREE_REFRESH; break;
            case ItemType.REFRESH_CARD:
                temp = AllIconType.RefreshCard; break;
            case ItemType.KEY:
                temp = AllIconType.Key; break;
            case ItemType.RANK_UP:
                temp = AllIconType.RANK_UP; break;
            case ItemType.REBORN:
                temp = AllIconType.REBORN; break;
            case ItemType.ROLE_PIECE:
                temp = AllIconType.ROLE_PIECE; break;
            case ItemType.SKILL_UP:
                temp = AllIconType.SKILL_UP; break;
            case ItemType.STRONG:
                temp = AllIconType.STRONG; break;
            case ItemType.WEAPON_PIECE:
                temp = AllIconType.WEAPON_PIECE; break;
            default:
                temp = AllIconType.APEVENT;
                break;
        }

        return GameConfig.IconDesc.Find((GameCofigDescriber content) => {
            return content.type == temp;
        }).m_desc;
    }

    /// <summary>
    /// Unlisted values fall back to the NULL icon, the same entry GetNullIconDes returns.
    /// </summary>
    public static SpriteDescriber GetIconDes(FaithDef a_type)
    {
        AllIconType temp;
        GameConfig GameConfig = DataManager.Config;

        switch (a_type)
        {
            case FaithDef.FAITH_1:
                temp = AllIconType.FAITH_1; break;
            case FaithDef.FAITH_2:
                temp = AllIconType.FAITH_2; break;
            case FaithDef.FAITH_3:
                temp = AllIconType.FAITH_3; break;
            case FaithDef.FAITH_4:
                temp = AllIconType.FAITH_4; break;
            default:
                temp = AllIconType.NULL;
                break;
        }

        return GameConfig.IconDesc.Find((GameCofigDescriber content) => {
            return content.type == temp;
        }).m_desc;
    }

    /// <summary>
    /// Only three races are mapped; any other falls back to APEVENT.
    /// </summary>
    public static SpriteDescriber GetIconDes(CharRace a_type)
    {
        AllIconType temp;
        GameConfig GameConfig = DataManager.Config;

        switch (a_type)
        {
            case CharRace.HUMAN:
                temp = AllIconType.HUMAN; break;
            case CharRace.GOD:
                temp = AllIconType.GOD; break;
            case CharRace.ELF:
                temp = AllIconType.ELF; break;
            default:
                temp = AllIconType.APEVENT;
                break;
        }

        return GameConfig.IconDesc.Find((GameCofigDescriber content) => {
            return content.type == temp;
        }).m_desc;
    }

    /// <summary>
    /// STONE maps to the STRONG icon; other values fall back to APEVENT.
    /// </summary>
    public static SpriteDescriber GetIconDes(RandomItemType a_type)
    {
        AllIconType temp;
        GameConfig GameConfig = DataManager.Config;

        switch (a_type)
        {
            case RandomItemType.STONE:
                temp = AllIconType.STRONG; break;
            case RandomItemType.EVOLVE:
                temp = AllIconType.EVOLVE; break;
            default:
                temp = AllIconType.APEVENT;
                break;
        }
        return GameConfig.IconDesc.Find((GameCofigDescriber content) => {
            return content.type == temp;
        }).m_desc;
    }

    /// <summary>
    /// Returns the description configured for AllIconType.NULL, which also serves as the FaithDef
    /// fallback.
    /// </summary>
    public static SpriteDescriber GetNullIconDes()
    {
        GameConfig GameConfig = DataManager.Config;

        return GameConfig.IconDesc.Find((GameCofigDescriber content) => {
            return content.type == AllIconType.NULL;
        }).m_desc;
    }
    #endregion

    #region BuffIcon

    /// <summary>
    /// The fields are set once; a caller that changes them changes the atlas description seen by
    /// every other caller.
    /// </summary>
    public static BindAtlas BuffIconAtlas
    {
        get
        {
            if (buffBindAtlas == null)
            {
                buffBindAtlas = new BindAtlas();
                buffBindAtlas.m_assetName = "Buff";
                buffBindAtlas.m_localAsset = "Assets/AssetBundleData/Atlas/Buff.prefab";
                buffBindAtlas.m_resourceAsset = "Atlas/Buff.prefab";
            }
            return buffBindAtlas;
        }
    }

    /// <summary>
    /// Returns the sprite name of the first configured entry for the aura type, or an empty string
    /// when none matches.
    /// </summary>
    public static string GetMobBuffIconName(MobAuraType type)
    {
        GameConfig game = DataManager.Config;
        foreach(var ele in game.MobBuffIconName)
        {
            if (ele.type == type)
                return ele.spriteName;
        }

        return string.Empty;
    }

    #endregion

    #region Get CharTypeIcon
    /// <summary>
    /// The five character types map to their own icons; any other value falls back to APEVENT.
    /// </summary>
    public static SpriteDescriber GetIconDes(CharType a_type)
    {
        AllIconType temp;
        GameConfig GameConfig = DataManager.Config;

        switch (a_type)
        {
            case CharType.ATTACK:
                temp = AllIconType.CHARTYPE_ATTACK;break;
            case CharType.HEAL:
                temp = AllIconType.CHARTYPE_HEAL; break;
            case CharType.SUPPORT:
                temp = AllIconType.CHARTYPE_SUPPORT; break;
            case CharType.TANK:
                temp = AllIconType.CHARTYPE_TANK; break;
            case CharType.TIME:
                temp = AllIconType.CHARTYPE_TIME; break;
            default:
                temp = AllIconType.APEVENT;
                break;
        }
        return GameConfig.IconDesc.Find((GameCofigDescriber content) => {
            return content.type == temp;
        }).m_desc;
    }
    #endregion
}
