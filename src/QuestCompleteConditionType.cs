public enum QuestCompleteConditionType
{
    None
}
