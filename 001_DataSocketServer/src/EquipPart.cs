/// <summary>
/// Equip slots; WEAPON, with value 0, is the only member.
/// </summary>
public enum EquipPart
{
	WEAPON,
}
