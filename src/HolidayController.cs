/*
 * Keeps the current holiday event. Awake parses a cached JSON copy from SaveManager, then
 * UpdateCurrentHoliday replaces it when the callback given to RequestController.LoadHoliday
 * returns, and saves the new copy back. OnLevelWasLoaded records whether the holiday scene or the
 * adventure scene was loaded last. The getters fall back to "NONE", DateTime.MinValue or zero
 * while no holiday is known. HandleHolidayCompleted grants the reward, and
 * GetGameInfoStateLevelNumberByLevelNumber maps a holiday level index to its stored level number.
 */
using System;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HolidayController : SSingleton<HolidayController>
{
	private HolidayModel	currentHoliday;

	public bool PlayingHolidayLevel { get; private set; }

	void Awake()
	{
		var json = SaveManager.GetCurrentHoliday();
		// The cached copy makes a holiday available before the request answers; with nothing
		// saved, currentHoliday stays null until then.
		if (!string.IsNullOrEmpty(json)) 
			currentHoliday = JsonMapper.ToObject<HolidayModel>(json);
		RequestController.LoadHoliday(UpdateCurrentHoliday);
	}

	void OnLevelWasLoaded(int level)
	{
		// The level loaded, not the active scene: an additive load leaves the loader's scene active until SceneLoader
		// makes the new one active, after this message.
		var levelName = SceneManager.GetSceneByBuildIndex(level).name;
		// Scenes other than these two leave the flag unchanged, so it keeps its last value across
		// them.
		if (levelName.Equals(Scenes.HolidayScene.ToString()))
		{
			PlayingHolidayLevel = true;
		}
		else if (levelName.Equals(Scenes.AdventureScene.ToString()))
		{
			PlayingHolidayLevel = false;
		}
	}

	private void UpdateCurrentHoliday(string holidayJson)
	{
		// An empty reply or one that deserializes to null leaves nothing saved, though a null
		// result does replace the held holiday.
		if (string.IsNullOrEmpty(holidayJson)) 
			return;
		
		currentHoliday = JsonMapper.ToObject<HolidayModel>(holidayJson);

		if (currentHoliday == null)
			return;

		SaveManager.SetCurrentHoliday(JsonMapper.ToJson(currentHoliday));
		// A profile loaded before the holiday was known (a first run) sized no holiday progress: it is loaded again.
		if (PlayerProfile.IsReady)
			PlayerProfile.Init();
	}

	public string GetHolidayType()
	{
		return currentHoliday != null ? currentHoliday.Type : "NONE";
	}

	public string GetCurrentPlayingHolidayType()
	{
		// Unlike GetHolidayType, this reports the type only while a holiday level is being played.
		return PlayingHolidayLevel && currentHoliday != null ? currentHoliday.Type : "NONE";
	}

	public DateTime GetHolidayStartDate()
	{
		return currentHoliday != null ? currentHoliday.StartDate : DateTime.MinValue;
	}

	public DateTime GetHolidayEndDate()
	{
		return currentHoliday != null ? currentHoliday.FinishDate : DateTime.MinValue;
	}

	public int GetHolidayLevelCount()
	{
		if (currentHoliday != null) return currentHoliday.LevelNumbers.Count;
		Debug.Log("Current holiday is null");
		return 0;
	}

	public void HandleHolidayCompleted()
	{
		if (currentHoliday == null)
		{
			Debug.LogError("Trying reward while no holiday");
			return;
		}

		// Tops energy up to HeartsMax: with HeartsMax 5 and Energy 2 it adds 3.
		PlayerProfile.IncreaseEnergy(DynamicVariables.I.HeartsMax - PlayerProfile.Energy);
		SaveManager.SaveHolidayIsCompleted(currentHoliday.Type);
		// Unlimited lives run from now, in UTC, for the reward's whole hours.
		SaveManager.SaveUnlimitedLivesEndDate(DateTime.UtcNow + 
			new TimeSpan(currentHoliday.Reward.UnlimitLivesHours, 0, 0));
	}

	public int GetGameInfoStateLevelNumberByLevelNumber(int levelNum)
	{
		if (currentHoliday == null)
		{
			Debug.LogError("current holiday null! provide level num");
			return levelNum;
		}

		// levelNum is a zero-based index into LevelNumbers; an index past the end is logged and
		// returned unchanged, e.g. count 10 and levelNum 10 gives 10.
		if (levelNum >= currentHoliday.LevelNumbers.Count)
		{
			Debug.LogError("Cant find " + levelNum + " level at holidays levels, its count = " +
						   currentHoliday.LevelNumbers.Count);
			return levelNum;
		}

		return currentHoliday.LevelNumbers[levelNum];
	}
}
