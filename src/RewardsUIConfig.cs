/*
 * Reward views get this table from the asset in Resources named after this class, which
 * SOSingleton loads on first use, and look up one booster type at a time.
 */
using System;
using UnityEngine;

/// <summary>
/// Icon and size of each booster type's reward element.
/// </summary>
public class RewardsUIConfig : SOSingleton<RewardsUIConfig>
{
    [Serializable]
    class RewardElementItemDescriptionByBoosterType : SerializableDictionary<BoosterType, RewardElementItemDescription>
    {
    }

    [SerializeField]
    private RewardElementItemDescriptionByBoosterType rewardElementItemDescriptions;

    public RewardElementItemDescription GetRewardElementItemDescriptionByBoosterType(BoosterType boosterType)
    {
        // A booster type with no entry in the asset throws KeyNotFoundException rather than
        // returning null.
        return rewardElementItemDescriptions[boosterType];
    }
}
