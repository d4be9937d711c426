/*
 * Serializable pair of a weapon image loader and its attack-number display.
 */
using UnityEngine;

[System.Serializable]
public class preposweapon {
    public BindAtlasLoader m_image;
    public SpriteNumberEx m_attack;
}
