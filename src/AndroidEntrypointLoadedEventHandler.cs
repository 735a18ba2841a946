/*
 * Defers two startup tasks until the welcome scene reports it has loaded. One loads the sound
 * controller's values; the other asks the Android notification manager for the launch notification
 * id and logs it.
 */
using UnityEngine;

public class AndroidEntrypointLoadedEventHandler : IEntrypointLoadedEventHandler
{
	public void Invoke()
	{
		// Wait for scene to load and perform other operations
		SceneGuiWelcom.WelcomeSceneLoaded += LoadValuesForSoundController;
		SceneGuiWelcom.WelcomeSceneLoaded += LoadLaunchNotification;		
	}

	private void LoadValuesForSoundController()
	{
		// Each handler removes itself first, so it runs once even if WelcomeSceneLoaded fires
		// again.
		SceneGuiWelcom.WelcomeSceneLoaded -= LoadValuesForSoundController;
		SoundController.Instance.LoadValues();
	}

	private void LoadLaunchNotification()
	{
		SceneGuiWelcom.WelcomeSceneLoaded -= LoadLaunchNotification;
		// Subscribing before the request means a result raised during the call itself is still
		// received.
		AndroidNotificationManager.Instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
		AndroidNotificationManager.Instance.LocadAppLaunchNotificationId ();
	}

	private void OnNotificationIdLoaded(int notificationid)
	{
		Debug.Log("App was laucnhed with notification id: " + notificationid);
	}
}
