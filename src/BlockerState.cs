public enum BlockerState
{
    /// <summary>
    /// None is -1, so a zeroed BlockerInfo reads InProgress, not None.
    /// </summary>
    None = -1,
	InProgress = 0, 
    UnblockedOverTime = 1, 
	UnblockedByFriend = 2,
    UnblockedByGold = 3,
    NoBlocker = None,
    Closed = InProgress,
    Opened = InProgress,
    Level1Passed = InProgress
}
