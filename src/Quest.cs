using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A quest held in a QuestsContainer slot; a slot whose quest is of type None stands empty.
/// Quests are the same quest when their Ids are, so a quest read back from the save matches its
/// entry in AllQuests.
/// </summary>
[Serializable]
public class Quest
{
    public string Id;
    public QuestType QuestType;
    public QuestDifficulty QuestDifficulty;
    public QuestDifficultyType QuestDifficultyType;
    public List<QuestCompleteCondition> CompleteConditions = new List<QuestCompleteCondition>();
    public List<QuestReward> QuestRewards = new List<QuestReward>();

    /// <summary>
    /// Done when every one of its conditions is.
    /// </summary>
    public bool IsCompleted
    {
        get { return CompleteConditions.All(a => a.IsCompleted); }
    }

    public override bool Equals(object obj)
    {
        Quest other = obj as Quest;
        return other != null && other.Id == Id;
    }

    public override int GetHashCode()
    {
        return Id == null ? 0 : Id.GetHashCode();
    }
}
