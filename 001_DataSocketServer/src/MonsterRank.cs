/*
 * Declares three ranks; LENGTH is 3, their count.
 */
using UnityEngine;

public enum MonsterRank
{
    SOLDIER,
    ELITE,
    BOSS,
    LENGTH
}
