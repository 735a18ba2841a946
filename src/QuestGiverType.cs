/// <summary>
/// Quest giver kinds; YarnHillInfo casts it from an int.
/// </summary>
public enum QuestGiverType
{
    Witch
}
