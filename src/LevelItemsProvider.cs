/*
 * Holds the level items of the current map scene and maps global level numbers to local items. It
 * sets each item's displayed state and handles clicks. A click stores the level's previous state,
 * makes it current, and opens the start window, showing the lives window first when the player is
 * out of energy.
 */
using System;
using UnityEngine;

public class LevelItemsProvider : SingleScript<LevelItemsProvider>
{
	public LevelItem[] LevelItems;

	public LevelItem TargetLevelItem { get; set; }

	private void Awake()
	{
		InitInstance( false );
	}

	public LevelItem GetLevelItemGlobal( int globalLevelIndex )
	{
		int localIndexCandidate = MapManager.CurrentMapScene.ToLocalLevelIndex( globalLevelIndex );
		// Indexes past the map's end give the last item, and negative ones give the first.
		localIndexCandidate = Mathf.Clamp( localIndexCandidate, 0, LevelItems.Length - 1 );
		return GetLevelItemLocal( localIndexCandidate );
	}

	public LevelItem GetLevelItemLocal( int localLevelIndex )
	{
		return LevelItems[localLevelIndex];
	}

	public int GetLevelItemIndexForLevel( int completedLevel )
	{
		// Returns its argument unchanged.
		return completedLevel;
	}

	public int GetLevelItemIndexByPlayerLevel( bool byHandleNewLevel = false )
	{
		int num = PlayerProfile.GetCompletedLevelNum();
		// Steps back one when the item is blocked or the caller asks for it; for example, 5
		// completed with a blocked item gives 4.
		if ( GetLevelItemGlobal( num ).IsBlocked || byHandleNewLevel )
		{
			num--;
		}
		return num;
	}

	 public void SetLevelItemsView( bool needNewLevelEffect )
	 {
		for ( int j = 0; j < LevelItems.Length; j++ )
		{
			// Local index j stands for global level FirstLevel + j.
			LevelItems[j].ShowAs( this.GetStateForLevel( MapManager.CurrentMapScene.FirstLevel + j, needNewLevelEffect ) );
		}
	 }

	private LevelState GetStateForLevel( int levelNumber, bool needNewLevelEffect )
	{
		LevelState levelState = PlayerProfile.GetLevelState( levelNumber );
		// Done levels always show as Done.
		if ( levelState == LevelState.Done )
		{
			return levelState;
		}

		//Gets info about Blocked state. Second check related with script execution order, but only from SetLevelItemsView
		bool status = !needNewLevelEffect && !GetLevelItemGlobal( levelNumber ).IsBlocked;

		// The level's own state is shown if there is no new-level effect and the item is not
		// blocked, or if the start dialog has not been shown. For example, with the effect on and
		// the dialog shown, the result is Closed.
		if ( status || !PlayerProfile.IsStartDialogShown )
			return levelState;

		return LevelState.Closed;
	}

	public void OnLevelItemClicked( LevelItem level )
	{
		// The previous state is stored before SetCurrentLevel changes the current level.
		MapManager.LastOpenedLevelState = PlayerProfile.GetLevelState( level.LevelNum );
		PlayerProfile.SetCurrentLevel( level.LevelNum );
		this.TryOpenStartLevelWindow();
	}

	private void TryOpenStartLevelWindow()
	{
		// The lives window goes first only when unlimited lives have expired, the level is not a
		// holiday level and energy is zero or less.
		if ( SaveManager.GetUnlimitedLivesEndDate() < DateTime.UtcNow &&
			 !SSingleton<HolidayController>.I.PlayingHolidayLevel &&
			 PlayerProfile.Energy <= 0 )
		{
			SSingleton<WindowController>.Instance.OpenWindowInSequence( PopupType.GetLivesWindow, PopupType.StartLevelWindow, null, 0.1f );
		}
		else
		{
			SSingleton<WindowController>.Instance.OpenWindow( PopupType.StartLevelWindow, null, 0.1f );
		}
	}
}
