/// <summary>
/// Four bubble kinds, numbered from 0 in declared order (DIALOG = 0).
/// </summary>
public enum BubbleType
{
    DIALOG,
    DESCRIPTION,
    CHOICE,
    LOCK
}
