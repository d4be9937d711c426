/// <summary>
/// Chat channels: system, chat and All, numbered 0 to 2.
/// </summary>
public enum ChatType
{
	SYSTEM,
	CHAT,
	All,
}
