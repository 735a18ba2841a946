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
/// A message from the backend is {Id, Type (a MailType name), SenderId, Comment}.
/// </summary>
public class ProxyOrganism : SingleScript<ProxyOrganism>
{
    /// <summary>
    /// Raised with the number of messages the player has not seen yet.
    /// </summary>
    public static event Action<int> MailChanged_Event = delegate { };

    private IConfig config;
    private List<FBUser> friendsInGame = new List<FBUser>();
    private List<MailItem> mails = new List<MailItem>();
    private readonly Dictionary<int, LevelStats> mergedLevels = new Dictionary<int, LevelStats>();
    private readonly Dictionary<int, BlockerInfo> mergedBlockers = new Dictionary<int, BlockerInfo>();

    public FBUser Me { get; private set; }

    public Texture2D Avatar { get; set; }

    /// <summary>
    /// Friends the lives asker leaves out (AskWindow); nothing in this version fills it.
    /// </summary>
    public List<string> LivesSentFriends = new List<string>();

    /// <summary>
    /// Friends the keys asker leaves out (AskWindow); emptied once the blocker opens.
    /// </summary>
    public List<string> BlockerSentFriends = new List<string>();

    public bool FacebookLoginMessageSeen { get; set; }

    public bool FacebookInviteFriendsMessageSeen { get; set; }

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
    /// The friend in the game with this id; one not (or no longer) known has only the id.
    /// </summary>
    public FBUser GetFriendByID(string id)
    {
        int index = friendsInGame.FindIndex(friend => friend.Id == id);
        return index >= 0 ? friendsInGame[index] : new FBUser { Id = id, Name = string.Empty };
    }

    /// <summary>
    /// The backend's messages for the player (a JSON array); listeners are told the mail changed.
    /// A message already known keeps whether it was seen.
    /// </summary>
    public void MessagesReceivedHandler(string json)
    {
        JsonData data = JsonMapper.ToObject(json);
        var received = new List<MailItem>();
        for (int i = 0; i < data.Count; i++)
        {
            JsonData message = data[i];
            var mail = new MailItem
            {
                messageID = Text(message, "Id"),
                MessageType = (MailType)Enum.Parse(typeof(MailType), Text(message, "Type")),
                friendID = Text(message, "SenderId"),
                Message = Text(message, "Comment")
            };
            MailItem known = mails.FirstOrDefault(m => m.Equals(mail));
            mail.isSeen = known != null && known.isSeen;
            received.Add(mail);
        }
        mails = received;
        CallMailChangedEvent();
    }

    public void UpdateMail()
    {
        RequestController.GetAllMessages(MessagesReceivedHandler, Debug.LogError);
    }

    public List<MailItem> GetMailList()
    {
        return mails.ToList();
    }

    public List<MailItem> GetGiftsList()
    {
        return mails.Where(mail => mail.MessageType == MailType.SystemGift).ToList();
    }

    public void SeenMessage(MailItem mail)
    {
        MailItem known = mails.FirstOrDefault(m => m.Equals(mail));
        if (known != null)
            known.isSeen = true;
    }

    public void RemoveMail(MailItem mail)
    {
        mails.RemoveAll(m => m.Equals(mail));
        CallMailChangedEvent();
    }

    /// <summary>
    /// Friends' keys are spent once a blocker opens, so their messages go.
    /// </summary>
    public void RemoveMailsWithKeys()
    {
        mails.RemoveAll(mail => mail.MessageType == MailType.ApprovedBlockerHelpRequest);
        CallMailChangedEvent();
    }

    public void ResetBlockerRequests()
    {
        BlockerSentFriends.Clear();
    }

    /// <summary>
    /// Counts the messages not seen yet, with the login and invite prompts the messenger will show.
    /// </summary>
    public void CallMailChangedEvent()
    {
        int unseen = mails.Count(mail => !mail.isSeen);
        bool loggedIn = SSingleton<FacebookController>.I.IsLoggedInOrSaved;
        if (!loggedIn && !FacebookLoginMessageSeen)
            unseen++;
        if (loggedIn && !FacebookInviteFriendsMessageSeen)
            unseen++;
        MailChanged_Event(unseen);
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
