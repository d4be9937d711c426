/*
 * Applies faith-threshold auras to the battle. For each faith value 0 through 3 that has a
 * configured FaithAura, it sums that faith through the card manager and picks one matching
 * setting. From that setting it gives every hero a passive aura and the team a passive team aura.
 * Both kinds are created from one HeroParam built with its default constructor, not from a real
 * hero. The shared curFaith field is set in Cast's loop and read while building tag ids, so the
 * cast helpers only work when reached from Cast.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FaithAuraSetting {
    public int overHeart;
    public HeroAuraCreator heroAura;
    public TeamAuraCreator teamAura;

    ~FaithAuraSetting() {
        heroAura = null;
        teamAura = null;
    }
}

[System.Serializable]
public class FaithAura {
    public HeroFaith faith;
    public List<FaithAuraSetting> settings;

    ~FaithAura() {
        settings.Clear();
        settings = null;
    }
}

public class FaithAuraCaster : MonoBehaviour {
    private const int NO_DELAY = 0;
    private const int ACTIVE_FOREVER = 0;

    public List<FaithAura> faithAuras;
    private List<HeroParam> allHeros;
    private HeroFaith curFaith;
    private HeroParam mockHero;
    private bool init = false;

    private void OnDestroy() {
        if (faithAuras != null) {
            faithAuras.Clear();
            faithAuras = null;
        }
        if (allHeros != null) {
            allHeros.Clear();
            allHeros = null;
        }
        mockHero = null;
    }

    private void Init() {
        if (!init) {
            allHeros = BattleData.Ins.AllHero;
            mockHero = new HeroParam();
            init = true;
        }
    }

    public void Cast() {
        Init();
        for (int i = 0; i < 4; i++) {
            curFaith = (HeroFaith)i;
            // Find returns the first aura whose faith matches, so later entries with the same
            // faith are ignored.
            FaithAura fa = faithAuras.Find((FaithAura content) => {
                return content.faith == curFaith;
            });
            if (fa != null) {
                CastOneFaith(fa);
            }
        }        
    }

    private void CastOneFaith(FaithAura fa) {
        int curSum = CardManager.Ins.GetFaithSum(fa.faith);
        // Settings are tried in list order, and only the first whose overHeart the sum reaches is
        // cast: with settings 10 then 5 and a sum of 7, only the 5 tier fires.
        foreach(FaithAuraSetting setting in fa.settings) {
            if(curSum >= setting.overHeart) {
                CastAura(setting);
                break;
            }
        }
    }

    private void CastAura(FaithAuraSetting setting) {
        // For faith RED and overHeart 5 this gives tag FAITH:RED-5 and group FAITH:RED-A5.
        string tagId = string.Format("FAITH:{0}-{1}", curFaith.ToString(), setting.overHeart);
        string groupId = string.Format("FAITH:{0}-A{1}", curFaith.ToString(), setting.overHeart);
        if (setting.heroAura != null) {
            CastHeroAura(setting.heroAura, tagId, groupId);
        }
        if (setting.teamAura != null) {
            CastTeamAura(setting.teamAura, tagId, groupId);
        }
    }

    private void CastHeroAura(HeroAuraCreator creator, string tagId, string groupId) {
        foreach (HeroParam hi in allHeros) {
            HeroAura ha = creator.Create(mockHero);
            if (ha != null) {
                ha.InitSetting(tagId, groupId, NO_DELAY, ACTIVE_FOREVER);
                hi.AddPassiveAura(ha);
            }
        }
    }

    private void CastTeamAura(TeamAuraCreator creator, string tagId, string groupId) {
        TeamAura ta = creator.Create(mockHero) as TeamAura;
        if(ta != null) {
            ta.InitSetting(tagId, groupId, NO_DELAY, ACTIVE_FOREVER);
            BattleData.Ins.AddPassiveTeamAura(ta);
        }
    }

}
