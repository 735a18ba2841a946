using System;
using UnityEngine;

// Менеджер основных ресурсов игры
// Проверять инициализирован ли этот менеджер в начале каждой сцены добавив зависимость
public class ResourcesManager : SingleScript<ResourcesManager>
{

	public AudioClip MainTheme;
	public AudioClip GameTheme;

	public System.DateTime LastTime {get; private set;}
	public static bool isDeviceHaveEnoughMemoryForHD {
		get {
			// The threshold is in megabytes, as reported by SystemInfo.
			return ( SystemInfo.systemMemorySize >= 768 );
		}
	}

	/// <summary>
	/// Time since the last heart was credited, measured from LastTime on the UtcNow clock.
	/// </summary>
	public System.TimeSpan GoneTime {
		get
		{
			return TimeManager.UtcNow - LastTime;
		}
	}
	bool mByTime;

	public bool CanCheck {private get; set;}

	void Awake()
	{
		InitInstance(true);
		
		PlayerProfile.LivesIncreased_Event += IncreaseHandler;
		PlayerProfile.LivesDecreased_Event += DecreaseHandler;
		
		// The stored timestamp is restored at startup so regeneration continues across sessions.
		LastTime = SaveManager.GetEnergyLastTime();
	}

	void Update()
	{
		if(CanCheck)
		{
				fCheckEnergy();
		}
	}
	
	/// <summary>
	/// Only a resume is checked, so hearts earned while paused are credited at once.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(CanCheck && !pause)
		{
				fCheckEnergy();
		}
	}
	
	void fCheckEnergy()
	{
		if (!PlayerProfile.UnlimitedEnergy) {
			if(PlayerProfile.Energy < DynamicVariables.Instance.HeartsMax ) {
				// Example: with HeartRespTime 30 and 65 minutes gone, (int)65.5 is 65, and 65 / 30
				// credits 2 hearts.
				if(GoneTime.TotalMinutes >= DynamicVariables.Instance.HeartRespTime) {
					// The flag tells IncreaseHandler that the gain came from the timer and not
					// from a purchase or reward.
					mByTime = true;
						PlayerProfile.IncreaseEnergy((int)(GoneTime.TotalMinutes + 0.5) / DynamicVariables.Instance.HeartRespTime);
					Debug.Log("*** Update lives by time");
				}
			}
		}
	}
	
	void IncreaseHandler(int oldValue, int newValue)
	{
		if(mByTime) { // Если восстановление сердец выполнено по таймеру, смещаем дату добавления сердец
			mByTime = false;
					// Unspent time carries over: 3900 s gone minus 30*60*2 leaves 300 s, so
					// LastTime becomes now minus 5 minutes.
					int newTime = (int)GoneTime.TotalSeconds - DynamicVariables.I.HeartRespTime * 60 * (newValue - oldValue);
			// A negative leftover becomes zero, so LastTime is never later than now.
			newTime = Mathf.Clamp(newTime, 0, int.MaxValue);
			
			LastTime = TimeManager.UtcNow.Subtract(new System.TimeSpan(0, 0, newTime));

				if(newValue == DynamicVariables.Instance.HeartsMax)
			{
				// At full hearts no timer is needed, so the saved time is removed.
				SaveManager.DeleteEnergyLastTime();
			}
			else
			{
				SaveManager.SaveEnergyLastTime(LastTime);
			}
		}
		else if(newValue == DynamicVariables.Instance.HeartsMax) // Ставим текущую дату добавления сердца только в случае, если мы все их добавили
		{
			LastTime = TimeManager.UtcNow;
			SaveManager.DeleteEnergyLastTime();
		}

		if(newValue != DynamicVariables.Instance.HeartsMax) // Обновляем местное уведомление только в случае, если все сердца не добавлены
		{
				// The reminder is rescheduled for the remaining time, computed from the new count.
				NotificationController.Instance.RefreshLocalNotification(LocalNotificationType.AllLivesRestored, GetSecondsToRestoreLives(newValue));
		}
	}
	
	void DecreaseHandler(int oldValue, int newValue)
	{
		// The timer starts only when dropping from full; otherwise it keeps running from its
		// previous start.
		if(oldValue == DynamicVariables.Instance.HeartsMax) // Если было максимальное количество, то новые имеют текущую дату
		{
			LastTime = TimeManager.UtcNow;
			SaveManager.SaveEnergyLastTime(LastTime);
		}
		NotificationController.Instance.RefreshLocalNotification(LocalNotificationType.AllLivesRestored, GetSecondsToRestoreLives(newValue));
	}

	int GetSecondsToRestoreLives(int energy)
	{	
			// Example: max 5, energy 2, 30 minutes each gives 3 * 30 * 60 = 5400 seconds.
			return (DynamicVariables.Instance.HeartsMax - energy) * DynamicVariables.Instance.HeartRespTime * 60;
	}
}
