using System;

/// <summary>
/// Icon and display size of a quest's reward in QuestsUIConfig: the rewards view's element description under the
/// quests config's name.
/// </summary>
[Serializable]
public class QuestRewardElementItemDescription : RewardElementItemDescription
{
}
