public enum QuestType
{
    None
}
