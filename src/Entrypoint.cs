using System;
using UnityEngine;

/// <summary>
/// The "Entrypoint" scene's starter: prepares the platform, loads the settings, starts the
/// notifications and push, signs a saved Facebook user in again, makes the player's profile ready (synced
/// with the backend, or offline when it cannot be reached) and then loads the welcome scene. Also
/// holds what the start found out.
/// </summary>
public class Entrypoint : MonoBehaviour
{
    private const string SettingsFile = "Settings";

    /// <summary>
    /// True until the player reaches the levels map in this run of the game.
    /// </summary>
    public static bool FirstLaunch = true;

    /// <summary>
    /// Whole seconds from the start of the game to the first load of the welcome scene.
    /// </summary>
    public static int LoadingTime;

    public static string PushNotificationLoadedBy;

    public static LocalNotificationType LocalNotificationLoadedBy;

    private void Start()
    {
        PlatformSpecificFactory.GetEntrypointPreparer().Prepare(OnPrepared);
    }

    private void OnPrepared()
    {
        PlatformSpecificFactory.GetEntrypointLoadedEventHandler().Invoke();
        LoadSettings();
        NotificationController.Instance.StartNotificationController(PlatformSpecificFactory.CreateNotificationController());
        SSingleton<PushNotificator>.I.Init();
        SSingleton<PaymentsMaker>.I.Initialize();
        Board.FromEntrypoint = true;
        // A player saved as a Facebook user is signed in to Facebook again before the backend login.
        if (FacebookController.PlayerPrefsIsFbUser)
        {
            SSingleton<FacebookController>.I.TryLogin(signedIn => SyncWithBackend());
        }
        else
        {
            SyncWithBackend();
        }
    }

    private void SyncWithBackend()
    {
        BackendInteractor.TrySyncWithBackend(OnProfileReady, new DataMerger(DataMergeType.Merge));
    }

    private static void LoadSettings()
    {
        string json;
        if (NSSingleton<ResourcesFilesManager>.I.GetFile(SettingsFile, out json, true))
        {
            SSingleton<DynamicVariables>.I.Parse(json);
        }
        else
        {
            Debug.LogError("No settings file");
        }
    }

    private void OnProfileReady(SyncWithBackendResult result)
    {
        Debug.Log("Profile ready: " + result);
        LoadingTime = (int)Time.realtimeSinceStartup;
        SceneLoader.LoadScene(Scenes.WelcomeScene, new ISceneLoadAffecter[] { PlatformSpecificFactory.GetLocalizationsProvider() });
    }
}
