/// <summary>
/// Names five apply sources, numbered 0 through 4 in order.
/// </summary>
public enum ApplyFrom
{
	Normal,
	Strong,
	Combine,
	Stage,
	Evolve,
}
