/// <summary>
/// Three movement kinds for DebrisData.moveType, IMMOBILE = 0 through MOVE = 2.
/// </summary>
public enum MoveType
{
    IMMOBILE,
    HORIZONTAL,
    MOVE
}
