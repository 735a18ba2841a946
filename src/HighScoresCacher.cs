using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Friends' highscores per level, loaded from the backend once per level and kept for the run,
/// best score first.
/// </summary>
public class HighScoresCacher : NSSingleton<HighScoresCacher>
{
    private readonly Dictionary<int, List<FriendHighScore>> highScoresByLevel = new Dictionary<int, List<FriendHighScore>>();

    public void GetForLevel(int level, Action<List<FriendHighScore>> success, Action<string> fail)
    {
        List<FriendHighScore> cached;
        if (highScoresByLevel.TryGetValue(level, out cached))
        {
            success(cached);
            return;
        }
        RequestController.LoadFriendHighscores(level, json =>
        {
            var highScores = Parse(json);
            highScoresByLevel[level] = highScores;
            success(highScores);
        }, fail);
    }

    /// <summary>
    /// The backend's list: [{friendID, highscore}].
    /// </summary>
    private static List<FriendHighScore> Parse(string json)
    {
        JsonData data = JsonMapper.ToObject(json);
        var result = new List<FriendHighScore>();
        for (int i = 0; i < data.Count; i++)
        {
            result.Add(new FriendHighScore
            {
                friendID = data[i]["friendID"].ToString(),
                highscore = (int)data[i]["highscore"]
            });
        }
        return result.OrderByDescending(a => a.highscore).ToList();
    }
}
