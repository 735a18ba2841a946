/// <summary>
/// Four achievement kinds with implicit values 0 to 3 in declaration order.
/// </summary>
public enum AchievementType
{
    Bomberman,
    Collector,
    Millionaire,
    Optimist
}
