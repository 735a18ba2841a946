/// <summary>
/// State of a quest giver's quest on the map.
/// </summary>
public enum QuestState
{
    Usual,
    New,
    Past
}
