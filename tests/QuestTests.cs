/*
 * Tests QuestsManager directly on an empty save: the first three slots, claiming a finished quest,
 * one skip a day, saving and loading, and a real level feeding a quest's counter. StartQuests
 * gives a manager whose quests come from an empty save. Complete marks a quest as done without any
 * play by setting every condition to its target.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Daily quests: the manager's slots, claim and skip, with the shipped quest list.
    public class QuestTests : GameTest
    {
        // A started game with an empty save.
        private QuestsManager StartQuests()
        {
            Game.Start();
            // DeleteAll runs after Start and before LoadQuests, so the quests are loaded from an
            // empty save and not from what Start read.
            SaveManager.DeleteAll();
            QuestsManager quests = SSingleton<QuestsManager>.I;
            quests.LoadQuests();
            return quests;
        }

        private static void Complete(Quest quest)
        {
            // Once every condition's current value equals its target, AnyQuestCompleted returns
            // true.
            quest.CompleteConditions.ForEach(a => a.CurrentValue = a.TargetValue);
        }

        [Fact]
        public void ANewPlayerGetsANoviceQuestFromEachSlotsPool()
        {
            QuestsManager quests = StartQuests();

            var active = quests.GetActiveQuests();

            // Slot 0 draws a1 or a2, slot 1 draws b1 and slot 2 draws c1, and all three are
            // Novice.
            Assert.Equal(QuestsManager.MAX_QUESTS, active.Count);
            Assert.All(active, a => Assert.Equal(QuestDifficulty.Novice, a.QuestDifficulty));
            Assert.Contains(active[0].QuestDifficultyType, new[] { QuestDifficultyType.a1, QuestDifficultyType.a2 });
            Assert.Equal(QuestDifficultyType.b1, active[1].QuestDifficultyType);
            Assert.Equal(QuestDifficultyType.c1, active[2].QuestDifficultyType);
            Assert.False(quests.AnyQuestCompleted());
        }

        [Fact]
        public void ClaimingADoneQuestGrantsItsRewardsAndTheSlotStaysEmptyUntilTomorrow()
        {
            QuestsManager quests = StartQuests();
            Quest quest = quests.GetActiveQuests()[2];
            Complete(quest);
            int gold = PlayerProfile.Gold;
            // First throws if the quest has no booster reward, which fails the test.
            QuestReward gift = quest.QuestRewards.First(a => !a.IsGold);
            int boosters = PlayerProfile.GetBoostersAmount(gift.BoosterType);
            // Counts raises of the static claim event; the handler is removed in finally.
            int claimed = 0;
            Action onClaimed = () => claimed++;
            QuestsManager.QuestClaimedEvent += onClaimed;
            try
            {
                Assert.True(quests.AnyQuestCompleted());

                quests.ClaimQuestReward(quest);

                // Gold grows by the sum of every gold reward, and the gift's booster grows by
                // gift.Count.
                Assert.Equal(gold + quest.QuestRewards.Where(a => a.IsGold).Sum(a => a.Count), PlayerProfile.Gold);
                Assert.Equal(boosters + gift.Count, PlayerProfile.GetBoostersAmount(gift.BoosterType));
                Assert.Equal(1, claimed);
                // The claimed quest leaves its slot: two quests stay active, and its conditions
                // are reset to 0.
                Assert.Equal(2, quests.GetActiveQuests().Count);
                Assert.DoesNotContain(quest, quests.GetActiveQuests());
                Assert.All(quest.CompleteConditions, a => Assert.Equal(0, a.CurrentValue));
            }
            finally
            {
                QuestsManager.QuestClaimedEvent -= onClaimed;
            }
        }

        [Fact]
        public void ASkippedQuestIsReplacedFromItsPoolByAnotherTypeOnlyOnceADay()
        {
            QuestsManager quests = StartQuests();
            Quest skipped = quests.GetActiveQuests()[1];

            quests.SkipQuest(skipped);

            Quest replacement = quests.GetActiveQuests()[1];
            Assert.NotEqual(skipped.Id, replacement.Id);
            Assert.NotEqual(skipped.QuestType, replacement.QuestType);
            // The replacement sits in the same slot, comes from the same b1 pool, and has a new id
            // and a different quest type; after it, no second skip is offered that day.
            Assert.Equal(QuestDifficultyType.b1, replacement.QuestDifficultyType);
            Assert.False(quests.IsSkipAvailable);
        }

        [Fact]
        public void ProgressIsKeptAcrossASaveAndALoad()
        {
            QuestsManager quests = StartQuests();
            Quest quest = quests.GetActiveQuests()[2];
            // Partial progress of 2 on the first condition is saved and then loaded back into the
            // same manager.
            quest.CompleteConditions[0].CurrentValue = 2;
            quests.SaveQuests();

            quests.LoadQuests();

            Quest loaded = quests.GetActiveQuests()[2];
            Assert.Equal(quest.Id, loaded.Id);
            Assert.Equal(2, loaded.CompleteConditions[0].CurrentValue);
            // The load neither adds nor drops a slot.
            Assert.Equal(3, quests.GetActiveQuests().Count);
        }

        // A level past the quests' first level played to its end hands its totals to the day's quests, which are
        // saved when the player is back on the map.
        [Fact]
        public void APlayedLevelPastTheQuestsFirstLevelCountsTowardTheDaysQuestsAndIsSaved()
        {
            QuestCompleteCondition condition = null;

            // Level 21 has a score goal.
            PlayScoreLevelFromMap(20, 21, beforeMove: (board, move) =>
            {
                // Before the move, the first quest's first condition is pointed at the kind of
                // item being moved and reset to 0, so the level's matches count toward it.
                condition = SSingleton<QuestsManager>.I.GetActiveQuests()[0].CompleteConditions[0];
                condition.QuestCompleteConditionType = QuestCompleteCondition.FromItemType(board.GetItemByPosition(move.MoveFromPosition).Type);
                condition.CurrentValue = 0;
            });

            // At least 3, the size of one match of the moved kind.
            Assert.True(condition.CurrentValue >= 3);
            Game.Command("call GameResultWindow.Next");
            Assert.True(Engine.RunUntil(() => MapWorldsSetter.Exists && MapWorldsSetter.I.isInited, 30f));

            // After returning to the map, the saved quest holds the same count as the one in
            // memory.
            Assert.Equal(condition.CurrentValue, SaveManager.GetQuests().quests[0].CompleteConditions[0].CurrentValue);
        }
    }
}
