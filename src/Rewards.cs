using System;
using System.Collections.Generic;

/// <summary>
/// A set of booster rewards, as set in a config asset.
/// </summary>
[Serializable]
public class Rewards
{
    public List<Reward> Items = new List<Reward>();
}
