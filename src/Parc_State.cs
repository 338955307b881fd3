/// <summary>
/// Park states, NONE = 0 through PAUSE = 10, in declared order.
/// </summary>
public enum Parc_State
{
    NONE,
    EXPLORATION,
    ADVISOR,
    SELECTION,
    PLACEMENT,
    DECOPLACEMENT,
    VALIDATION,
    UNLOCK,
    STATS,
    MYSTERY,
    PAUSE
}
