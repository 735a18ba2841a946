#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;

using Assets.Scripts.System;

using LitJson;

using UnityEngine;

using Random = UnityEngine.Random;

#endregion

public class RequestController : SSingleton<RequestController>
{
	public static event Action<Texture2D> AvatarGot_Event = a => { };
	
	#region Callbacks for some requests

    public static bool getAllMessagesIsInProgress { get; private set; }
    private static List<Action<string>> callbacks_GetAllMessages_success = new List<Action<string>>();
    private static List<Action<string>> callbacks_GetAllMessages_fail = new List<Action<string>>();
	
	#endregion
	
	public static void PingWithAction(Action success, Action failed = null)
	{
		PlatformSpecificFactory.CreateExternalAsynchCall().Execute("PingCallBack", null, 
		(param) =>
		{
			if (success == null)
			{
				Debug.Log("Standart ping success callback called");
			}
			else
			{
				success();
			}
		}, (param) =>
		{
			if (failed == null)
			{
				Debug.Log("Standart ping failed callback called");
			}
			else
			{
				failed();
			}
		});	
	}
	
	#region LogIn
	public static void LoginGP(string appId, string userId, Action<string> success, Action<string> fail)
	{
		Login(appId, userId, success, fail, SocialNetwork.GP);
	}	
	
	public static void LoginAmazon(string appId, string userId, Action<string> success, Action<string> fail)
	{
		Login(appId, userId, success, fail, SocialNetwork.AMAZON);
	}	
	
	public static void LoginFB(string appId, string userId, Action<string> success, Action<string> fail)
	{
		Login(appId, userId, success, fail, SocialNetwork.FB);
	}	
	
	public static void LoginIOS(string appId, string userId, Action<string> success, Action<string> fail)
	{
		Login(appId, userId, success, fail, SocialNetwork.IOS);
	}	
	
	private static void Login(string appId, string userId, Action<string> success, Action<string> fail, SocialNetwork socialNetwork)
	{
		string snName;
		switch (socialNetwork)
		{
			case SocialNetwork.GP:
				snName = socialNetwork.ToString();
				break;
			case SocialNetwork.AMAZON:
				snName = "Amazon";
				break;				
			case SocialNetwork.FB:
				snName = socialNetwork.ToString() + PlatformSpecificFactory.GetLoginFBMethodPostfix();
				break;
			case SocialNetwork.IOS:					
				snName = socialNetwork.ToString();
				break;					
			default:
				Debug.LogError("Unexpected social network while login : " + socialNetwork);
				return;
		}
		
		string xorEncriptedUserId = CryptographyHelper.XorEncrypt(userId, appId);
		string apiCall = string.Format("/api/Authorization/EncLogin{0}?authKey={1}", snName, Uri.EscapeDataString(xorEncriptedUserId));

		var getAsyncCall = PlatformSpecificFactory.CreateGetAsyncCall();
	    getAsyncCall.Execute(apiCall, success, fail, 5, false);
	}
	
    public static void AssosiateIdsOnBackend(string prevId, Action<string> succes, Action<string> fail)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/Authorization/AssosiateIds?previousId=" + prevId, succes, fail, 5);
    }		
	#endregion

    #region LoadDataFromServer
    public static void LoadFriendHighscores(int levelNum, Action<string> success, Action<string> error)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/UserProgress/GetUserFriendHighScores/" + levelNum, success, error, 5);
    }

    public static void LoadFriendsPositions(Action<string> success, Action<string> fail)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/UserProgress/GetUserFriendPosition", success, fail, 5);
    }

    public static void LoadSettings(Action<string> success, Action<string> fail)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/Settings/Get", success, fail, 5, false);
    }

    public static void LoadResources(Action<string> resourcesReceived, Action<string> fail)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/UserResource/GetUserResource", resourcesReceived, fail, 5);
    }

    public static void LoadHoliday(Action<string> result)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/Holiday/Get", result, s => result(null), 5, false);
    }

    #endregion
    #region SaveDataOnServer

    public static void PostEnergyInfo(int livesCount, DateTime time)
    {
		var type = PlatformSpecificFactory.GetSyncResType();
		if ((type & SyncResType.Lives) == 0)
			return;
		
		SSingleton<RequestController>.Instance.fPostLivesInfo(livesCount, time);
    }

    public static void PostGoldInfo(int purchasedGoldCount, int givenGoldcount)
    {
		var type = PlatformSpecificFactory.GetSyncResType();
		if ((type & SyncResType.Gold) == 0)
			return;
		
		SSingleton<RequestController>.Instance.fPostGoldInfo(purchasedGoldCount, givenGoldcount);
    }

    public static void PostBlokerKeysInfo(int amount)
    {
        SSingleton<RequestController>.Instance.fPostBlockerKeysInfo(amount);
    }

    public static void PostCollectionsInfo(CardCollections collections)
    {
        SSingleton<RequestController>.Instance.fPostCollectionsInfo(collections);
    }
	
    public static void PostBoosterInfo(BoosterType type, int count)
    {
		var syncType = PlatformSpecificFactory.GetSyncResType();
		if ((syncType & SyncResType.Boosters) == 0)
			return;

        SSingleton<RequestController>.Instance.fPostBoosterInfo(type, count);
    }

    public static void ReportLevelStarted(int levelName, int version)
    {
        PostStatisticsLog(
            new LevelStartedEventModel(
                version.ToString(),
                levelName,
                SSingleton<HolidayController>.I.GetCurrentPlayingHolidayType()),
            AnalyticsReportType.BasicEvent);
    }

    public static void ReportLevelFinished(LevelFinishedReport info)
    {
        PostStatisticsLog(
            new LevelFinishedEventModel(
                info,
                SSingleton<HolidayController>.I.GetCurrentPlayingHolidayType()),
            AnalyticsReportType.BasicEvent);
    }
    
	public static void ReportGoldSpent(BoosterType type, int purchasedGoldSpent, int givenGoldSpent, int byAdvice = 0)
	{
        PostStatisticsLog(
            new GoldSpentEventModel(
                type,
                purchasedGoldSpent,
                givenGoldSpent,
                byAdvice,
                SaveManager.GetLastLevelPlayed(),
                SSingleton<HolidayController>.I.GetCurrentPlayingHolidayType()),
            AnalyticsReportType.BasicEvent);
	}
			
	public static void LevelFinished(LevelFinishedInfo info)
	{
		PlatformSpecificFactory.CreatePostAsyncCall().Execute(
			"/api/UserProgress/LevelFinished",
			info,
			SSingleton<RequestController>.Instance.fStandardCallback,
			Debug.LogError);
	}
    
	public static void PostBlockerState(string blockerNum, BlockerState state)
	{
		SSingleton<RequestController>.Instance.fPostBlockerState(blockerNum, state);
	}		
	
	public static void PostLiveRequests(List<string> friendIDs)
	{
		SSingleton<RequestController>.Instance.fPostLiveRequests(friendIDs);
	}

	public static void PostVoluntaryLiveRequests(List<string> friendIDs)
	{
		SSingleton<RequestController>.Instance.fPostVoluntaryLiveRequests(friendIDs);
	}

	public static void PostApproveLiveRequests(List<string> requestIDs)
	{
		SSingleton<RequestController>.Instance.fPostApproveLiveRequests(requestIDs);
	}

	public static void PostProcessApprovedLiveRequests(List<string> requestIDs)
	{
		SSingleton<RequestController>.Instance.fPostProcessApprovedLiveRequests(requestIDs);
	}

	public static void PostMergedProgress(Dictionary<int, LevelStats> levels, Dictionary<int, BlockerInfo> blockers)
	{
		SSingleton<RequestController>.Instance.fPostMergedProgress(levels, blockers);
	}

	public static void RefuseLiveRequests(List<string> requestIDs)
	{
		SSingleton<RequestController>.Instance.fRefuseLiveRequests(requestIDs);
	}
	
	public static void ProcessGifts(List<string> giftsIDs)
	{
		SSingleton<RequestController>.Instance.fProcessGifts(giftsIDs);
	}

	public static void PostUnlockRequests(List<string> friendsList, int world)
	{
		SSingleton<RequestController>.Instance.fPostUnlockRequests(friendsList, world);
	}

	public static void PostApproveUnlockRequests(List<string> requestList)
	{
		SSingleton<RequestController>.Instance.fPostApproveUnlockRequests(requestList);
	}

	public static void PostProcessApprovedUnlockRequests(List<string> requestList)
	{
		SSingleton<RequestController>.Instance.fPostProcessApprovedUnlockRequests(requestList);
	}

	public static void RefuseBlockerHelpRequests(List<string> requestList)
	{
		SSingleton<RequestController>.Instance.fRefuseBlockerHelpRequests(requestList);
	}

    public static void PostPurchaseSave(PurchaseType purchaseType, int gold)
    {
        SSingleton<RequestController>.Instance.fPostPurchaseSave(
            new PurchaseSaveInfo{ PurchaseType = purchaseType.ToString(), Gold = gold });
    }
    
    public static void PostUserDemographicInfo(GameUser me)
    {
    }

    public static void PostStatisticsLog(AnalyticsEventModel eventModel, AnalyticsReportType reportType = AnalyticsReportType.BasicEvent)
    {
		PlatformSpecificFactory.GetAnalyticsReporter().ReportEvent(eventModel, reportType);
    }

    public static void PostUserInfo(PostUserProfileModel user, Action<string> succes, Action<string> fail)
    {
        PlatformSpecificFactory.CreatePostAsyncCall().Execute("/api/Session/PostUserProfile", user, succes, fail);
    }
	
	public static void PostLogInfo(string log)
	{
        PlatformSpecificFactory.CreatePostAsyncCall().Execute("/api/Session/LogInfo", new ValueModel<string>(log), s => Debug.Log(s), s => { });
	}

	public static void PostLogError(string log)
	{
        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
			"/api/Session/LogError", 
			new ValueModel<string>(log), 
			s => Debug.Log("PostError success" + s), 
			s => Debug.Log("PostError failed: " + s));
	}

	public static void PostVerificatePurchase(IPurchaseVerificationModel model, Action<string> success, Action<string> fail)
	{
        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
			PlatformSpecificFactory.GetApiCallVerifyPurchase(), model, success, fail);
	}

    private static void PostUserCountryInfo(string country)
    {
        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
            "/api/Session/PostUserCountry",
            new ValueModel<string>(country),
            s => Debug.Log(s),
            s => { });		
    }

    #endregion

	public static void GetUserProgressDeleteAll()
	{
		PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/UserProgress/DeleteAll",
			SSingleton<RequestController>.Instance.fStandardCallback, Debug.LogError);		
	}	
	
	#region Country
	
    public static void GetCountryCode()
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("http://ip-api.com/json", string.Empty, (string s) =>
        {
            JsonData data = JsonMapper.ToObject(s);
            if (LitJsonHelper.JsonDataContainsKey(data, "countryCode"))
            {
                var countryCode = data["countryCode"].ToString();

                SaveManager.SaveUserCountryCode(countryCode);                
                PostUserCountryInfo(countryCode);
            }
        }, (s) => Debug.LogError("Get CountryCode Error " + s), 2, false);
    }
    #endregion	
	
    #region BackEndTime
    public static void GetBackendDateTime(Action<string> success, Action<string> fail, bool needTicket = true)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/Session/GetBackendDateTime", success, fail, 5, needTicket);
    }
    #endregion

    #region Messages

    public static void GetAllMessages(Action<string> success, Action<string> fail)
    {
        if (!getAllMessagesIsInProgress)
        {
            getAllMessagesIsInProgress = true;

            var getAsyncCall = PlatformSpecificFactory.CreateGetAsyncCall();
            getAsyncCall.Execute("/api/SystemMessage/GetAllMessages", GetAllMessages_Success, GetAllMessages_Fail, 5);
        }

        if (success != null)
            callbacks_GetAllMessages_success.Add(success);
        else
            callbacks_GetAllMessages_success.Clear();

        if (fail != null)
            callbacks_GetAllMessages_fail.Add(fail);
        else
            callbacks_GetAllMessages_fail.Clear();
    }

    private static void GetAllMessages_Success(string str)
    {
        getAllMessagesIsInProgress = false;
        ExecuteCallbacks_String(callbacks_GetAllMessages_success, str);
    }

    private static void GetAllMessages_Fail(string str)
    {
        getAllMessagesIsInProgress = false;
        ExecuteCallbacks_String(callbacks_GetAllMessages_fail, str);
    }

    private static void ExecuteCallbacks_String(List<Action<string>> callbacks, string param)
    {
        foreach (var callback in callbacks)
        {            
            if (callback != null)
            {                
                callback(param);
            }
        }        

        callbacks.Clear();
    }

    #endregion

    #region GetUserProgressInfo

    private static void GetLevelBlockerProgresses(Action<string> success, Action<string> fail)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/UserProgress/GetLevelBlockerProgresses", success, fail);
    }

    private static void GetHighscores(Action<string> success, Action<string> fail)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/UserProgress/GetBestResults", success, fail);
    }

    public static void GetUserProgress(Action<string[]> success, Action<string> fail)
    {
        var def1 = new Deferred();
        var def2 = new Deferred();

        GetLevelBlockerProgresses(def1.Resolve, def1.Reject);
        GetHighscores(def2.Resolve, def2.Reject);

        var deferreds = new[] { def1, def2 };

        Deferred.All(deferreds, fail, success);
    }

    #endregion

    #region GetWorldsBlockStatus

    public static void GetBlockedWorlds(Action<string> success, Action<string> fail)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/Level/GetBlockedLevels", success, fail);
    }

    #endregion

    #region GetAppVersion

    public static void GetClientVersion(Action<string> success, Action<string> fail, float requestTimeLimitSeconds)
    {
		PlatformSpecificFactory.CreateGetAsyncCall().Execute(PlatformSpecificFactory.GetApiCallGetClientVersion(), success, fail, requestTimeLimitSeconds);
    }

    public static void GetClientVersionRequired(Action<string> success, Action<string> fail, float requestTimeLimitSeconds)
    {
		PlatformSpecificFactory.CreateGetAsyncCall().Execute(PlatformSpecificFactory.GetApiCallGetClientVersionRequired(), success, fail, requestTimeLimitSeconds);
    }			
    
	#endregion    
    
    public static void ShowVKRequestBox(int friend, string message)
    {
        if (!SingleScript<AuthProvider>.Instance.IsVK)
            return;

        Screen.fullScreen = false;

        SSingleton<RequestController>.Instance.fShowVKRequestBox(friend, message);
    }

    public static void ShowVKInviteBox()
    {
        if (!SingleScript<AuthProvider>.Instance.IsVK)
            return;

        Screen.fullScreen = false;

        SSingleton<RequestController>.Instance.fShowVKInviteBox();
    }

    public static void LoadLevels(Action<string> success, Action<string> fail)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute(PlatformSpecificFactory.GetApiCallLoadLevels(), success, fail, 5, false);
    }

    public static void LoadLocalizations(Action<string> success, Action<string> fail)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute(PlatformSpecificFactory.GetApiCallLoadLocalizations(), success, fail, 5, false);
    }

    #region PostImpl

    void fPostLivesInfo(int lives, DateTime time)
    {        
        var info = new LivesInfo
                   {
                       Lives = lives,
                       LivesIssueDate = time.ToString("s")
                   };

        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
            "/api/UserResource/SaveLives",
            info,
            fStandardCallback,
            Debug.LogError);        
    }

    void fPostGoldInfo(int purchasedGold, int givenGold)
    {
        var info = new GoldInfo
                   {
                       PurchasedGold = purchasedGold,
                       GivenGold = givenGold,
                       GoldIssueDate = TimeManager.UtcNow.ToString("s")
                   };
        
        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
            "/api/UserResource/SaveTypedGold",
            info,
            fStandardCallback,
            Debug.LogError);
    }

    void fPostBlockerKeysInfo(int amount)
    {
        var info = amount.ToString();

        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
            "/api/UserResource/SaveKeys",
            info,
            fStandardCallback,
            Debug.LogError);
    }

    void fPostCollectionsInfo(CardCollections collections)
    {
        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
            "/api/UserResource/SaveCollections",
            collections.ToJson(),
            fStandardCallback,
            Debug.LogError);
    }

    void fPostBoosterInfo(BoosterType type, int count)
    {
        var info = new BoosterInfo
                   {
                        Type = (int)type,
                        Value = count
                    };
        
        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
            "/api/UserResource/SaveBooster",
            info,
            fStandardCallback,
            Debug.LogError);
    }
	
	public void fPostLiveRequests(List<string> friendsList)
	{
		var item =
			new MailRequestItem
			{
				RecipientIds = friendsList.ToArray(),
				Comment = string.Empty,
				Type = "LiveRequest",
			};

        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
            "/api/SystemMessage/SendMessages",
            item,
            fStandardCallback,
            Debug.LogError);
	}

	public void fPostVoluntaryLiveRequests(List<string> friendsList)
	{
		var item =
			new MailRequestItem
			{
				RecipientIds = friendsList.ToArray(),
				Comment = string.Empty,
				Type = "VoluntaryLiveRequest",
			};

        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
            "/api/SystemMessage/SendMessages",
            item,
            fStandardCallback,
            Debug.LogError);
	}

	public void fPostApproveLiveRequests(List<string> requestList)
	{
        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
            "/api/SystemMessage/ApproveLiveRequests",
            requestList.ToArray(),
            fStandardCallback,
            Debug.LogError);
	}

	public void fPostProcessApprovedLiveRequests(List<string> requestList)
	{
		PlatformSpecificFactory.CreatePostAsyncCall().Execute(
			"/api/SystemMessage/ProcessApprovedLiveRequests",
			requestList.ToArray(),
			fStandardCallback,
			Debug.LogError);
	}

	public void fPostMergedProgress(Dictionary<int, LevelStats> levels, Dictionary<int, BlockerInfo> blockers)
	{
		var item = new UserProgressMergeModel();

		foreach (var levelNumber in levels.Keys)		
		{
			var levelStats = new LevelFinishedInfo()
			{
				Level = levelNumber,
				LevelVersion = 1,
				LosesCount = 0,
				MovesBoughtTimes = 0,
				MovesGiven = 0,
				Score = levels[levelNumber].Score,
				Stars = levels[levelNumber].Stars,
				TimeStarted = DateTime.UtcNow,
				UsedBooster1 = 0,
				UsedBooster2 = 0,
				UsedBoosterColorBomb = 0,
				UsedBoosterUnivBomb = 0,
				
				UsedBoosterButterfly = 0,
				
				LosesCountBombsExploded = 0,
				LosesCountOutOfMoves = 0,
			};
			
			item.levelMerge.Add(levelStats);
		}
		
		item.blockerMerge.AddRange(blockers.Values);

		PlatformSpecificFactory.CreatePostAsyncCall().Execute(
			"/api/UserProgress/SaveProgressMerge",
			item,
			fStandardCallback,
			Debug.LogError);
	}

	public void fRefuseLiveRequests(List<string> requestList)
	{
		PlatformSpecificFactory.CreatePostAsyncCall().Execute(
			"/api/SystemMessage/RefuseLiveRequests",
			requestList.ToArray(),
			fStandardCallback,
			Debug.LogError);
	}

	public void fProcessGifts(List<string> giftsList)
	{
		PlatformSpecificFactory.CreatePostAsyncCall().Execute(
			"/api/SystemMessage/ProcessGifts",
			giftsList.ToArray(),
			fStandardCallback,
			Debug.LogError);
	}

	public void fPostUnlockRequests(List<string> friendsList, int world)
	{
		var item =
			new MailRequestItem()
			{
				RecipientIds = friendsList.ToArray(),
				Comment = world.ToString(),
				Type = "BlockerHelpRequest",
			};

        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
			"/api/SystemMessage/SendMessages", 
			item, 
			fStandardCallback, 
			Debug.LogError);
	}

	public void fPostApproveUnlockRequests(List<string> requestList)
	{
		PlatformSpecificFactory.CreatePostAsyncCall().Execute(
			"/api/SystemMessage/ApproveBlockerHelpRequests",
			requestList.ToArray(),
			fStandardCallback,
			Debug.LogError);
	}

	public void fPostProcessApprovedUnlockRequests(List<string> requestList)
	{
		PlatformSpecificFactory.CreatePostAsyncCall().Execute(
			"/api/SystemMessage/ProcessApprovedBlockerHelpRequests",
			requestList.ToArray(),
			fStandardCallback,
			Debug.LogError);
	}

	public void fRefuseBlockerHelpRequests(List<string> requestList)
	{
		PlatformSpecificFactory.CreatePostAsyncCall().Execute(
			"/api/SystemMessage/RefuseBlockerHelpRequests",
			requestList.ToArray(),
			fStandardCallback,
			Debug.LogError);
	}	
	
	public void fPostBlockerState(string blockerNum, BlockerState state)
	{
		string openedState;
		
		if (state == BlockerState.Opened || state == BlockerState.None)
		{
			openedState = TimeManager.UtcNow.ToString("s");
		}
		else
		{
			openedState = DateTime.MinValue.ToString("s");
		}

	    var info = new BlockerInfo
        {
			Level = blockerNum,
			Status = state,
			Started = openedState,
        };

        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
            "/api/UserProgress/LogLevelBlockerProgress",
            info,
            fStandardCallback,
            Debug.LogError);
	}	

    public void fPostPurchaseSave(PurchaseSaveInfo info)
    {
        PlatformSpecificFactory.CreatePostAsyncCall().Execute(
            "/api/Purchase/Save",
            info,
            fStandardCallback,
            Debug.LogError);
    }        	

	public void fShowVKRequestBox(int friend, string message)
    {
        Application.ExternalCall("ShowRequestBox", friend, message);		
    }

    public void fShowVKInviteBox()
    {
		Application.ExternalCall("ShowInviteBox");
    }

    public IEnumerator GetUserImage(FBUser fbUser, Action<FBUser> doneCallback)
    {
		if (SingleScript<AuthProvider>.Instance.SocialNetwork == SocialNetwork.None)
			return null;
		
		if (fbUser.Id == SingleScript<ProxyOrganism>.Instance.Me.Id)
		{			
			if (SingleScript<ProxyOrganism>.Instance.Avatar != null)
			{
				fbUser.Image = SingleScript<ProxyOrganism>.Instance.Avatar;
				doneCallback(fbUser);
			}
			else
			{
				return LoadImageToFBUser(fbUser, (FBUser user) =>
                {
		            doneCallback(user);
		            AvatarGot_Event(user.Image);
                });			
			}
			
			return null;
		}
		else
		{
			return LoadImageToFBUser(fbUser, doneCallback);
		}
    }
    
    private IEnumerator LoadImageToFBUser(FBUser fbUser, Action<FBUser> doneCallback)
    {
        if (!string.IsNullOrEmpty(fbUser.ImageUrl) && fbUser.Image == null)
        {
            using (var request = new WWW(fbUser.ImageUrl))
            {
                while (!request.isDone)
                {
                    yield return null;
                }

                if (request.error == null)
                {
                    fbUser.Image = request.texture;
                }
                else
                {
                    Debug.Log("Request error: " + request.error + ", " + fbUser.ImageUrl);
                    fbUser.Image = Texture2D.whiteTexture;                    
                }
            }
        }

        if (doneCallback != null)
            doneCallback(fbUser);

        yield return null;
    }

    #endregion

    #region Shop

    public static void GetGoldShopLayout(Action<string> success, Action<string> fail)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/Settings/GetShopLayout", success, fail);
    }

    public static void GetSales(Action<string> success, Action<string> fail)
    {
        PlatformSpecificFactory.CreateGetAsyncCall().Execute("/api/Settings/GetSales", success, fail);
    }

    #endregion

    private void fStandardCallback(string text) { }
}

public struct FBUser
{
    public string Id;
    private string _name;
    public string Name
    {
        get { return _name; }
        set { _name = SSingleton<Localization>.Instance.DeleteForbiddenSymbols(value); }
    }
    private string _firstName;
    public string FirstName
    {
        get { return _firstName; }
        set { _firstName = SSingleton<Localization>.Instance.DeleteForbiddenSymbols(value); }
    }
    private string _lastName;
    public string LastName
    {
        get { return _lastName; }
        set { _lastName = SSingleton<Localization>.Instance.DeleteForbiddenSymbols(value); }
    }
    public string ImageUrl { get; set; }
    public Texture2D Image;
    public int LastLevel;
    public bool isInGame;

    public GoogleGender Gender;

    public int UniversalGender { get { return (int)Gender;}}

    public string GetShort(string text, int maxCount = 16)
    {
        return text.Length > maxCount ? text.Substring(0, maxCount - 2) + ".." : text;
    }

    public string GetShortName(int maxCount = 16)
    {
        return GetShort(string.IsNullOrEmpty(this.Name) ? "Default name" : this.Name, maxCount);
    }

    public string GetShortNameIn2Rows(int maxCount = 15)
    {   
        return GetShort(this.FirstName, maxCount) + "\n" + GetShort(this.LastName, maxCount);
    }
}

public class GameFriend
{
    public string SnUserId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string AvatarUrl { get; set; }
}

public class GameUser
{
    public string SnUserId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string AvatarUrl { get; set; }
    public string Email { get; set; }
    public int Sex { get; set; }
    public string BDate { get; set; }
    public string Country { get; set; }
    public List<GameFriend> FriendsInGame { get; set; }
    public List<GameFriend> FriendsInvitable { get; set; }
}

public class PostUserProfileModel
{
    public string SnUserId { get; set; }
    public string AvatarUrl { get; set; }
    public string Name { get; set; }
    public int Sex { get; set; }
    public string BDate { get; set; }
    public string Country { get; set; }
    public List<string> SnFriendsInGame { get; set; }
}

public class ClientEventInfo
{
    public string TagEvent { get; set; }
    public string Attributes { get; set; }
}
