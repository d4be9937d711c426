/// <summary>
/// Lists nine battle animation states, from game start through loading.
/// </summary>
public enum BattleAnimState {
    BEGINE_GAME,
    WAVE_NORMAL,
    WAVE_WARNING,
    BEGINE_ROUND,
    IDLE,
    WIN,
    LOSE,
    RELIVE,
    LOADING,
}
