/*
 * Decides which card collection elements a level completion or a chest grants. The element count
 * is split between the target world and earlier worlds by a configured factor. The target share
 * can start with one card the target collection still needs. The earlier-world share is spread
 * over the worlds below the target, with higher worlds weighted more. All parts are merged into
 * one CardCollectionRewards, so a repeated type and element pair becomes one reward with a larger
 * count.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CardCollectionsRewarder
{
    /// <summary>
    /// Uses the player's highest opened world in card collecting mode and creates its collection if
    /// missing. A chest never forces a needed card.
    /// </summary>
    public static CardCollectionRewards GetRewardsForChest(int rewardElementsCount)
    {
        int world = PlayerProfile.GetOpenedWorldNum(AdventureType.CardCollecting);
        return GetRewards(world, rewardElementsCount, false, CardCollectionsManager.GetCardCollectionByWorldNumber(world));
    }

    public static CardCollectionRewards GetRewardsForLevelCompleted(int previousStarsCount, int newStarsCount, int targetWorld, CardCollection targetWorldCardCollection)
    {
        // The needed-card attempt depends on this completion's star total, not on the gain, so 2
        // or 3 stars qualify. A zero gain still returns empty before the flag is used.
        bool tryGiveNeccessaryCardForTargetWorld = newStarsCount > 1;
        int rewardElementsCount = GetRewardElementsCountForLevelCompleted(newStarsCount, previousStarsCount);
        var rewards = GetRewards(targetWorld, rewardElementsCount, tryGiveNeccessaryCardForTargetWorld, targetWorldCardCollection);
        return rewards;
    }

    private static CardCollectionRewards GetRewards(int targetWorld, int rewardElementsCount, bool tryGiveNeccessaryCardForTargetWorld, CardCollection targetWorldCardCollection)
    {
        CardCollectionRewards rewards = new CardCollectionRewards();
        // A zero count, from no new stars or an empty chest, returns an empty set before any
        // collection is touched.
        if (rewardElementsCount == 0) return rewards;

        int rewardElementsCountForTargetWorld;
        int rewardElementsCountForPreviousWorlds;
        GetRewardsCount(targetWorld, rewardElementsCount, out rewardElementsCountForTargetWorld, out rewardElementsCountForPreviousWorlds);
       
        // The needed card counts against the target share, e.g. a share of 3 becomes 1 needed card
        // plus 2 random ones. With a share of 0, no needed card is tried.
        if (tryGiveNeccessaryCardForTargetWorld && rewardElementsCountForTargetWorld > 0)
        {
            var neccessaryReward = TryGiveNeccessaryCardForTargetWorld(targetWorldCardCollection);
            if (neccessaryReward != null)
            {
                rewardElementsCountForTargetWorld--;
                rewards.Add(neccessaryReward);
            }
        }
        var randomRewards = GetRewards(targetWorld, rewardElementsCountForTargetWorld, rewardElementsCountForPreviousWorlds);
        rewards.Add(randomRewards);
        return rewards;
    }

    private static void GetRewardsCount(int openedWorld, int rewardElementsCount, out int rewardElementsCountForTargetWorld, out int rewardElementsCountForPreviousWorlds)
    {
        // For example, 6 cards with a factor of 0.5 give 3 to the target world and 3 to earlier
        // worlds.
        rewardElementsCountForTargetWorld = GetRewardsCountForWorld(openedWorld, rewardElementsCount);
        rewardElementsCountForPreviousWorlds = rewardElementsCount - rewardElementsCountForTargetWorld;
    }
    
    private static int GetRewardsCountForWorld(int targetWorld, int rewardElements)
    {
        // World 0 has no earlier worlds, so it receives the whole count and the earlier-world
        // share is 0.
        if (targetWorld == 0) return rewardElements;

        // Mathf.RoundToInt rounds halves to the even integer, e.g. 5 cards at factor 0.5 give 2 to
        // the target world and 3 to earlier worlds.
        return Mathf.RoundToInt(rewardElements * SOSingleton<CardCollectionsConfig>.I.CardCollectionRewardElementsForTargetWorldFactor);
    }

    private static CardCollectionReward TryGiveNeccessaryCardForTargetWorld(CardCollection targetWorldCardCollection)
    {
        // The result is a nullable number. Null means no card is forced, and the caller leaves the
        // target share unchanged.
        var elementNumber = targetWorldCardCollection.GetRandomNotGatheredElementNumber();
        if (elementNumber != null)
        {
            return new CardCollectionReward(targetWorldCardCollection.Type, elementNumber.Value);
        }
        return null;
    }

    private static CardCollectionRewards GetRewards(int targetWorld, int rewardElementsCountForTargetWorld, int rewardElementsForPreviousWorlds)
    {
        CardCollectionRewards rewards = new CardCollectionRewards();
        CardCollectionRewards rewardsForTargetWorld = GetRewardsForTargetWorld(rewardElementsCountForTargetWorld, targetWorld);
        rewards.Add(rewardsForTargetWorld);
        CardCollectionRewards rewardsForPreviousWorlds = GetRewardsForPreviousWorlds(rewardElementsForPreviousWorlds, targetWorld);
        rewards.Add(rewardsForPreviousWorlds);
        return rewards;
    }

    private static CardCollectionRewards GetRewardsForTargetWorld(int rewardsCount, int targetWorld)
    {
        CardCollectionType cardCollectionType = CardCollectionsManager.GetCardCollectionTypeForWorld(targetWorld);

        CardCollectionRewards rewards = new CardCollectionRewards();
        for (int i = 0; i < rewardsCount; i++)
        {
            rewards.Add(new CardCollectionReward(cardCollectionType));
        }

        return rewards;
    }
    
    private static CardCollectionRewards GetRewardsForPreviousWorlds(int rewardElementsForPreviousWorlds, int targetWorld)
    {
        CardCollectionRewards rewards = new CardCollectionRewards();
        // Only target worlds above 0 reach here with a nonzero count, so the weighted pick always
        // has at least one world to choose from.
        if (rewardElementsForPreviousWorlds != 0)
        {
            var cardCollectionTypes = GetCardCollectionTypesForPreviousWorlds(targetWorld, rewardElementsForPreviousWorlds);
            for (int i = 0; i < rewardElementsForPreviousWorlds; i++)
            {
                rewards.Add(new CardCollectionReward(cardCollectionTypes[i]));
            }
        }
        return rewards;
    }

    private static List<CardCollectionType> GetCardCollectionTypesForPreviousWorlds(int targetWorld, int cardsCount)
    {
        List<CardCollectionType> cardCollectionTypes = new List<CardCollectionType>();

        int maxIndex = 0;
        // maxIndex = 1 + 2 + ... + targetWorld; e.g. targetWorld 3 gives 6, so worlds 0, 1 and
        // 2 are picked with odds 1:2:3.
        for (int i = 0; i < targetWorld; i++)
        {
            maxIndex += i + 1;
        }

        for (int i = 0; i < cardsCount; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, maxIndex);
            for (int j = 0; j < targetWorld; j++)
            {
                // This walks the weights 1, 2, 3 in order and picks the first world that drives
                // the index below zero. For example, with targetWorld 3 and index 4: 4-1=3, 3-2=1,
                // 1-3=-2, so world 2 is picked.
                randomIndex -= j + 1;
                if (randomIndex < 0)
                {
                    cardCollectionTypes.Add(CardCollectionsManager.GetCardCollectionTypeForWorld(j));
                    break;
                }
            }
        }

        return cardCollectionTypes;
    }

    private static int GetRewardElementsCountForLevelCompleted( int newStarsCount, int previousStarsCount)
    {
        int newStarsAmount = newStarsCount - previousStarsCount;
        // Replaying a level for the same or fewer stars gives no cards. Going from 1 to 3 stars
        // with 2 per star gives 4.
        if (newStarsAmount <= 0)
        {
            return 0;
        }

        return newStarsAmount * SOSingleton<CardCollectionsConfig>.I.CardCollectionRewardElementPerStar;
    }
}
