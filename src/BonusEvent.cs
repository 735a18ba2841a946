/*
 * Configurable bonus event built from delegates: Enabled needs both EnableCondition and the UTC
 * window in Duration, NeedToShow adds the optional window predicate, and TryNotificate runs
 * Notification once the player's opened Adventure level reaches NotificationLevel.
 * EnableCondition, Notification and Duration are called without null checks, so they must be set
 * first.
 */
using System;

public class BonusEvent
{
	public int NotificationLevel;
	public string EventType;
	public PopupType WindowType;
	public Action Notification;
	public Func<bool> EnableCondition;
	public BonusEventDuration Duration;
	public PopupType[] AdditionalWindows;
	public bool ContinuousNotification;
	public bool TryToOpenWindowOnlyAfterBonusWindowsOrAtSceneLoad;
	public Func<bool> OpenBonusEventWindowAdditionalCondition;
	private bool alreadyNotificated;
	private Func<bool> enableCondition;

	public bool Enabled
	{
		get { return EnableCondition() && DurationCondition(); }
	}

	public bool NeedToShow()
	{
		if(!Enabled)
		{
			return false;
		}
		if(OpenBonusEventWindowAdditionalCondition != null && !OpenBonusEventWindowAdditionalCondition())
		{
			return false;
		}

		return true;
	}

	public bool AlreadyNotificated
	{
		get { return alreadyNotificated; }
		private set
		{
			// With ContinuousNotification the flag is kept false, so TryNotificate fires on every
			// call while available.
			if (ContinuousNotification)
			{
				alreadyNotificated = false;
			}
			else
			{
				alreadyNotificated = value;
			}
        }
	}

	public bool IsAvailable
	{
		get { return PlayerProfile.GetOpenedLevelNum(LevelsProgressType.Adventure) >= NotificationLevel; }
	}

	public void SetAlreadyNotificated()
	{
		AlreadyNotificated = true;
	}

	public bool TryNotificate(bool forceActivation)
	{
		if ((IsAvailable && !AlreadyNotificated) || forceActivation)
		{
			Notification();

			// A forced call leaves the flag alone, so it does not use up the one automatic
			// notification.
			if(!forceActivation)
			{
				AlreadyNotificated = true;
			}

			return true;
		}

		return false;
	}


	private bool DurationCondition()
	{
		return DateTime.UtcNow <= Duration.EndDate && DateTime.UtcNow >= Duration.StartDate;
	}
}
