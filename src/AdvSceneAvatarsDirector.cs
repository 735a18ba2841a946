/*
 * Moves the player's avatar on the map to a target position over one second with an exponential
 * ease, and keeps input blocked until the move finishes. AvaMove fires Start_Event and turns input
 * off, then after the optional delay starts the coroutine. The coroutine lerps the avatar and
 * moves the camera in one of two ways: as its own tween toward the target, or pinned to the avatar
 * every frame. Afterwards it may open a booster window or the next level's item. Then it turns
 * input back on, runs the callback and fires End_Event.
 */
using System.Collections;
using UnityEngine;

public class AdvSceneAvatarsDirector : SSingleton<AdvSceneAvatarsDirector>
{
	public GameObject UserAvatar { get; set; }
	public static event System.Action<object> Start_Event = ( a => { } );

	public static event System.Action<object> End_Event = ( a => { } );

	const float CAMERA_MOVE_SPEED_WITHOUT_AVA = 1.3f;
	const float AVA_MOVE_DEFAULT_TIME_SECONDS = 1.0f;

	public void AvaMove( Vector3 targetPos, System.Action callback, bool clickNewLevel, float delay = 0f )
	{
		Start_Event.Invoke( this );
		EventSystemController.SetInputEnabled( false );
		RunDeferred( delay, ()=>
		{

			StartCoroutine( AvaMoveCoroutine( targetPos, callback, clickNewLevel ) );
		} );
	}

	IEnumerator AvaMoveCoroutine( Vector3 targetPos, System.Action callback, bool clickNewLevel )
	{
		SoundController.PlaySound( AudioClipName.avatar_move );

		float curTime = 0;
		float t = 0f;

		Vector3 startPos = UserAvatar.transform.position;
		// A camera left of the avatar tweens on its own to the target x. A camera exactly on the
		// avatar's x follows it each frame. A camera to the right is not moved.
		bool moveWithoutAva = SingleScript<CameraMover>.Instance.transform.position.x < startPos.x;
		bool moveWithAva = SingleScript<CameraMover>.Instance.transform.position.x.Equals( startPos.x );

		if ( moveWithoutAva )
		{
			SingleScript<CameraMover>.Instance.MoveToPos( targetPos.x, null, CustomTweensHelper.Easing.Normal, CAMERA_MOVE_SPEED_WITHOUT_AVA );
		}

		while ( true )
		{
			// Input is switched off again on every frame, not only once in AvaMove.
			EventSystemController.SetInputEnabled( false );

			UserAvatar.transform.position = Vector3.Lerp( startPos, targetPos, CustomTweensHelper.easeInOutExpo( t ) );

			if ( moveWithAva )
				SingleScript<CameraMover>.Instance.MoveToPosInstantly( UserAvatar.transform.position.x, true );

			// The break comes after the position is set, so the frame where t reaches 1 still
			// applies the end of the curve.
			if ( t >= 1f )
			{
				break;
			}

			curTime += Time.deltaTime;
			// With a 1 second duration at 60 fps, t grows by about 0.0167 per frame and reaches 1
			// after roughly 60 frames. The clamp stops it from going past 1.
			t = Mathf.Clamp01( curTime / AVA_MOVE_DEFAULT_TIME_SECONDS );
			yield return null;
		}

		// With clickNewLevel, an opened booster window takes the place of opening the next level,
		// and the 1 second wait happens in both cases. Without it, the code waits only if a
		// booster window opened.
		if ( clickNewLevel )
		{
			if ( !BoostersInfo.TryOpenBoosterUnlockedWindow() )
			{
				SingleScript<LevelItemsProvider>.I.OnLevelItemClicked( SingleScript<LevelItemsProvider>.I.GetLevelItemGlobal( PlayerProfile.CurrentLevel() + 1 ) );
			}
			yield return new WaitForSeconds( 1 );
		}
		else if ( BoostersInfo.TryOpenBoosterUnlockedWindow() )
		{
			yield return new WaitForSeconds( 1 );
		}

		EventSystemController.SetInputEnabled( true );

		if ( callback != null )
		{
			callback();
		}

		End_Event.Invoke( this );
	}
}
