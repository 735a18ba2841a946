using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The platform's game service (achievements). No achievements service is reachable here: the
/// switch the player sets is kept, and achievement progress is counted on the device while
/// connected.
/// </summary>
public class GameService : NSSingleton<GameService>
{
    private readonly Dictionary<AchievementType, int> achievementsProgress = new Dictionary<AchievementType, int>();

    public bool IsConnected { get; private set; }

    public void SetService(bool value)
    {
        IsConnected = value;
    }

    public void IncreaseAchievementByType(AchievementType type, int amount)
    {
        if (!IsConnected)
            return;

        int progress;
        achievementsProgress.TryGetValue(type, out progress);
        achievementsProgress[type] = progress + amount;
        Debug.Log("Achievement " + type + " progress: " + achievementsProgress[type]);
    }
}
