using System.Collections.Generic;

/// <summary>
/// What the start window hands to the next board: the start boosters chosen for it.
/// </summary>
public static class BoardParams
{
    public static readonly List<BoosterType> StartBoosters = new List<BoosterType>();
}
