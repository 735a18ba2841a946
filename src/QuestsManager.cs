/*
 * Runs the daily quest cycle: it keeps three quest slots filled from the quest pool, counts
 * progress from gameplay stats events, and handles claiming and skipping. Init must run first,
 * because it loads the saved QuestsContainer that every other member reads and changes, and then
 * subscribes the handlers. Empty slots are refilled at most once per UTC day, and a skipped slot
 * is replaced only if no skip has been used that UTC day; SaveManager keeps both dates. Candidates
 * come from the pool, filtered by slot difficulty, with active and completed quests left out.
 * Master and Champion tiers unlock through completed lower tiers of the same quest type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class QuestsManager : SSingleton<QuestsManager>
{
    public static event Action QuestClaimedEvent;
    public static event Action QuestSkippedEvent;
    public static event Action QuestCompletedEvent;

    /// <summary>
    /// GetNextQuest maps only slot indices 0, 1 and 2 to difficulties, so any extra slot would be
    /// filled with null.
    /// </summary>
    public const int MAX_QUESTS = 3;
    public const int ACTIVE_QUESTS_COUNT = MAX_QUESTS;
    public const int MAX_CONDITIONS_PER_QUEST = 3;

    public const int MIN_LEVEL = 11;

    QuestsContainer questsContainer;

    public bool IsSkipAvailable
    {
        get
        {
            // True on any UTC calendar day other than that of the last skip: a skip at 23:50 UTC
            // becomes available again at 00:00 UTC.
            return DateTime.UtcNow.Date != SaveManager.GetQuestSkipDate().Date;
        }
    }

    public bool IsRefillAvailable
    {
        get
        {
            return DateTime.UtcNow.Date != SaveManager.GetQuestRefillDate().Date;
        }
    }

    /// <summary>
    /// Gates progress counting in IncreaseCurrentValues; slots are still loaded and refilled below
    /// this level.
    /// </summary>
    public bool IsQuestsEnabled
    {
        get
        {
            return PlayerProfile.GetCompletedLevelNum() >= MIN_LEVEL;
        }
    }

    public void Init ()
    {
        // Loading before subscribing means the handlers find a loaded container;
        // QuestsLevelStatsCounter.I must already exist here.
        LoadQuests();
        QuestsLevelStatsCounter.I.event_itemUsed += HandeItemUsed;
        QuestsLevelStatsCounter.I.event_specialItemUsed += HandeSpecialItemUsed;
        QuestsLevelStatsCounter.I.event_specialItemCreated += HandeSpecialItemCreated;
        QuestsLevelStatsCounter.I.event_goalCollected += HandeGoalCollected;
        QuestsLevelStatsCounter.I.event_specialCellRemoved += HandeSpecialCellRemoved;
        QuestsLevelStatsCounter.I.event_specialMatch += HandeSpecialMatch;
        SceneLoader.LevelLoadedAsync_Event += HandleLevelLoad;
    }

    /// <summary>
    /// Progress is saved elsewhere only when a quest completes, so the rest is persisted when
    /// leaving the Game scene.
    /// </summary>
    void HandleLevelLoad()
    {
        if (SceneLoader.PrevScene == Scenes.Game)
        {
            SaveQuests();
        }
    }

    public void SaveQuests ()
    {
        SaveManager.SaveQuests(questsContainer);
    }

    public void LoadQuests ()
    {
        questsContainer = SaveManager.GetQuests();

        ObtainQuests();
    }

    public List<Quest> GetActiveQuests ()
    {
        // Leaves out empty slots (null entries left after a claim), so the result can hold fewer
        // than MAX_QUESTS quests.
        return questsContainer.quests.Where(a => a != null).ToList();
    }

    public bool AnyQuestCompleted ()
    {
        return GetActiveQuests().Any(x=>x.IsCompleted);
    }

    void ObtainQuests (bool fromSkip = false, int skippedQuestInd = -1, Quest questToIgnore = null)
    {
        // Padding makes slot indices up to MAX_QUESTS - 1 valid for a shorter saved list.
        while (questsContainer.quests.Count < MAX_QUESTS)
        {
            questsContainer.quests.Add(null);
        }

        // A skip call replaces only the skipped slot, and only while today's skip is unused; in
        // every other case empty slots are filled only if today's refill has not happened.
        if (fromSkip && IsSkipAvailable)
        {
            if (skippedQuestInd != -1)
            {
                questsContainer.quests[skippedQuestInd] = GetNextQuest(skippedQuestInd, questToIgnore);
                SaveQuests();
            }
        }
        else if (IsRefillAvailable)
        {
            RefillQuests();
        }
    }

    /// <summary>
    /// Fills only null slots and keeps quests already in progress, then stamps the refill date so
    /// IsRefillAvailable stays false until the next UTC day.
    /// </summary>
    void RefillQuests ()
    {
        while (questsContainer.quests.Count < MAX_QUESTS)
        {
            questsContainer.quests.Add(null);
        }

        for (int i = 0; i < MAX_QUESTS; i++)
        {
            if (questsContainer.quests[i] == null)
            {
                questsContainer.quests[i] = GetNextQuest(i);
            }
        }

        SaveQuests();

        SaveManager.SaveQuestRefillDate(DateTime.UtcNow);
    }

    /// <summary>
    /// Slot 0 draws from difficulty a1 or a2, slot 1 from b1 and slot 2 from c1; any other index
    /// yields null.
    /// </summary>
    Quest GetNextQuest (int questInd, Quest questToIgnore=null)
    {
        Quest quest = null;

        if (questInd == 0)
        {
            quest = GetNextQuest(questToIgnore, QuestDifficultyType.a1, QuestDifficultyType.a2);
        }
        else if (questInd == 1)
        {
            quest = GetNextQuest(questToIgnore, QuestDifficultyType.b1);
        }
        else if (questInd == 2)
        {
            quest = GetNextQuest(questToIgnore, QuestDifficultyType.c1);
        }

        return quest;
    }

    Quest GetNextQuest (Quest questToIgnore, params QuestDifficultyType[] difficultyTypes)
    {
        List<Quest> availableQuests = GetAvailableQuests(difficultyTypes);

        // A quest of the ignored QuestType is dropped only when there is more than one candidate,
        // so a lone candidate of that type can still be returned.
        if (questToIgnore != null)
        {
            if (availableQuests.Count != 1)
            {
                availableQuests.RemoveAll(a => a.QuestType == questToIgnore.QuestType);
            }
        }

        Quest availableQuest = availableQuests.RandomElement();
        // When no candidate is left, the completed records for these difficulties are cleared and
        // the pick is retried on the widened pool.
        if (availableQuest == null)
        {
            ResetCompletedQuests(difficultyTypes);
            return GetNextQuest(questToIgnore, difficultyTypes);
        }

        return availableQuest;
    }

    /// <summary>
    /// Clears completion history and zeroes progress for every pool quest of the given
    /// difficulties, which also locks their Master and Champion tiers again.
    /// </summary>
    void ResetCompletedQuests (params QuestDifficultyType[] difficultyTypes)
    {
        AllQuests.Get().Where(a => difficultyTypes.Contains(a.QuestDifficultyType)).Do(a =>
            {
                questsContainer.completedQuests.Remove(a.Id);
                a.CompleteConditions.Do((b) =>
                    {
                        b.CurrentValue = 0;
                    });
            });
    }

    List<Quest> GetAvailableQuests (params QuestDifficultyType[] difficultyTypes)
    {
        // completedQuests here holds only pool quests of the requested difficulties, so the unlock
        // checks below look only within that set.
        List<Quest> diffQuests = AllQuests.Get().Where(a => difficultyTypes.Contains(a.QuestDifficultyType) && !questsContainer.quests.Contains(a)).ToList();
        List<Quest> completedQuests = diffQuests.Where(a => questsContainer.completedQuests.Contains(a.Id)).ToList();

        List<Quest> newQuests = diffQuests.Where(a => !completedQuests.Contains(a)).ToList();

        // A Novice quest is always offered. A Master quest is offered only once a Novice of the
        // same QuestType is completed, and a Champion only once a Master of that type is. Any
        // other difficulty is never offered.
        List<Quest> availableQuests = newQuests.Where(a =>
            {
                if (a.QuestDifficulty == QuestDifficulty.Novice)
                {
                    return true;
                }
                else
                {
                    if (a.QuestDifficulty == QuestDifficulty.Master)
                    {
                        if (completedQuests.Any(b=>b.QuestType == a.QuestType && b.QuestDifficulty == QuestDifficulty.Novice))
                        {
                            return true;
                        }
                    }

                    if (a.QuestDifficulty == QuestDifficulty.Champion)
                    {
                        if (completedQuests.Any(b=>b.QuestType == a.QuestType && b.QuestDifficulty == QuestDifficulty.Master))
                        {
                            return true;
                        }
                    }

                }

                return false;
            }).ToList();


        return availableQuests;
    }

    /// <summary>
    /// The claimed slot is left null, and ObtainQuests refills it only if today's refill is still
    /// unused, so it can stay empty until the next UTC day.
    /// </summary>
    public void ClaimQuestReward (Quest quest)
    {
        if (!questsContainer.quests.Contains(quest))
        {
            Debug.LogError("Trying claim quest that player has not");
            return;
        }

        quest.CompleteConditions.Do(a=>a.CurrentValue = 0);
        questsContainer.completedQuests.Add(quest.Id);
        questsContainer.quests[questsContainer.quests.IndexOf(quest)] = null;
        foreach (QuestReward reward in quest.QuestRewards)
        {
            reward.Claim();
        }

        ObtainQuests();

        QuestClaimedEvent?.Invoke();

        SaveQuests();
    }

    /// <summary>
    /// The skipped quest is recorded as completed, so it feeds the tier unlock checks like a
    /// claimed one. The skip date is saved after ObtainQuests, so that call still sees today's skip
    /// as available.
    /// </summary>
    public void SkipQuest (Quest quest)
    {
        quest.CompleteConditions.Do(a=>a.CurrentValue = 0);
        questsContainer.completedQuests.Add(quest.Id);
        int index = questsContainer.quests.IndexOf(quest);
        questsContainer.quests[index] = null;

        ObtainQuests(true, index, quest);
        SaveManager.SaveQuestSkipDate(DateTime.UtcNow);

        QuestSkippedEvent?.Invoke();
    }

    void HandeItemUsed (ItemType type, int amount)
    {
        QuestCompleteConditionType conditionType = QuestCompleteCondition.FromItemType(type);
        IncreaseCurrentValues(conditionType, amount);
    }

    void HandeSpecialItemUsed (SpecialItemType type, int amount)
    {
        QuestCompleteConditionType conditionType = QuestCompleteCondition.FromSpecialItemType(type, isCreating: false);
        IncreaseCurrentValues(conditionType, amount);
    }

    void HandeSpecialItemCreated(SpecialItemType type, int amount)
    {
        QuestCompleteConditionType conditionType = QuestCompleteCondition.FromSpecialItemType(type, isCreating: true);
        IncreaseCurrentValues(conditionType, amount);
    }

    void HandeGoalCollected (GoalInfo.GoalType type, int amount)
    {
    }

    void HandeSpecialCellRemoved (CellType type, int amount)
    {
    }

    void HandeSpecialMatch(Pair<SpecialItemType> type, int amount)
    {
        QuestCompleteConditionType conditionType = QuestCompleteCondition.FromSpecialMatch(type);
        IncreaseCurrentValues(conditionType, amount);
    }

    /// <summary>
    /// Adds amount to every matching condition on each active quest. It saves and raises
    /// QuestCompletedEvent only when the completed count rises, for example from 1 before to 2
    /// after.
    /// </summary>
    void IncreaseCurrentValues (QuestCompleteConditionType type, int amount)
    {
        if (!IsQuestsEnabled)
            return;
        
        if (type == QuestCompleteConditionType.None)
            return;

        int completedQuestsCount = GetActiveQuests().Count(a=>a.IsCompleted);

        GetActiveQuests().ForEach(a =>
            {
                a.CompleteConditions.ForEach(b =>
                    {
                        if (b.QuestCompleteConditionType == type)
                        {
                            b.CurrentValue += amount;
                        }
                    });
            });

        if (GetActiveQuests().Count(a=>a.IsCompleted) > completedQuestsCount)
        {
            SaveQuests();

            QuestCompletedEvent?.Invoke();
        }
    }
}
