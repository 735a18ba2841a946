/// <summary>
/// Bubbles follower strategy type.
/// </summary>
public enum BubblesFollowerStrategyType
{
    /// <summary>
    /// The vertical.
    /// </summary>
    Vertical,
    /// <summary>
    /// The mixed.
    /// </summary>
    Mixed
}
