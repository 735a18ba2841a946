/// <summary>
/// Quest difficulty levels, numbered by declared order: Novice 0, Master 1, Champion 2.
/// </summary>
public enum QuestDifficulty
{
    Novice,
    Master,
    Champion
}
