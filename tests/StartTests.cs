using UnityEngine;
using Xunit;

// The start's scene as the jobs meet it: the card picker's rows, the copies of a prefab, the
// garden's site views, and a message box's buttons tapped by call.
public class StartTests
{
    [Fact]
    public void PartyAndFusionSlotsPickACardFromTheBag()
    {
        using var game = new GameHost("Pia");
        game.Run("call MainUIAnimTrigger OpenParty\ncall PartyManager OnSelectMember Member3\ncall CardBagManager.ReuseViews[0] OnBtnClick 1");
        Assert.Equal(new List<int> { 3, 2, 1 }, TeamManager.Ins.GetTeamSlot(0).GetRange(0, 3));

        // A fusion takes a card whose growth was rolled (a stat at or above the refresh mask) and its passive skill.
        var cards = CardManager.Ins.GetCards();
        var card = cards.Find(k => k.id == 2);
        card.lstat = new[] { Define.CARD_REFRESH_MASK };
        card.pskill = 1;
        cards[cards.FindIndex(k => k.id == 2)] = card;
        game.Run("call MainUIAnimTrigger OpenCombine\ncall CombineManager OnClickLeftCard\nwait 0.3\ncall CardBagManager.ReuseViews[0] OnBtnClick 2");
        Assert.Equal(card.GetPlayerTemplate().m_name.Name, GameHost.Find<CombineManager>().m_leftNameRaceAndPassive[0].GetComponent<UILabel>().text);
        Assert.False(GameHost.Find<CardBagManager>().m_bOuter);
    }

    [Fact]
    public void APrefabsCopiesRunAndItStaysAsItIs()
    {
        using var game = new GameHost("Gil");
        var gallery = GameHost.Find<GalleryManager>();
        game.Run("call GalleryManager ApplyGallery");
        Assert.NotEmpty(gallery.ReuseViews[0].m_items);
        Assert.All(gallery.ReuseViews[0].m_items, cell => Assert.True(cell.activeInHierarchy));
        Assert.False(gallery.UnitPrefab.activeSelf);

        // A hint box shows its first hint, then flips to the next.
        game.Run("call WarningSystem ShowHint One first\ncall WarningSystem ShowHint Two second");
        var hint = GameObject.Find("DynamicHintBox").GetComponent<HintBox>();
        Assert.True(hint.m_boards[0].gameObject.activeInHierarchy);
        Assert.True(game.WaitFor(() => hint.m_boards[1].gameObject.activeInHierarchy && !hint.m_boards[0].gameObject.activeSelf, 5), "flipped");
        Assert.Equal("Two", hint.m_boards[1].m_title.text);
    }

    [Fact]
    public void EachGardenSiteShowsItsOwnView()
    {
        using var game = new GameHost("Gia");
        var info = GardenDataManager.Ins.GetGardenInfo;
        game.Run("call GardenUpgradeManager OpenGarden GARDEN\ncall GardenUpgradeManager OnClickBuild");
        Assert.True(game.WaitFor(() => info().subLevel[0] == 1), "first site");
        GameHost.Post("test/give", new Dictionary<string, string> { ["user"] = ObraRoManager.Ins.user_id, ["item"] = "401", ["count"] = "1000" });
        ItemManager.Ins.QueryItem(401);
        Assert.True(game.WaitFor(() => ItemManager.Ins.GetItemAmount(401) == 1000));
        game.Run("call GardenUpgradeManager OpenGarden ORCHARD\ncall GardenUpgradeManager OnClickBuild");
        Assert.True(game.WaitFor(() => info().subLevel[1] == 1), "second site");

        var garden = GameHost.Find<GardenManager>();
        foreach (var site in new[] { GardenType.ORCHARD, GardenType.GARDEN })
        {
            game.Run("call GardenManager OpenGarden " + site);
            Assert.True(garden.gameObject.activeInHierarchy);
            Assert.Equal(new[] { site == GardenType.GARDEN, site == GardenType.ORCHARD, false }, garden.m_views.Select(v => v.gameObject.activeInHierarchy));
        }
    }

    [Fact]
    public void CallTapsAMessageBoxsButtons()
    {
        using var game = new GameHost("Moe");
        var ran = new List<string>();
        WarningSystem.Instance.ShowWarningMessageYesNo("Title", "Sure?", null, () => ran.Add("yes"), () => ran.Add("no"));
        game.Run("call WarningBoxLine2 Accept");
        WarningSystem.Instance.ShowWarningMessageYesNo("Title", "Sure?", null, () => ran.Add("yes"), () => ran.Add("no"));
        game.Run("call WarningBoxLine2 Reject");
        Assert.Equal(new[] { "yes", "no" }, ran);
        Assert.False(GameHost.Find<WarningBoxLine2>());
    }
}
