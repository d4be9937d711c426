/// <summary>
/// Three clan creation pages: create, search and apply, numbered 0 to 2.
/// </summary>
public enum ClanCreatePage 
{
	CREATE,
	SEARCH,
	APPLY,
}
