/// <summary>
/// Enumerations for card collections, blockers, gum, level goals, card-collection tutorial steps,
/// chests, chest conditions and adventure modes, plus one interface that exposes a minimum bottle
/// percentage as a float.
/// </summary>
public enum CardCollectionType //It also affects - Sprite of Character Tile
{
    /// <summary>
    /// None is -1, which keeps it outside the 0 to 4 range of the real collections.
    /// </summary>
    None = -1,
    Paris = 0,
    WildWest = 1,
    China = 2,
    India = 3,
    GreatBritain = 4
};

public enum BlockerType
{
    Usual,
    Collection
}

public enum GumType
{
    Gum1 = 0,
    Gum2 = 1
}

public enum GoalType
{
    Bear,
    HoneyBear,
    Bottle,
    Bubble,
    Chocolate,
    WhiteChocolate,
    BlackChocolate,
    Spread,
    Score,
    Gum,
    Empty
}

public interface GoalWithBottles
{
    float MinBottlePercent { get; }
}

public enum CardCollectionTutorialType
{
    None,
    Window,
    Gather,
    RestartLevel,
    QuestGiversFriends,
    Chests
}

public enum ChestReceiveConditionType
{
    Time,
    Pay
}

public enum ChestType
{
    Wooden,
    Bronze,
    Silver,
    Golden
}

public enum AdventureType
{
    MainStory,
    CardCollecting,
    BonusWorld,
    YarnHill
}
