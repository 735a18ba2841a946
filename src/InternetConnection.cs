/*
 * Checks backend reachability with ping requests. DoWithInternet starts a ping and lets the
 * caller's delayer decide when to inspect it. It then runs the success action or opens the
 * connection window with the ping and the reconnect and cancel actions. Init hooks a ping into
 * each scene load so OnInternetAppear fires when the connection returns.
 */
using UnityEngine;

public static class InternetConnection
{
	private static bool hasInternet;

	public static event System.Action OnInternetAppear = () => {};

	public static void Init()
	{
		SceneLoader.FirstStep_Event += OnSceneChanging;
	}
	
	public static void DoWithInternet(
		System.Action<System.Action> delayer,
		System.Action delayerCallback,
		System.Action hasInternetAction, 
		System.Action reconnectedAction,
		System.Action cancelReconnectAction,
		PopupType callingWindow = PopupType.None, 
		bool closeWindowAfterReconnection = true
	)
	{
		// The ping starts before the delayer runs, so a delayer that waits gives it time to
		// finish; a ping still processing is treated like a failure.
		var pingRequest = new BackendRequest(RequestController.PingWithAction);

		delayer(() => {
			if (delayerCallback != null)
			{
				delayerCallback();
			}
			switch (pingRequest.State)
			{
				case BackendRequestState.Processing:
				case BackendRequestState.Failed:

					var param = new InternetConnectionWindowParam(
						pingRequest, 
						reconnectedAction, cancelReconnectAction,
						callingWindow != PopupType.InviteFriendsWindow,
						closeWindowAfterReconnection ? 2 : 1
					);
					if (callingWindow != PopupType.None)
					{
						WindowController.I.OpenWindowInSequence(
						PopupType.InternetConnectionWindow, callingWindow, param, 0.1f);
					}
					else
					{
						WindowController.I.OpenWindow(PopupType.InternetConnectionWindow, param, 0.1f);
					}
					
					break;
				case BackendRequestState.Succeed:
					hasInternetAction();
					break;
				default:
					Debug.LogError("InternetConnection : Unexpected ping request state : " + pingRequest.State);
					break;
			}
		});
	}

	private static void OnSceneChanging()
	{
		var pingRequest = new BackendRequest(RequestController.PingWithAction);
		DeferredRun.Run(() => pingRequest.IsDone, () =>
		                                          	{
														switch (pingRequest.State)
														{
															case BackendRequestState.Failed:
																hasInternet = false;
																break;
															case BackendRequestState.Succeed:
																// hasInternet starts false, so the first successful
																// ping also raises OnInternetAppear; after that, the
																// event fires only after a failure.
																if (!hasInternet)
																{
																	hasInternet = true;
																	OnInternetAppear();
																}
																break;
														}
		                                          	});
	}
}
