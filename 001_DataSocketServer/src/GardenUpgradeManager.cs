/*
 * Drives a garden panel with two views: a base-house upgrade view drawn by ApplyBase and a
 * per-plot build view drawn by Apply. The current view is held in m_type, where GardenType.MAX
 * means the base view. Start subscribes OnQueryGardenInfo to garden and item data events and
 * HandleFeedBack to feedback responses, and OnDestroy removes them. Each data event redraws
 * whichever view m_type last selected, then refreshes the map buttons and the feedback timers. The
 * button handlers post level-up or feedback requests, and UpdateTime refreshes the feedback
 * countdowns every second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GardenUpgradeManager : MonoBehaviour
{
    /// <summary>
    /// Executed by OpenGarden after the build view for an unbuilt plot has been drawn.
    /// </summary>
    public EventDelegate m_selfAniCallback;
    /// <summary>
    /// Executed to leave the panel, both when OpenBaseHouse finds the garden at max level and after
    /// OnClickBuild posts its request.
    /// </summary>
    public EventDelegate m_exitAniCallback;

    public UIWarningMsg m_feedbackMsg;

    public SpriteNumberEx[] Level;
    public SpriteNumberEx[] curItemCount;
    public SpriteNumberEx[] needItemCount;
    public SpriteNumberEx[] curCapacity;
    public SpriteNumberEx[] nextCapacity;
    public SpriteNumberEx coinCoist;

    public BindAtlasLoader[] IconBuild1;
    public BindAtlasLoader[] IconBuild2;
    public BindAtlasLoader[] IconBuild3;

    public TweenColor[] curItemTween;
    public TweenColor[] coinCostTween;

    /// <summary>
    /// Read in groups of three per plot i: 3*i when the plot is unbuilt, 3*i+1 when it is built
    /// with nothing finished, and 3*i+2 when some garden of that type has finished growing.
    /// </summary>
    public string[] btnSpriteName = new string[]{"","","","","","","","","",};
    /// <summary>
    /// Only index 0 (base level above zero) and index 1 (level zero) are read, in UpdateBtn.
    /// </summary>
    public string[] baseSpriteName = new string[]{ "", "", "", "" };
    public UIButton[] m_mapBtn;
    public UIButton btnUpgrade;
    public UIButton btnBuild;
    public GameObject[] m_mapLabelObj;
    public GameObject[] buildTitleObj;
    public SetLabelString btnUpgradeLabel;

    public DesName[] UpgradeName;

    public GameObject[] feedbackObj;
    public SpriteTime[] feedbackTime;

    public GameObject UpgradeObj;
    public GameObject BuildObj;

    public List<EffectPlayer> m_upgradeEffect;
    public UIWarningMsg m_upgradeFullMsg;

    [HideInInspector]
    public GardenType type_Garden = GardenType.ORCHARD;
    [HideInInspector]
    public GardenType type_Orchard = GardenType.ARCHEOLOGY;
    [HideInInspector]
    public GardenType type_Archeology = GardenType.ARCHEOLOGY;

    /// <summary>
    /// MAX selects the base-house view, and any other value is the plot shown in the build view.
    /// OnQueryGardenInfo reads it so that a data refresh redraws the same view.
    /// </summary>
    GardenType m_type = GardenType.MAX;

    /// <summary>
    /// Scratch value shared by the UpdateBtn lambdas. If DateTime.TryParse fails, it leaves
    /// DateTime.MinValue here, so the elapsed time becomes huge and the garden counts as finished.
    /// </summary>
    DateTime temp_date;

    /// <summary>
    /// Set per plot in UpdateBtn to true while some garden of that type is still growing. Only
    /// entries 0 to 2 are written.
    /// </summary>
    List<bool> m_bGropingExist = new List<bool> { false, false, false, false };

    void Start()
    {
        WebResponseDispatcher.Register("GardenFeedBackResponse", HandleFeedBack);
        EventDelegate.Add(GardenDataManager.Ins.onQueryGardenInfo, OnQueryGardenInfo);
        EventDelegate.Add(GardenDataManager.Ins.onQueryGarden, OnQueryGardenInfo);
        EventDelegate.Add(ItemManager.Ins.onQueryItem, OnQueryGardenInfo);
        // Draws immediately because no data event may arrive soon. m_type is still MAX here, so
        // the base view is drawn.
        OnQueryGardenInfo();

        // The BUILD item with value 0, 1 or 2 is one of the three building materials. The same
        // value == i mapping feeds the material counts in ApplyBase and Apply.
        ItemTemplate item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll().Find(delegate (ItemTemplate content) { return content.m_itemType == ItemType.BUILD && content.value == 0; });
        for (int i = 0; i < this.IconBuild1.Length; ++i)
        {
            this.IconBuild1[i].LoadedBindAtlas(item.Desc);
        }

        item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll().Find(delegate (ItemTemplate content) { return content.m_itemType == ItemType.BUILD && content.value == 1; });
        for (int i = 0; i < this.IconBuild2.Length; ++i)
        {
            this.IconBuild2[i].LoadedBindAtlas(item.Desc);
        }
        
        item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll().Find(delegate (ItemTemplate content) { return content.m_itemType == ItemType.BUILD && content.value == 2; });
        for (int i = 0; i < this.IconBuild3.Length; ++i)
        {
            this.IconBuild3[i].LoadedBindAtlas(item.Desc);
        }

        // Runs once a second after a one-second delay, so the feedback countdowns keep ticking
        // between data events.
        InvokeRepeating("UpdateTime", 1f, 1f);
    }

    void OnDestroy()
    {
        buildTitleObj = null;
        m_selfAniCallback = null;
        m_exitAniCallback = null;
        m_upgradeEffect.Clear();
        m_upgradeEffect = null;

        WebResponseDispatcher.UnRegister("GardenFeedBackResponse", HandleFeedBack);
        EventDelegate.Remove(GardenDataManager.Ins.onQueryGardenInfo, OnQueryGardenInfo);
        EventDelegate.Remove(GardenDataManager.Ins.onQueryGarden, OnQueryGardenInfo);
        EventDelegate.Remove(ItemManager.Ins.onQueryItem, OnQueryGardenInfo);
    }

    /// <summary>
    /// Loops over feedbackDate.Count, so subLevel, feedbackObj and feedbackTime need at least that
    /// many entries.
    /// </summary>
    void UpdateTime()
    {
        GardenInfo info = GardenDataManager.Ins.GetGardenInfo();
        for (int i = 0; i < info.feedbackDate.Count; ++i)
        {
            // The ready marker shows only for a built plot whose last feedback is more than
            // FEEDBACK_HOUR hours old, which matches the condition OpenGarden uses to post a
            // request.
            feedbackObj[i].SetActive(info.subLevel[i] > 0 && (TempDataManager.Ins.Now - info.feedbackDate[i]).TotalHours > Define.FEEDBACK_HOUR);
            feedbackTime[i].gameObject.SetActive((info.subLevel[i] > 0));
            // With period P = 3600 * FEEDBACK_HOUR seconds, the remaining time is P minus the
            // elapsed seconds mod P. For example, if P were 28800 and 30000 s had elapsed, the mod
            // gives 1200 and the timer shows 27600.
            feedbackTime[i].TotalSecond = 3600 * Define.FEEDBACK_HOUR - (int)(TempDataManager.Ins.Now - info.feedbackDate[i]).TotalSeconds % (3600 * Define.FEEDBACK_HOUR);
        }
    }
    /// <summary>
    /// At max level it warns and exits without drawing. Otherwise the base view is shown.
    /// </summary>
    public void OpenBaseHouse()
    {
        m_type = GardenType.MAX;
        if (GardenDataManager.Ins.GetGardenInfo().Level >= Define.MAX_GARDEN_LEVEL)
        {
            WarningSystem.Instance.ShowWarningMessage(m_upgradeFullMsg);
            m_exitAniCallback.Execute();
            return;
        }
        ApplyBase();
    }

    /// <summary>
    /// An unbuilt plot opens the build view. A built plot with feedback due posts a feedback
    /// request, and the reply comes back through HandleFeedBack. A built plot that is not yet due
    /// does nothing.
    /// </summary>
    public void OpenGarden(GardenType a_type)
    {
        GardenInfo info = GardenDataManager.Ins.GetGardenInfo();
        if (info.subLevel[(int)a_type] <= 0)
        {
            Apply(a_type);
            m_selfAniCallback.Execute();
        }
        else if ((TempDataManager.Ins.Now - info.feedbackDate[(int)a_type]).TotalHours > Define.FEEDBACK_HOUR)
        {
            GardenFeedBackRequest request = new GardenFeedBackRequest();
            request.type = (int)a_type;
            UnityWebRequest.Instance.Post<GardenFeedBackRequest>(request, true);
        }
    }

    public void OnQueryGardenInfo()
    {
        if (m_type == GardenType.MAX)
        {
            ApplyBase();
        }
        else
        {
            Apply(m_type);
        }
        UpdateBtn();
        UpdateTime();
    }

    /// <summary>
    /// Buttons 0 to 2 are the plots, indexed by the integer value of GardenType, and button 3 is
    /// the base house.
    /// </summary>
    void UpdateBtn()
    {
        GardenInfo info = GardenDataManager.Ins.GetGardenInfo();
        for (int i = 0; i < 3; ++i)
        {
            if (info.subLevel[i] == 0)
            {
                m_mapBtn[i].normalSprite = btnSpriteName[3 * i];
            }
            else
            {
                // The lambda captures the loop variable i. This is sound only because FindAll and
                // Exists run synchronously within the same iteration.
                List<GardenTemplate> tempList = DataManager.instance.GetStorage<GardenTemplateStorage>().GetAll().FindAll(delegate (GardenTemplate content) { return (int)content.m_type == i; });

                // True when some planted garden of this type has grown at least m_useMinute
                // minutes. For example, with m_useMinute 60, one started 90 minutes ago counts.
                bool isLight = tempList.Exists(delegate (GardenTemplate content)
                {
                    return GardenDataManager.Ins.GetGardens().Exists(delegate (GardenPacket content2)
                    {
                        if (content.ID == content2.template)
                        {
                            DateTime.TryParse(content2.startDate, out temp_date);
                            return (TempDataManager.Ins.Now - temp_date).TotalMinutes >= content.m_useMinute;
                        }
                        return false;
                    });
                });
                // The opposite test: true when some garden of this type is still short of
                // m_useMinute.
                m_bGropingExist[i] = tempList.Exists(delegate (GardenTemplate content)
                {
                    return GardenDataManager.Ins.GetGardens().Exists(delegate (GardenPacket content2)
                    {
                        if (content.ID == content2.template)
                        {
                            DateTime.TryParse(content2.startDate, out temp_date);
                            return (TempDataManager.Ins.Now - temp_date).TotalMinutes < content.m_useMinute;
                        }
                        return false;
                    });
                });
                m_mapBtn[i].normalSprite = isLight ? btnSpriteName[3 * i + 2] : btnSpriteName[3 * i + 1];
            }
            m_mapLabelObj[i].SetActive(info.subLevel[i] > 0);
        }

        m_mapBtn[3].normalSprite = info.Level > 0? baseSpriteName[0] : baseSpriteName[1];
        m_mapLabelObj[3].SetActive(info.Level > 0);
    }

    /// <summary>
    /// Also resets m_type to MAX so that later refreshes stay on this view.
    /// </summary>
    void ApplyBase()
    {
        m_type = GardenType.MAX;
        GardenInfo info = GardenDataManager.Ins.GetGardenInfo();
        foreach (SpriteNumberEx temp in Level)
        {
            temp.Number = info.Level;
        }

        // GardenCapacity is indexed by level, and the x, y and z components of each entry are the
        // three material capacities, read as [i]. At level 2, current is entry 2, next is entry 3
        // and the cost is GardenLevelUpCost[2]. At max level, both current and next use the last
        // entry.
        Vector3 curCoinCost = info.Level >= Define.MAX_GARDEN_LEVEL ? DataManager.Config.GardenCapacity[DataManager.Config.GardenCapacity.Count - 1] : DataManager.Config.GardenCapacity[info.Level];
        Vector3 nextCoinCost = info.Level >= Define.MAX_GARDEN_LEVEL ? DataManager.Config.GardenCapacity[DataManager.Config.GardenCapacity.Count - 1] : DataManager.Config.GardenCapacity[info.Level + 1];
        // A zero cost at max level makes every material count as enough.
        Vector3 cost = info.Level >= Define.MAX_GARDEN_LEVEL ? Vector3.zero : DataManager.Config.GardenLevelUpCost[info.Level];

        // Upgrade is enabled only if all three material counts meet their costs.
        bool bBuildEnough = true;
        for (int i = 0; i < 3; ++i)
        {
            ItemTemplate item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll().Find(delegate (ItemTemplate content) { return content.m_itemType == ItemType.BUILD && content.value == i; });
            curItemCount[i].Number = ItemManager.Ins.GetItemAmount(item.ID);
            needItemCount[i].Number = (int)cost[i];
            nextCapacity[i].Number = (int)nextCoinCost[i];
            curCapacity[i].Number = (int)curCoinCost[i];
            bBuildEnough &= curItemCount[i].Number >= needItemCount[i].Number;
            // Restarts the tween, keeps it running only when the material is short, and resets the
            // colour so an idle tween leaves the number white.
            curItemTween[i].ResetToBeginning();
            curItemTween[i].PlayForward();
            curItemTween[i].enabled = curItemCount[i].Number < needItemCount[i].Number;
            curItemTween[i].value = Color.white;
        }

        btnUpgrade.isEnabled = bBuildEnough;
        btnUpgradeLabel.SetUp(info.Level == 0 ? UpgradeName[0] : UpgradeName[1]);

        UpgradeObj.SetActive(true);
        BuildObj.SetActive(false);
    }
    /// <summary>
    /// Draws the build view for a_type and remembers it in m_type.
    /// </summary>
    void Apply(GardenType a_type)
    {
        m_type = a_type;
        bool bBuildEnough = true;

        GardenInfo info = GardenDataManager.Ins.GetGardenInfo();
        // Once any plot is built, a new plot costs GardenNewCost materials plus GARDEN_BUILD_COST
        // coins. The else branch makes the first plot free by showing zero needs and a zero coin
        // cost.
        if (info.subLevel.Exists(delegate (int content) { return content > 0; }))
        {
            for (int i = 0; i < 3; ++i)
            {
                ItemTemplate item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll().Find(delegate (ItemTemplate content) { return content.m_itemType == ItemType.BUILD && content.value == i; });
                curItemCount[i].Number = ItemManager.Ins.GetItemAmount(item.ID);
                needItemCount[i].Number = (int)DataManager.Config.GardenNewCost[i];
                bBuildEnough &= curItemCount[i].Number >= needItemCount[i].Number;
                curItemTween[i].ResetToBeginning();
                curItemTween[i].PlayForward();
                curItemTween[i].enabled = curItemCount[i].Number < needItemCount[i].Number;
                curItemTween[i].value = Color.white;
            }
            coinCoist.Number = Define.GARDEN_BUILD_COST;
            foreach (TweenColor temp in coinCostTween)
            {
                temp.ResetToBeginning();
                temp.PlayForward();
                // The coin cost flashes only when the GAME coins are too few.
                temp.enabled = !UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, Define.GARDEN_BUILD_COST);
                temp.value = Color.white;
            }
        }
        else
        {
            for (int i = 0; i < 3; ++i)
            {
                ItemTemplate item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll().Find(delegate (ItemTemplate content) { return content.m_itemType == ItemType.BUILD && content.value == i; });
                curItemCount[i].Number = ItemManager.Ins.GetItemAmount(item.ID);
                needItemCount[i].Number = 0;
            }
            coinCoist.Number = 0;
            foreach (TweenColor temp in coinCostTween)
            {
                temp.enabled = false;
                temp.value = Color.white;
            }
        }
        for (int i = 0; i < 3; ++i)
        {
            // Shows only the title for the selected plot type.
            buildTitleObj[i].SetActive(i == (int)a_type);
        }

        // Checks coins against the displayed cost, which is 0 for the first plot. The next line
        // disables the button if this plot is already built.
        bBuildEnough &= UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, coinCoist.Number);
        bBuildEnough &= info.subLevel[(int)a_type] == 0;
        btnBuild.isEnabled = bBuildEnough;

        UpgradeObj.SetActive(false);
        BuildObj.SetActive(true);
    }

    public void OnClickBuild()
    {
        GardenLevelUpRequest request = new GardenLevelUpRequest();
        // Sends the selected plot type. OnClickUpgrade sends -1 instead for the base upgrade.
        request.type = (int)m_type;
        UnityWebRequest.Instance.Post<GardenLevelUpRequest>(request, true);

        m_exitAniCallback.Execute();
    }

    public void OnClickUpgrade()
    {
        GardenInfo info = GardenDataManager.Ins.GetGardenInfo();
        if (info.Level >= Define.MAX_GARDEN_LEVEL)
        {
            WarningSystem.Instance.ShowWarningMessage(m_upgradeFullMsg);
        }
        else
        {
            GardenLevelUpRequest request = new GardenLevelUpRequest();
            request.type = -1;
            UnityWebRequest.Instance.Post<GardenLevelUpRequest>(request, true);
            // The effects play as soon as the request is posted, without waiting for a reply.
            m_upgradeEffect.ForEach(delegate(EffectPlayer content) { content.PlayEffect(); });
        }
    }

    public void HandleFeedBack(string jsonText)
    {
        // An empty reply is ignored. Otherwise the reward count is formatted into the feedback
        // message.
        if (jsonText.Length > 0)
        {
            GardenFeedBackResponse response = JsonConverter.ToObject<GardenFeedBackResponse>(jsonText);
            WarningSystem.Instance.ShowWarningMessage(m_feedbackMsg.title.Name, string.Format(m_feedbackMsg.content.Name, response.count));
            WarningSystem.Instance.ShowWarningPicture(UICommon.GetIconDes(CoinDef.SHOP));
        }
    }

}
