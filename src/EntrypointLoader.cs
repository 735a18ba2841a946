/*
 * Locks screen rotation and then loads the Entrypoint level in stages, or lets auto-rotation
 * resume.
 */
using UnityEngine;

public class EntrypointLoader : SSingleton<EntrypointLoader>
{
	public void LockOrientation()
	{
        ScreenOrientationNativeSettingsChecker.forceLockRotation = true;
        Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;

		// RunDeferred is given the check that the device orientation is known, and the callback
		// for that case.
		RunDeferred(() => Input.deviceOrientation != DeviceOrientation.Unknown,
			() => {
				//Hack
				RunNextFrame(() => {
						// The current orientation is written back to itself one frame later, and
						// the level loads on the frame after that.
						Screen.orientation = Screen.orientation;
						RunNextFrame(() => UnityVersionDependent.LoadLevel("Entrypoint"));
				});                
			});
	}

	public void UnlockOrientation()
	{
        // The lock flag is cleared at once, while AutoRotation and the checker's refresh happen in
        // the next-frame callback.
        ScreenOrientationNativeSettingsChecker.forceLockRotation = false;
        RunNextFrame(() => {
			Screen.orientation = ScreenOrientation.AutoRotation;
			SSingleton<ScreenOrientationNativeSettingsChecker>.I.UpdateAutoRotationSettings();
		});
	}
}
