using UnityEngine;

/// <summary>
/// Same as the Android handler, but without the launch notification lookup.
/// </summary>
public class DefaultEntrypointLoadedEventHandler : IEntrypointLoadedEventHandler
{
	public void Invoke()
	{
		// Wait for scene to load and perform other operations
		SceneGuiWelcom.WelcomeSceneLoaded += LoadValuesForSoundController;
	}

	private void LoadValuesForSoundController()
	{
		SceneGuiWelcom.WelcomeSceneLoaded -= LoadValuesForSoundController;
		SoundController.Instance.LoadValues();
	}
}
