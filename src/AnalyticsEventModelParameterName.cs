/// <summary>
/// Names of analytics event attributes and metrics, sent as written (callers pass a name as it is or by ToString).
/// </summary>
public static class AnalyticsEventModelParameterName
{
    /// <summary>
    /// Each value is its constant's own name. So whether a caller passes the constant or a name's
    /// ToString, the same text is sent, and changing a value changes what is recorded.
    /// </summary>
    public const string BlockerType = "BlockerType";
    public const string BoosterType = "BoosterType";
    public const string ByAdvice = "ByAdvice";
    public const string CommonStringAttribute = "CommonStringAttribute";
    public const string Count = "Count";
    public const string Currency = "Currency";
    public const string GivenGold = "GivenGold";
    public const string GoalAchieved = "GoalAchieved";
    public const string GoalBlockersCount = "GoalBlockersCount";
    public const string GoalCount = "GoalCount";
    public const string Gold = "Gold";
    public const string HolidayType = "HolidayType";
    public const string InitiateDate = "InitiateDate";
    public const string Language = "Language";
    public const string Level = "Level";
    public const string LevelRate = "LevelRate";
    public const string LevelVersion = "LevelVersion";
    public const string LevelsTriesCountBeforeQuestDone = "LevelsTriesCountBeforeQuestDone";
    public const string Lives = "Lives";
    public const string LoadedPercent = "LoadedPercent";
    public const string LoadingTime = "LoadingTime";
    public const string Message = "Message";
    public const string Moves = "Moves";
    public const string MovesBoughtTimes = "MovesBoughtTimes";
    public const string MovesGiven = "MovesGiven";
    public const string NotificationType = "NotificationType";
    public const string Price = "Price";
    public const string PurchaseId = "PurchaseId";
    public const string PurchaseName = "PurchaseName";
    public const string PurchasedGold = "PurchasedGold";
    public const string QuestDifficultyType = "QuestDifficultyType";
    public const string QuestId = "QuestId";
    public const string QuestIsDone = "QuestIsDone";
    public const string Referrer = "Referrer";
    /// <summary>
    /// The constants sort by ordinal comparison of their names, which puts SN before Score because
    /// uppercase letters sort first.
    /// </summary>
    public const string SN = "SN";
    public const string Score = "Score";
    public const string Stars = "Stars";
    public const string TimeCompleted = "TimeCompleted";
    public const string TimeFromStart = "TimeFromStart";
    /// <summary>
    /// UsedBooster1 and UsedBooster2 are numbered, while the three after them carry a booster's
    /// kind in their name.
    /// </summary>
    public const string UsedBooster1 = "UsedBooster1";
    public const string UsedBooster2 = "UsedBooster2";
    public const string UsedBoosterButterfly = "UsedBoosterButterfly";
    public const string UsedBoosterColorBomb = "UsedBoosterColorBomb";
    public const string UsedBoosterUnivBomb = "UsedBoosterUnivBomb";
    public const string WorldNumber = "WorldNumber";
}
