using System;

/// <summary>
/// A count of one booster type given as a reward.
/// </summary>
[Serializable]
public class Reward
{
    public BoosterType BoosterType;

    public int Count;
}
