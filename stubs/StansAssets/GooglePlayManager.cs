// Stand-in for Stan's Assets Android Native's GooglePlayManager (Google Play Games achievements): the signed-in player's
// progress is kept per achievement in the device's prefs, and the achievements screen is the list of it in the log.
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    private const string ProgressKey = "GooglePlayAchievements";

    private Dictionary<string, int> Progress
    {
        get { return JsonMapper.ToObject<Dictionary<string, int>>(PlayerPrefs.GetString(ProgressKey, "{}")); }
    }

    public void IncrementAchievementById(string achievementId, int numsteps)
    {
        if (!GooglePlayConnection.IsConnected)
        {
            Debug.Log("GooglePlayManager: not signed in, " + achievementId + " not incremented");
            return;
        }
        Dictionary<string, int> progress = Progress;
        int steps;
        progress.TryGetValue(achievementId, out steps);
        progress[achievementId] = steps + numsteps;
        PlayerPrefs.SetString(ProgressKey, JsonMapper.ToJson(progress));
        PlayerPrefs.Save();
    }

    public void ShowAchievementsUI()
    {
        if (!GooglePlayConnection.IsConnected)
        {
            Debug.Log("GooglePlayManager: not signed in, no achievements screen");
            return;
        }
        Debug.Log("Google Play achievements: " + string.Join(", ", Progress.Select(a => a.Key + " " + a.Value)));
    }
}
