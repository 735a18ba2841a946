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
    // The names other parts give these states. No blocker saved: None. The blocker reached and
    // not yet unblocked is InProgress by each of its callers: the map locks it while Closed (as
    // BlockerController counts None and InProgress blocked), its post starts the timer while
    // Opened (as SetBlockerState keeps a start time for None and InProgress), and the sync keeps
    // the start time of a Level1Passed one (the time only InProgress has).
    NoBlocker = None,
    Closed = InProgress,
    Opened = InProgress,
    Level1Passed = InProgress
}
