/*
 * Holds the card collection tuning values as a ScriptableObject singleton read through
 * SOSingleton, and picks random element numbers within a collection.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "CardCollectionsConfig", menuName = "Taldador/CardCollectionsConfig", order = 0)]
public class CardCollectionsConfig : SOSingleton<CardCollectionsConfig>
{
    public int                   CardCollectionElementsCountPerCardCollection;
    public int                   CardCollectionElementsCountToGather;
    public int                   CardCollectionElementsCountToGatherAdjust;
    public int                   CardCollectionRewardElementPerStar;
    public CardCollectionType    DefaultCardCollectionType;
    [Range(0,1)]
    public float                 CardCollectionRewardElementsForTargetWorldFactor;
    public Rewards               CollectionRegatheredRewards;

    public int GetRandomCardCollectionElementNumber()
    {
        // Integer Random.Range excludes the upper bound, so with 9 elements per collection this
        // returns 0 to 8.
        return UnityEngine.Random.Range(0, CardCollectionElementsCountPerCardCollection);
    }
}
