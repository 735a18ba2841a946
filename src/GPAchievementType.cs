/// <summary>
/// Achievement type, standard 0 or incremental 1.
/// </summary>
public enum GPAchievementType 
{
    TYPE_STANDARD,
    TYPE_INCREMENTAL
}
