/// <summary>
/// Three clan setting kinds: invite, info in and info out, numbered 0 to 2.
/// </summary>
public enum ClanSettingType
{
	INVITE,
	INFO_IN,
	INFO_OUT,
}
