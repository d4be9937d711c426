/*
 * One reward tier row. Apply stores the tier's score threshold in m_score and the next tier's
 * threshold in m_nextScore. It then fills the row with SignUnit icons from the gift template, in
 * this order: coins, bound characters, weapons, items. UpdateScore uses the score it is given to
 * decide whether the row is masked and, for daily tiers, whether it is marked as received. The
 * BGColor setter turns gray into a visible mask.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchReward : MonoBehaviour {

    private int index;

    private MatchRewardType m_type;

    public UISprite m_BG;
    public GameObject m_get;
    public GameObject m_mask;
    public SpriteNumberEx m_score;

    private int m_nextScore;

    public List<SignUnit> m_items;
    public GameObject m_prefab;
    public Transform UnitRoot;

    /// <summary>
    /// Unit n of a row sits at Root + n·Offset, so the third unit (n = 2) lands at (270, 0).
    /// </summary>
    public Vector3 Root = new Vector3(130, 0, 0);
    public Vector3 Offset = new Vector3(70, 0, 0);

    public void Apply(MatchRewardType a_type,int a_index,int a_score,int a_next,int a_gift) {
        this.m_type = a_type;
        index = a_index;
        m_score.Number = a_score;
        m_nextScore = a_next;

        // Counts only the units actually created, so a null template that is skipped leaves no gap
        // in the row.
        int t_countIndex = 0;
        GiftTemplate t_giftTemplate = DataManager.instance.
            GetStorage<GiftTemplateStorage>().GetAt(a_gift);

        for (int i = 0; i < t_giftTemplate.m_coins.Count; i++) {
            GiftCoinDef t_coinDef = t_giftTemplate.m_coins[i];
            GameObject t_unit = Instantiate(m_prefab) as GameObject;
            t_unit.transform.parent = UnitRoot;
            t_unit.transform.localScale = Vector3.one;
            t_unit.transform.localRotation = Quaternion.identity;
            t_unit.transform.localPosition = Root + t_countIndex * Offset;

            SignUnit t_signUnit = t_unit.GetComponent<SignUnit>();
            t_signUnit.Apply(t_countIndex, UICommon.GetIconDes(t_coinDef.m_type),
                t_coinDef.m_value, ItemType.NONE);
            m_items.Add(t_signUnit);
            t_countIndex++;
        }

        for (int i = 0; i < t_giftTemplate.m_bind_chars.Count; i++) {
            PlayerTemplate t_playerTemplate = t_giftTemplate.m_bind_chars[i].Get();
            if (t_playerTemplate != null) {
                GameObject t_unit = Instantiate(m_prefab) as GameObject;
                t_unit.transform.parent = UnitRoot;
                t_unit.transform.localScale = Vector3.one;
                t_unit.transform.localRotation = Quaternion.identity;
                t_unit.transform.localPosition = Root + t_countIndex * Offset;

                SignUnit t_signUnit = t_unit.GetComponent<SignUnit>();
                t_signUnit.m_icon.LoadedBindAtlas(UICommon.generateCharAtlasByID(t_playerTemplate.m_iconImage),
                    t_playerTemplate.m_iconImage.ToString());
                t_signUnit.m_name.SetUp(t_playerTemplate.m_name);
                // Characters get their icon atlas and name set directly, then use the two-argument
                // Apply.
                t_signUnit.Apply(t_countIndex, 1);
                m_items.Add(t_signUnit);
                t_countIndex++;
            }
        }

        for (int i = 0; i < t_giftTemplate.m_bind_weapons.Count; i++) {
            WeaponTemplate t_weaponTemplate = t_giftTemplate.m_bind_weapons[i].Get();
            if (t_weaponTemplate != null) {
                GameObject t_unit = Instantiate(m_prefab) as GameObject;
                t_unit.transform.parent = UnitRoot;
                t_unit.transform.localScale = Vector3.one;
                t_unit.transform.localRotation = Quaternion.identity;
                t_unit.transform.localPosition = Root + t_countIndex * Offset;

                SignUnit t_signUnit = t_unit.GetComponent<SignUnit>();
                t_signUnit.Apply(t_countIndex, t_weaponTemplate.m_describe,
                    1, ItemType.NONE);
                m_items.Add(t_signUnit);
                t_countIndex++;
            }
        }

        for (int i = 0; i < t_giftTemplate.m_bind_items.Count; i++) {
            ItemTemplate t_itemTemplate = t_giftTemplate.m_bind_items[i].Get();
            if (t_itemTemplate != null) {
                // m_itemCount is read at the same index, so it must stay parallel to m_bind_items.
                int t_itemCount = t_giftTemplate.m_itemCount[i];
                GameObject t_unit = Instantiate(m_prefab) as GameObject;
                t_unit.transform.parent = UnitRoot;
                t_unit.transform.localScale = Vector3.one;
                t_unit.transform.localRotation = Quaternion.identity;
                t_unit.transform.localPosition = Root + t_countIndex * Offset;

                SignUnit t_signUnit = t_unit.GetComponent<SignUnit>();
                t_signUnit.Apply(t_countIndex, t_itemTemplate.Desc,
                    t_itemCount, t_itemTemplate.m_itemType);
                m_items.Add(t_signUnit);
                t_countIndex++;
            }
        }
    }

    /// <summary>
    /// m_score.Number holds this tier's threshold and is compared against the score passed in.
    /// </summary>
    public void UpdateScore(int a_score) {
        switch(m_type) {
            case MatchRewardType.Day: {
                    BGColor = Color.white;
                    // A daily tier the score has reached shows the received marker and is masked;
                    // with threshold 100 and score 120, the marker is on and the row is gray.
                    m_get.SetActive(m_score.Number <= a_score);
                    BGColor = m_score.Number <= a_score?
                        Color.gray : Color.white;
                } break;
            case MatchRewardType.Week: {
                        // A week tier stays unmasked only for the band the score sits in. With
                        // thresholds 100 and 200 and a score of 150, the 100 tier is white and the
                        // 200 tier is gray. The last tier's next threshold is int.MaxValue, so it
                        // stays current for any score above it.
                        BGColor = m_score.Number <= a_score && m_nextScore > a_score
                            ? Color.white : Color.gray;
                        m_get.SetActive(false);
                } break;
        }
    }

    /// <summary>
    /// Write-only: any color other than gray hides the mask.
    /// </summary>
    public Color BGColor {set {
            m_mask.SetActive(value == Color.gray);
        }
    }

    public void OnDestroy() {
        m_BG = null;
        m_items.Clear();
        m_items = null;
        m_score = null;
    }
}
