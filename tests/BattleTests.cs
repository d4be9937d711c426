using UnityEngine;
using Xunit;

// The skills and monster abilities the shipped data gives the battle of stage 11 (the passive
// skill's perfect-round shield: StageTests.TappedCardsMakeTheHeroesAttackAndTheirSkillsReact).
public class BattleTests
{
    // Green cards: the red heroes never attack, the rounds end on the broken combo.
    static MonsterUI EnterBattle(GameHost game)
    {
        StageTests.Deal(UNOColor.GREEN);
        return StageTests.EnterBattle(game);
    }

    // The heroes' passive skill puts, at the battle's start, a hero aura on each of them (ATK +50%)
    // and a team aura (AP maximum +2); both count two rounds down and end.
    [Fact]
    public void PassiveHeroAndTeamAurasLastTwoRounds()
    {
        using var game = new GameHost("Auras");
        EnterBattle(game);
        var deck = GameHost.Find<PhaseOneDeck>();
        HeroParam hero = BattleData.Ins.AllHero[0];
        float atk = hero.Base(HeroParamDef.ATK);
        for (int round = 0; round < 2; round++)
        {
            Assert.Equal(atk * 1.5f, hero.Final(HeroParamDef.ATK));
            Assert.Equal(12, BattleData.Ins.Max(BStat.AP));
            StageTests.BreakCombo(game, deck);
        }
        Assert.Equal(atk, hero.Final(HeroParamDef.ATK));
        Assert.Equal(10, BattleData.Ins.Max(BStat.AP));
        Assert.True(game.WaitFor(() => GameHost.Find<BattleUIManager>().m_apLabel.text == "0/10"), "next round");
    }

    // The monster's talent raises its attack from its appearance; wounded to half, it strikes back
    // at once (10% of the team's HP); when its countdown ends its act hits the team for 20% of its
    // HP and its aura halves the damage it takes for a round.
    [Fact]
    public void MonsterTalentReactionActionAndAuraActOnTheTeam()
    {
        using var game = new GameHost("MobAI");
        MonsterUI mob = EnterBattle(game);
        Assert.Equal("The monster grows fierce.", GameHost.Find<DialogCaller>().simpleHintText.text);
        Assert.Equal(75f, mob.TotalAtk);
        int max = BattleData.Ins.Max(BStat.HP);

        MonsterTeam.Ins.ReceiveAtkDisplay(new HeroFaithAtk(HeroFaith.BLUE, CharRace.HUMAN, 150));
        Assert.Equal(150, mob.HP);
        Assert.True(game.WaitFor(() => BattleData.Ins.Cur(BStat.HP) == max - Mathf.RoundToInt(max * 0.1f)), "struck back");
        Assert.True(game.WaitFor(() => !mob.DoingAction), "acted");

        var deck = GameHost.Find<PhaseOneDeck>();
        int hp = BattleData.Ins.Cur(BStat.HP);
        StageTests.BreakCombo(game, deck);
        Assert.Equal(hp, BattleData.Ins.Cur(BStat.HP));
        StageTests.BreakCombo(game, deck);
        Assert.True(game.WaitFor(() => mob.AuraMgr.HasAura(MobAuraType.DMG_REDUCE)), "aura");
        Assert.Equal(hp - Mathf.RoundToInt(max * 0.2f), BattleData.Ins.Cur(BStat.HP));
        MonsterTeam.Ins.ReceiveAtkDisplay(new HeroFaithAtk(HeroFaith.BLUE, CharRace.HUMAN, 100));
        Assert.Equal(100, mob.HP);
    }

    // A monster that dies acts no more: the first wave's, killed past half its HP (where it strikes
    // back), does not strike back from its slot once the second wave's monsters stand there.
    [Fact]
    public void ADeadMonsterActsNoMore()
    {
        using var game = new GameHost("Dead");
        EnterBattle(game);
        int max = BattleData.Ins.Max(BStat.HP);
        MonsterTeam.Ins.ReceiveAtkDisplay(new HeroFaithAtk(HeroFaith.BLUE, CharRace.HUMAN, 300));
        StageTests.BreakCombo(game, GameHost.Find<PhaseOneDeck>());
        Assert.True(game.WaitFor(() => MonsterTeam.Ins.AllAliveMob.Count == 2), "second wave");
        game.Frames(1);
        Assert.Equal(max, BattleData.Ins.Cur(BStat.HP));
    }

    // The passive skill's hero aura (ATK +50%) counts once in a hit: with a red card tapped, a red
    // hero's normal hit on the red monster and its skill's hit are the ATK its status shows.
    [Fact]
    public void AHeroAuraCountsOnceInAHit()
    {
        using var game = new GameHost("AuraHit");
        StageTests.Deal(UNOColor.RED);
        MonsterUI mob = StageTests.EnterBattle(game);
        HeroParam hero = BattleData.Ins.AllHero[0];
        int atk = Mathf.RoundToInt(hero.Final(HeroParamDef.ATK));
        game.Run("call UNOCardForTap OnClick");
        Assert.Equal(atk, new HeroNormalAtk(hero).TestDmg(mob));
        BattleData.Ins.AddQi(BattleData.Ins.Max(BStat.QI));
        game.Run("call BattleLogic.heroes[0] OnClick");
        Assert.Equal(300 - atk, mob.HP);
    }
}
