/// <summary>
/// A chest that can be claimed for free once the given number of hours has passed.
/// </summary>
public class TimeChestReceiveCondition : ChestReceiveCondition
{
    public int WaitHours { get; private set; }

    public TimeChestReceiveCondition(ChestReceiveConditionType type, int waitHours) : base(type)
    {
        WaitHours = waitHours;
    }
}

/// <summary>
/// A chest that is bought for the given amount of gold.
/// </summary>
public class PayChestReceiveCondition : ChestReceiveCondition
{
    public int GoldCost { get; private set; }

    public PayChestReceiveCondition(ChestReceiveConditionType type, int goldCost) : base(type)
    {
        GoldCost = goldCost;
    }
}
