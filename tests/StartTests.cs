using Xunit;

// The start's scene as the screens meet it: the card picker's rows, the copies of a prefab and the
// garden's site views.
public class StartTests
{
    [Fact]
    public void PartyAndFusionSlotsPickACardFromTheBag()
    {
        using var game = new GameHost("Pia");
        // An empty place reads as a card of template 0, which costs nothing: the bag opens on the team's whole cost.
        game.Run("call MainUIAnimTrigger OpenParty\ncall PartyManager OnSelectMember Member4");
        Assert.Equal(GameHost.Find<PartyManager>().m_totalCost.Number, GameHost.Find<CardBagManager>().m_curTeamCostNumber.Number);
        game.Run("call CardBagManager.ReuseViews[0] OnBtnClick 1");
        Assert.Equal(new List<int> { -1, 2, 3, 1 }, TeamManager.Ins.GetTeamSlot(0).GetRange(0, 4));

        // A fusion takes a card whose growth was rolled by a refresh card bought in the shop, in a room bought for it.
        game.Run("call ShopManager OnBuy 8\ncall ShopCountChoiceWindows OnAccept\nwait 1\ncall CardBagManager.ReuseViews[0] OnBtnClick 2\ncall CardBagManager OnFuncTrainClick\ncall CardInfoManager OnRefreshClick\nwait 1\ncall CardInfoManager OnRefreshAcceptSure");
        Assert.True(game.WaitFor(() => CardBagFilter.Filter_Full(CardManager.Ins.GetCard(2), 0)), "rolled");
        game.Run("call MainUIAnimTrigger OpenCombine\ncall RoomManager.m_units[0] OnClickBtn\ncall WarningBoxLine2 Accept\nwait 1\ncall RoomManager.m_units[0] OnClickBtn\ncall CombineManager OnClickLeftCard\nwait 0.3\ncall CardBagManager.ReuseViews[0] OnBtnClick 2");
        Assert.Equal(CardManager.Ins.GetCard(2).GetPlayerTemplate().m_name.Name, GameHost.Find<CombineManager>().m_leftNameRaceAndPassive[0].GetComponent<UILabel>().text);
        Assert.Equal(1000, GameHost.Find<CombineManager>().m_cost.Number);
        Assert.False(GameHost.Find<CardBagManager>().m_bOuter);
    }

    [Fact]
    public void APrefabsCopiesRun()
    {
        using var game = new GameHost("Gil");
        var gallery = GameHost.Find<GalleryManager>();
        game.Run("call GalleryManager ApplyGallery");
        Assert.NotEmpty(gallery.ReuseViews[0].m_items);
        Assert.All(gallery.ReuseViews[0].m_items, cell => Assert.True(cell.activeInHierarchy));
    }

    [Fact]
    public void EachGardenSiteShowsItsOwnView()
    {
        using var game = new GameHost("Gia");
        var info = GardenDataManager.Ins.GetGardenInfo;
        game.Run("call GardenUpgradeManager OpenGarden GARDEN\ncall GardenUpgradeManager OnClickBuild");
        Assert.True(game.WaitFor(() => info().subLevel[0] == 1), "first site");
        // A later site takes wood from the shop and 1000 coins, with the sign-in gift's.
        game.Run("call SignManager OnBtnClick Month\ncall SignManager OnTakeClick 0\nwait 1\ncall ShopManager OnBuy 9\ncall ShopCountChoiceWindows OnAccept");
        Assert.True(game.WaitFor(() => ItemManager.Ins.GetItemAmount(401) == 1));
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
}
