/// <summary>
/// A family of quests; its Novice, Master and Champion quests open one after the other.
/// </summary>
public enum QuestType
{
    None,
    Collector,
    Specialist,
    Creator,
    Combiner
}
