using System;

/// <summary>
/// A quest held in a QuestsContainer slot; a slot whose quest is of type None stands empty.
/// </summary>
[Serializable]
public class Quest
{
    public QuestType QuestType;
}
