/// <summary>
/// Three races with LENGTH equal to 3; NO_CARE, value 4, lies beyond that count.
/// </summary>
public enum CharRace
{
    HUMAN,
    GOD,
    ELF,
    LENGTH,
	NO_CARE,
}
