/// <summary>
/// Four clan invite modes: free, verify, password and close, numbered 0 to 3.
/// </summary>
public enum ClanInviteType
{
	FREE,
	VERIFY,
	PASSWORD,
	CLOSE,
}
