/// <summary>
/// Lists four battle music kinds; NORMAL_02 comes last, with value 3.
/// </summary>
public enum BattleBGMType
{
	NORMAL_01,
	SMALL_BOSS,
	BIG_BOSS,
	NORMAL_02,
}
