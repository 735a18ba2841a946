/*
 * Decides whether the rate-app popup may open. The app must be unrated, SetCanOpen must have
 * allowed it, more than two days must have passed since the popup last appeared, and the session,
 * level and energy thresholds must hold. A new app version clears the rated flag and the
 * last-appearance time so the prompt can return.
 */
using System;
using UnityEngine;

public class RateManager : NSSingleton<RateManager>
{	
	private const int MIN_LEVEL_TO_OPEN = 11;
	private const int DAYS_BETWEEN_SHOWS = 2;
    public bool OpenNextLevelWindow;

    private bool canOpen = false;

	public RateManager ()
	{
		if (SaveManager.NewAppVersion) fRefreshRateApp ();
	}

    public void RateButtonClicked()
    {
        SaveManager.SetAppRated(true);
    }

    public void SetCanOpen(bool value)
    {
        canOpen = value;
    }

	public bool CanOpen()
	{
		if (!SaveManager.GetAppRated () && canOpen && TimeConditionsDone () && OtherConditionsDone ())
			return true;
		return false;
	}

	public bool TryToOpenRateWindow(Action onCloseAction, Action onFailAction, bool callbackOnFailure = false)
	{
		if (!SaveManager.GetAppRated () && canOpen && TimeConditionsDone () && OtherConditionsDone ()) 
		{
			Action onClose = ( )=> 
			{ 
				if( onCloseAction != null ) onCloseAction(); 
			};

			SaveManager.SaveLastRateAppAppear (TimeManager.UtcNow);
			SSingleton<WindowController>.Instance.OpenWindow(PopupType.RateAppWindow, onClose, 0.1f);
			return true;
		}					
		else 
		{			
			if( onFailAction != null ) onFailAction();
			if( callbackOnFailure )
				if( onCloseAction != null ) onCloseAction();
					
		}
		return false;		
	}
	
	bool TimeConditionsDone()
	{
		// Requires strictly more than two days; after fRefreshRateApp stores DateTime.MinValue,
		// this is true at once.
		bool result = (TimeManager.UtcNow - SaveManager.GetLastRateAppAppear()).TotalDays > DAYS_BETWEEN_SHOWS;
		return result;
	}
	
	bool OtherConditionsDone()
	{
        LastLevelInfo sessionLevel = SaveManager.GetSessionLevel();
		// Integer division sets the try cap: a duration of 1 allows fewer than 10 tries and a
		// duration of 2 fewer than 5, while a duration of 0 skips the division.
		bool result = SaveManager.GetSessionNum() >= 2
		   && PlayerProfile.GetOpenedLevelNum() >= MIN_LEVEL_TO_OPEN
		   && sessionLevel.SessionDuration <= 2
			   && (sessionLevel.SessionDuration == 0 || sessionLevel.Tries < (10 / sessionLevel.SessionDuration))
			   && PlayerProfile.Energy >= 2
		   && !SaveManager.GetAppRated ();
		return result;
	}
	
	void fRefreshRateApp ()
	{
		SaveManager.SetAppRated (false);
		SaveManager.SaveLastRateAppAppear (DateTime.MinValue);
		
	}
}
