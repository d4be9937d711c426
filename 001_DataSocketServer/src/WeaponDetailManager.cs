using UnityEngine;

/// <summary>
/// The weapon detail panel: picture, race, name, stars and stats of one weapon. Its close button
/// goes back to whichever panel opened it (SetCloseTo).
/// </summary>
public class WeaponDetailManager : MonoBehaviour
{
    public BindAtlasLoader m_image;
    public BindAtlasLoader m_race;
    public SetLabelString m_name;
    public GameObject[] m_stars;
    // HP, attack, heal, critical, critical damage, time, gift (anger) points.
    public SpriteNumberEx[] m_stats;
    public UIButton m_btnClose;

    void OnDestroy()
    {
        m_image = null;
        m_race = null;
        m_name = null;
        m_btnClose = null;
    }

    public void loadDetail(Weapon a_weapon)
    {
        m_image.LoadedBindAtlas(a_weapon.Desc);
        m_race.LoadedBindAtlas(a_weapon.RaceSprite);
        m_name.SetUp(a_weapon.Name);
        for (int i = 0; i < m_stars.Length; ++i)
            m_stars[i].SetActive(i < a_weapon.Star);
        int[] values = { a_weapon.HP, a_weapon.Attack, a_weapon.Heal, a_weapon.Critical, a_weapon.Critical_DMG, a_weapon.TimePoint, a_weapon.AngerPoint };
        for (int i = 0; i < m_stats.Length && i < values.Length; ++i)
            m_stats[i].Number = values[i];
    }

    /// <summary>
    /// A weapon piece shows the new weapon it makes; the piece's values[0] is that weapon's template.
    /// </summary>
    public void LoadDetailByPiece(ItemTemplate a_piece)
    {
        Weapon weapon = new Weapon();
        weapon.m_id = -1;
        weapon.m_template = a_piece.values[0];
        weapon.slot_id = new int[0];
        weapon.slot_usetime = new int[0];
        loadDetail(weapon);
    }

    /// <summary>
    /// The callback runs once, on the next close.
    /// </summary>
    public void SetCloseTo(EventDelegate a_callback)
    {
        m_btnClose.onClick.Clear();
        EventDelegate.Add(m_btnClose.onClick, a_callback, true);
    }
}
