/// <summary>
/// Sound enum whose only member, UNDEFINED, has the value -1.
/// </summary>
public enum DefaultSound
{
	UNDEFINED = -1,
}
