/*
 * Groups card collection rewards, a callback for the OK click, and a card collection tutorial
 * type.
 */
using System;

public class CardCollectionsRewardViewParam
{
    public CardCollectionRewards CardCollectionRewards;

    public Action OkClickedCallback;

    public CardCollectionTutorialType CardCollectionTutorialType;
}
