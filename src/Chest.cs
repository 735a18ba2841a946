/*
 * Describes chests and what opening one yields. ChestModel is the serialisable form, storing the
 * receive condition as a type plus an integer parameter. ChestReceiveConditionFactory turns that
 * pair into the condition object a Chest holds. ChestReward.Claim turns the stored counts into
 * concrete results: random boosters and card collection rewards for the player's opened world.
 */
using System.Collections.Generic;

public class Chest 
{
    public ChestType                Type;
    public ChestReceiveCondition    ReceiveCondition;
    public ChestReward              Reward;
}

[System.Serializable]
public class ChestModel
{
    public ChestType                Type;
    public ChestReceiveConditionType ReceiveConditionType;
    public int                      ReceiveConditionParam;
    public ChestReward              Reward;
}

[System.Serializable]
public class ChestModels
{
    public List<ChestModel>         Models;
}

public abstract class ChestReceiveCondition
{
    public ChestReceiveConditionType Type { get; private set; }

    protected ChestReceiveCondition(ChestReceiveConditionType type)
    {
        Type = type;
    }
}

public static class ChestReceiveConditionFactory
{
    public static ChestReceiveCondition Provide(ChestReceiveConditionType type, int param)
    {
        switch (type)
        {
            case ChestReceiveConditionType.Time:
            return new TimeChestReceiveCondition(type, param);

            case ChestReceiveConditionType.Pay:
            return new PayChestReceiveCondition(type, param);
        }
        // Only Time and Pay are mapped. Any other type logs an error and yields null, so the
        // caller gets no condition.
        UnityEngine.Debug.LogError("Unexpected chest receive condition type : " + type);
        return null;
    }
}

[System.Serializable]
public class ChestReward
{
    private static readonly List<BoosterType> POSSIBLE_BOOSTER_TYPES_FOR_CLAIM = new List<BoosterType> // no disposable boosters
        {
            BoosterType.LollipopBoost,
            BoosterType.LollipopXBoost,
            BoosterType.ButterflyBoost,
            BoosterType.UnivBombBoost,
            BoosterType.ColorBombBoost
        };

    public int                  CollectionCardsCount;
    public int Boosters;

    /// <summary>
    /// Builds the result only. The boosters and card rewards are returned, not stored;
    /// CardCollectionsManager.Claim is what adds such card rewards to the saved collections.
    /// </summary>
    public ChestRewardClaimedModel Claim()
    {
        var chestRewardModel = new ChestRewardClaimedModel();

        chestRewardModel.Boosters = new List<BoosterType>();
        for(int i = 0; i < Boosters; i++)
        {
            // There is one draw per booster, so a Boosters value of 3 yields three entries.
            chestRewardModel.Boosters.Add(POSSIBLE_BOOSTER_TYPES_FOR_CLAIM.RandomElement());
        }
        chestRewardModel.CardCollectionRewards = CardCollectionsRewarder.GetRewardsForChest(CollectionCardsCount);

        return chestRewardModel;
    }
}

public class ChestRewardClaimedModel
{
    public List<BoosterType> Boosters;
    public CardCollectionRewards CardCollectionRewards;
}
