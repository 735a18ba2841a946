/*
 * Gets the player online and syncs cloud data. A ticket from a platform-specific source is stored
 * on AuthProvider, the user info is posted, and then a batch of backend requests runs in parallel,
 * with their combined outcome reported through one callback. Control runs from TrySyncWithBackend
 * to ExecuteWhileLoged, then to LoginToBackend only when no ticket is held, then SyncWithBackend
 * and UserInfoPostedSuccessfully. A failed login or info post goes to GoOffline, which still lets
 * the profile, blockers and resources work from local data. The stored ticket is the only login
 * state.
 */
using System;
using UnityEngine;
using LitJson;

/// <summary>
/// Логинится на бэкенд, получает сохранённый в облаке прогресс
/// и мержит его с локальным
/// </summary>
public static class BackendInteractor
{
    /// <summary>
    /// Any non-empty ticket counts as logged in; it is not checked for expiry here, so a stale one
    /// is replaced only after ResetLoginState.
    /// </summary>
    static bool IsLogged
    {
        get { return !string.IsNullOrEmpty(SingleScript<AuthProvider>.I.Ticket); }
    }

    public static void TrySyncWithBackend(Action<SyncWithBackendResult> callback, DataMerger merger)
    {
        ExecuteWhileLoged(
            logedIn =>
            {
                if (!logedIn)
                {
                    Debug.Log("Login failed so go offline");
                    GoOffline(callback);
                    return;
                }

                // The merger is installed only after a successful login and before any request is
                // sent, so it is in place when the SaveManager progress handlers run. On the
                // offline path the previously set merger is left as it was.
                SaveManager.DataMerger = merger;
                SyncWithBackend(callback);
            }
        );
    }

    /// <summary>
    /// A new ticket source is created on each call. On success the ticket is stored, which makes
    /// IsLogged true for later syncs. On failure nothing is cleared and callback gets false.
    /// </summary>
    static void LoginToBackend(Action<bool> callback)
    {
        var ticketSource = PlatformSpecificFactory.CreateTicketSource();
        ticketSource.FetchTicket(
            s =>
            {
                Debug.Log("Got ticket : " + s);
                SingleScript<AuthProvider>.I.Ticket = s;
                if (callback != null)
                    callback(true);
            },
            s =>
            {
                Debug.Log("Fetch ticket failed : " + s);
                if (callback != null)
                    callback(false);
            }
        );
    }

    /// <summary>
    /// When a ticket is already held, callback runs synchronously with true and no login request is
    /// made.
    /// </summary>
    static void ExecuteWhileLoged(Action<bool> callback)
    {
        if (IsLogged)
            callback(true);
        else
            LoginToBackend(callback);
    }

    static void SyncWithBackend(Action<SyncWithBackendResult> callback)
    {
        //taking current player info and posting it to backend
        UserInfoPoster.Post(
            userInfoJson =>
            {
                Debug.Log("User info posted successfully: \n" + userInfoJson);
                // The response is parsed into a GameUser and handed to ProxyOrganism before the
                // parallel requests start.
                SingleScript<ProxyOrganism>.Instance.GetMeHandler(JsonMapper.ToObject<GameUser>(userInfoJson));
                UserInfoPostedSuccessfully(callback);
            },
            r =>
            {
                Debug.Log("Post user info failed : " + r);
                GoOffline(callback);
            });
    }

    static void UserInfoPostedSuccessfully(
        Action<SyncWithBackendResult> callback
    )
    {
        var waitingForRequestsCount = 0;
        var requestsDone = 0;
        var requestsFailed = 0;
        
        // The counters are locals captured by the lambdas. Each wait increment happens
        // synchronously before the completion check at the end is registered, so that check
        // compares against the full count of 4.
        waitingForRequestsCount++;
        RequestController.LoadResources(
            result =>
            {
                requestsDone++;
                SaveManager.DataResHandler(result);
            },
            result =>
            {
                requestsDone++;
                requestsFailed++;
                Debug.LogError(result);
            });
        //getting stored user progress in order to merge it with local progress 
        waitingForRequestsCount++;

        RequestController.GetUserProgress(
            result =>
            {
                requestsDone++;
                SaveManager.DataProgHandler(result[1]);
                SaveManager.BlockerProgHandler(result[0]);

                // When merging left any levels or blockers, they are posted back and then cleared
                // so the same data is not posted twice. This post is not counted toward
                // completion.
                if (SingleScript<ProxyOrganism>.Instance.GetMergedLevels().Count != 0 || SingleScript<ProxyOrganism>.Instance.GetMergedBlockers().Count != 0)
                {
                    RequestController.PostMergedProgress(SingleScript<ProxyOrganism>.Instance.GetMergedLevels(), SingleScript<ProxyOrganism>.Instance.GetMergedBlockers());
                    SingleScript<ProxyOrganism>.Instance.ClearMergedData();
                }

                // The success and failure branches both release the profile, the blocker
                // controller and resource checks, as GoOffline does.
                // BlockerController.DataGotHandler also sets IsReady.
                PlayerProfile.DataGotHandler();
                BlockerController.Instance.DataGotHandler();
                ResourcesManager.Instance.CanCheck = true;
            },
            result =>
            {
                requestsDone++;
                requestsFailed++;
                Debug.LogError(result);

                PlayerProfile.DataGotHandler();
                BlockerController.Instance.DataGotHandler();
                ResourcesManager.Instance.CanCheck = true;
            });

        waitingForRequestsCount++;
        RequestController.LoadFriendsPositions(result =>
                                               {
                                                   SingleScript<ProxyOrganism>.I.FriendsPositionsReceived(result);
                                                   requestsDone++;
                                               },
                                               result =>
                                               {
                                                   Debug.LogError(result);
                                                   requestsFailed++;
                                                   requestsDone++;                                               
                                               }
        );

        waitingForRequestsCount++;
        // Messages are requested only once BlockerController.IsReady is true, which the progress
        // callbacks set. This request is already counted, so the final callback still waits for
        // it.
        DeferredRun.Run(() => BlockerController.I.IsReady, () =>
        {
            RequestController.GetAllMessages(result =>
                                             {
                                                 SingleScript<ProxyOrganism>.I.MessagesReceivedHandler(result);
                                                 requestsDone++;
                                             },
                                             result =>
                                             {
                                                 Debug.LogError(result);
                                                 requestsFailed++;
                                                 requestsDone++;
                                             });
        });

        // The gold shop layout and sales requests are untracked, so their failure never changes
        // the reported result.
        RequestController.GetGoldShopLayout(
            result =>
            {
                SaveManager.SaveGoldShopLayout(result);
            },
            result =>
            {
                Debug.LogError(result);
            }
        );

        RequestController.GetSales(
            result =>
            {
                SaveManager.SaveSales(result);
                SalesInfo.TryGetImages();
            },
            result =>
            {
                Debug.LogError(result);
            }
        );

        // Example: if only the friends request fails, requestsDone ends at 4 and requestsFailed at
        // 1. The callback then gets FailedToReceiveUserProgress even though progress itself
        // arrived.
        DeferredRun.Run(() => waitingForRequestsCount == requestsDone, () =>
        {
            callback(requestsFailed == 0
                         ? SyncWithBackendResult.Success
                         : SyncWithBackendResult.FailedToReceiveUserProgress);
        }
        );
    }

    /// <summary>
    /// Releases the same systems as a finished progress request so the game runs on local data,
    /// then reports CantLogin.
    /// </summary>
    static void GoOffline(Action<SyncWithBackendResult> callback)
    {
        PlayerProfile.DataGotHandler();
        BlockerController.Instance.DataGotHandler();
        ResourcesManager.I.CanCheck = true;
        if (callback != null)
            callback(SyncWithBackendResult.CantLogin);
    }

    public static void ResetLoginState()
    {
        // Makes the next TrySyncWithBackend fetch a new ticket.
        SingleScript<AuthProvider>.I.Ticket = null;
    }
}
