/// <summary>
/// Indexes battle stats; LENGTH comes last and equals their count, 6.
/// </summary>
public enum BStat {
    WAVE_IDX,
    HP,
    SHIELD,
    SP,
    AP,
    QI,
    LENGTH
}
