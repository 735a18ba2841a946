using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System;
using LitJson;
using UnityEngine;

/// <summary>
/// What the game knows from its backend, kept for the whole run: the backend and asset bundle
/// links of this platform, the player (Me) and their friends in the game with their levels, the
/// player's messages, and the merged progress still to be sent back to the backend.
/// </summary>
public class ProxyOrganism : SingleScript<ProxyOrganism>
{
    public static event Action MailChanged_Event = delegate { };

    private IConfig config;
    private List<FBUser> friendsInGame = new List<FBUser>();
    private JsonData messages;
    private readonly Dictionary<int, LevelStats> mergedLevels = new Dictionary<int, LevelStats>();
    private readonly Dictionary<int, BlockerInfo> mergedBlockers = new Dictionary<int, BlockerInfo>();

    public FBUser Me { get; private set; }

    public Texture2D Avatar { get; set; }

    private IConfig Config
    {
        get { return config ?? (config = PlatformSpecificFactory.CreateConfig()); }
    }

    public string BackendLink
    {
        get { return Config.GetBackendLink(); }
    }

    public string AssetbundlesLink
    {
        get { return Config.GetAssetBundlesLink(); }
    }

    private void Awake()
    {
        InitInstance(true);
    }

    /// <summary>
    /// The player as the backend knows them, after their profile was posted.
    /// </summary>
    public void GetMeHandler(GameUser user)
    {
        Me = new FBUser
        {
            Id = user.SnUserId,
            FirstName = user.FirstName ?? string.Empty,
            LastName = user.LastName ?? string.Empty,
            Name = ((user.FirstName ?? string.Empty) + " " + (user.LastName ?? string.Empty)).Trim(),
            ImageUrl = user.AvatarUrl,
            isInGame = true
        };
    }

    public void UpdateFriendsPositions()
    {
        RequestController.LoadFriendsPositions(FriendsPositionsReceived, Debug.LogError);
    }

    /// <summary>
    /// The backend's list of friends in the game: [{SnUserId, FirstName, LastName, AvatarUrl,
    /// LastLevel}].
    /// </summary>
    public void FriendsPositionsReceived(string json)
    {
        JsonData friends = JsonMapper.ToObject(json);
        var result = new List<FBUser>();
        for (int i = 0; i < friends.Count; i++)
        {
            JsonData friend = friends[i];
            result.Add(new FBUser
            {
                Id = Text(friend, "SnUserId"),
                FirstName = Text(friend, "FirstName"),
                LastName = Text(friend, "LastName"),
                Name = (Text(friend, "FirstName") + " " + Text(friend, "LastName")).Trim(),
                ImageUrl = Text(friend, "AvatarUrl"),
                LastLevel = LitJsonHelper.JsonDataContainsKey(friend, "LastLevel") ? (int)friend["LastLevel"] : 0,
                isInGame = true
            });
        }
        friendsInGame = result;
    }

    private static string Text(JsonData data, string key)
    {
        return LitJsonHelper.JsonDataContainsKey(data, key) && data[key] != null ? data[key].ToString() : string.Empty;
    }

    public List<FBUser> GetFriendInGameList()
    {
        return friendsInGame.ToList();
    }

    public FBUser[] GetFriendInGameArray()
    {
        return friendsInGame.ToArray();
    }

    /// <summary>
    /// The backend's messages for the player (a JSON array); listeners are told the mail changed.
    /// </summary>
    public void MessagesReceivedHandler(string json)
    {
        messages = JsonMapper.ToObject(json);
        CallMailChangedEvent();
    }

    public void CallMailChangedEvent()
    {
        MailChanged_Event();
    }

    public void AddMergedLevel(int levelNumber, LevelStats stats)
    {
        mergedLevels[levelNumber] = stats;
    }

    public void AddMergedBlocker(int blockerNumber, BlockerInfo info)
    {
        mergedBlockers[blockerNumber] = info;
    }

    public Dictionary<int, LevelStats> GetMergedLevels()
    {
        return mergedLevels;
    }

    public Dictionary<int, BlockerInfo> GetMergedBlockers()
    {
        return mergedBlockers;
    }

    /// <summary>
    /// Called once the merged progress was posted, so it is not sent again on the next sync.
    /// </summary>
    public void ClearMergedData()
    {
        mergedLevels.Clear();
        mergedBlockers.Clear();
    }
}
