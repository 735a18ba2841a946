/*
 * Draws an IMGUI debug menu while Enable has turned it on. The first button shows the smoothed
 * frame rate and toggles the rest. The other buttons depend on the loaded scene: board actions and
 * forced wins or losses in the Game level, or save, profile, sales, quest and popup tools in the
 * adventure and holiday scenes. The panel widens by a third of the screen for every ten counted
 * buttons drawn in the previous pass.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Globalization;

public class GameDebug : SSingleton<GameDebug>
{
	/// <summary>
	/// Checks Exists first so Instance is not touched when there is no singleton.
	/// </summary>
	public static bool IsEnabled
	{
		get
		{
			return Exists && Instance.mEnabled;
		}
	}

	private bool mEnabled;
	private bool mCanShow = false;
	/// <summary>
	/// Buttons counted by GUILayoutButton in the current OnGUI pass; copied to mTempButtonsCount at
	/// the end so the next pass can size the area from it.
	/// </summary>
	private int mCurButtonsCount;
	private int mTempButtonsCount;
	private int mButtonHeight;
	/// <summary>
	/// The screen height is split into this many slots, and each block of this many counted buttons
	/// adds a third of the screen width.
	/// </summary>
	private int mButtonsInOneColumn = 10;
	private Vector3 mGUIsF;
    /// <summary>
    /// Score passed into the forced win and lose results, editable through the text field in the
    /// Game menu.
    /// </summary>
    private int mPoints = 1000;
	private int mAmount;


    void Awake()
    {
        // mAmount, the target level count for the Open button, returns to 0 at the first step of
        // each scene load.
        SceneLoader.FirstStep_Event += () => mAmount = 0;
    } 

	private void OnGUI()
	{
        if (!mEnabled)
            return;
        
		if (Input.GetKeyDown(KeyCode.F1))
			Time.timeScale = 0.1f;
		if (Input.GetKeyDown(KeyCode.F2))
			Time.timeScale = 1f;

		mCurButtonsCount = 0;
		// With a 1080-pixel screen: slot 108, button height 86 (86.4 rounded), font size 32 (32.4
		// rounded).
		int averageHeight = Screen.height / mButtonsInOneColumn;
		mButtonHeight = Mathf.RoundToInt(averageHeight * 0.8f);
		averageHeight = Mathf.RoundToInt(averageHeight * 0.3f);
		// Uses the previous pass's count because this pass's buttons are not drawn yet; 25 buttons
		// last pass gives 1 + 25/10 = 3 thirds, the full width.
		int realWidth = (Screen.width / 3) * (1 + mTempButtonsCount / mButtonsInOneColumn);

		// The button style belongs to the shared skin, so its font size and style are saved here
		// and restored after the area ends.
		int oldButtonFontSize = GUI.skin.button.fontSize;
		FontStyle oldButtonFontStyle = GUI.skin.button.fontStyle;
		GUI.skin.button.fontSize = averageHeight;
		GUI.skin.button.fontStyle = FontStyle.Bold;
		
		GUILayout.BeginArea(new Rect(0, 0, realWidth, Screen.height));
		GUILayout.BeginVertical();

		// The label is frames per second from the smoothed delta time; clicking it shows or hides
		// everything else.
		if (GUILayoutButton((1f / Time.smoothDeltaTime).ToString("F2")))
		{
			mCanShow = !mCanShow;
		}

		if (mCanShow)
		{
		    if (UnityVersionDependent.LoadedLevelName == "Game")
		    {
                if (GUILayoutButton("Shuffle"))
                {
                    SingleScript<Board>.Instance.DebuggingShuffle();
                }

                if (GUILayoutButton("Cur ver:" + CurrentVersion.ClientVersion))
                {

                }

                if (GUILayoutButton("Reset"))
                {
                    SaveManager.DeleteAll();
                    SingleScript<Board>.Instance.Reset();
                }

                if (GUILayoutButton("Moves = 1"))
                {
                    SingleScript<Board>.Instance.MovesLeft = 1;
                }

                if (GUILayoutButton("BACK"))
				{
					SceneLoader.LoadScene(Scenes.AdventureScene);
				}

                mPoints = int.Parse(GUILayout.TextField(mPoints.ToString()), NumberStyles.Integer);

                GUILayout.BeginHorizontal();
                // Serves as a row caption; its click result is ignored, but it still counts toward
                // the width.
                GUILayoutButton("Win Star :");
                // One win button for each star count from 0 to 3, each finishing with mPoints and
                // that star count.
                for (int i = 0; i < 4; i++)
                {
                    if (GUILayoutButton(i.ToString()))
                    {
                        SingleScript<Board>.Instance.FinishGame(new GameResult(true, mPoints, i,
                            SingleScript<Board>.Instance.GetGameInfoForDebug(mPoints, true)));
                    }
                }
                GUILayout.EndHorizontal();
                

                if (GUILayoutButton("Lose Level"))
                {
                    // The loss is reported with mPoints and a star value of 3.
                    SingleScript<Board>.Instance.FinishGame(new GameResult(false, mPoints, 3, 
                        SingleScript<Board>.Instance.GetGameInfoForDebug(mPoints, false)));
                }

                if (GUILayoutButton("Quest notif"))
                {
                    SceneGuiGame.I.ShowQuestCompletedNotification();
                }
            }
		    else if (SceneLoader.CurScene == Scenes.AdventureScene || SceneLoader.CurScene == Scenes.HolidayScene)
		    {
                // Plain GUILayout.Button calls skip the counter, so these buttons do not widen the
                // panel and keep the default height.
                if (GUILayout.Button("Reset fortune date"))
                {
                    SaveManager.SetDailyBonusActivationDate(DateTime.MinValue);
                }
		        GUILayout.BeginHorizontal();
		        if (GUILayout.Button("Reset starter pack shown date"))
		        {
		            SaveManager.ResetStarterPackShownDate();
                }
		        if (GUILayout.Button("Reset sales"))
		        {
		            // For each sale, the shown date becomes now, the bought flag and got date are
		            // cleared, and the in-memory shown flag is reset; BonusEventsActivator, if
		            // present, then reloads its sales info.
		            var sales = SalesInfo.GetInfo();
		            if (sales != null && sales.items != null)
		            {
		                foreach (var sale in sales.items)
		                {
		                    SaveManager.SaveSaleShownDate(sale.saleId, DateTime.UtcNow);
		                    SaveManager.SaveSaleBought(sale.saleId, false);
                            SaveManager.ResetSaleGotDate(sale.saleId);
                            sale.shown = false;
		                }
		                if (!BonusEventsActivator.isNull)
		                {
		                    BonusEventsActivator.I.UpdateSalesInfo();
		                }
		            }
		        }
		        GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
		        if (GUILayout.Button("Upd w (r)"))
		        {
		            SSingleton<WindowController>.Instance.OpenWindowInSequence(PopupType.UpdateClientWindow, PopupType.None, true, 0.1f);
		        }

		        if (GUILayout.Button("Upd w (dnr)"))
		        {
		            SSingleton<WindowController>.Instance.OpenWindowInSequence(PopupType.UpdateClientWindow, PopupType.None, false, 0.1f);
		        }

		        if (GUILayout.Button("Rate"))
		        {
		            SSingleton<WindowController>.Instance.OpenWindowInSequence(PopupType.RateAppWindow, PopupType.None, null, 0.1f);
		        }

		        if (GUILayout.Button("Clear start boosts"))
		        {
		            SaveManager.SaveBoostersAmount(BoosterType.UnivBombBoost, 0);
		            SaveManager.SaveBoostersAmount(BoosterType.ColorBombBoost, 0);
                    SaveManager.SaveBoostersAmount(BoosterType.ButterflyBoost, 0);
		        }

                GUILayout.EndHorizontal();

		        GUILayout.BeginHorizontal();
                if (GUILayoutButton("Drop"))
                {
                    // Wipes all saves, rebuilds the profile from the empty save and reloads the
                    // adventure scene.
                    SaveManager.DeleteAll();
                    PlayerProfile.Init();
                    SceneLoader.LoadScene(Scenes.AdventureScene);
                }

                if (GUILayoutButton("Drop boosters"))
                {
                    SaveManager.SaveBoostersAmount(BoosterType.LollipopBoost, 0);
		            SaveManager.SaveBoostersAmount(BoosterType.LollipopXBoost, 0);
                    PlayerProfile.Init();
                    SceneLoader.LoadScene(Scenes.AdventureScene);
                }

                if (GUILayoutButton("Drop blockers"))
                {
                    DropBlockers();
                    Debug.Log("Now reload play mode");
                    PlayerProfile.Init();
                    SceneLoader.LoadScene(Scenes.AdventureScene);
                }
		        GUILayout.EndHorizontal();


                GUILayout.BeginHorizontal();
		        mAmount = int.Parse(GUILayout.TextField(mAmount.ToString(), GUILayout.Height(mButtonHeight)), NumberStyles.Integer);
                if (GUILayoutButton("Open " + mAmount))
				{
					// Completes each level from the current opened number up to mAmount minus one,
					// reporting it to the backend and to the local profile with score 5000 and 2
					// stars. Opened 3 and mAmount 6 completes levels 3, 4 and 5; if mAmount is not
					// above the opened number, only the reload happens.
					for (int i = PlayerProfile.GetOpenedLevelNum(); i < mAmount; i++)
					{
						var finishedInfo = new LevelFinishedInfo { Level = i, Score = 5000, Stars = 2 };
						RequestController.LevelFinished(finishedInfo);
						PlayerProfile.CompleteLevel(i, 5000, 2);
					}
		            SceneLoader.ReloadScene(false);
				}

				if (GUILayoutButton("+"))
				{
					// Keeps mAmount between 0 and the configured level count.
					if (mAmount < AdventureSceneConfig.Instance.GetLevelsAmount())
						mAmount++;
				}

				if (GUILayoutButton("-"))
				{
					if (mAmount > 0)
						mAmount--;
				}
				GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();

		        if (GUILayoutButton("Show fortune wheel"))
		        {
		            SSingleton<WindowController>.Instance.OpenWindow(PopupType.FortuneWheelWindow, null,0.1f);
		        }

                // The label shows the jackpot pack's drop chance; clicking stores jackpot as the
                // saved daily bonus choice.
                if (GUILayoutButton("Set jackpot: " + DailyBonusManager.I.GetPackByType(DailyBonusPackType.Jackpot).ChanceToDrop))
		        {
                    SaveManager.SetDailyBonusSavedBonusChoice(DailyBonusPackType.Jackpot);
		        }

                GUILayout.EndHorizontal();

		        if (GUILayoutButton("Open all"))
				{
					// Completes every configured level from 0 with score 300 and 1 star, then
					// reloads.
					for (int i = 0; i < AdventureSceneConfig.Instance.GetLevelsAmount(); i++)
					{
						var finishedInfo = new LevelFinishedInfo { Level = i, Score = 300, Stars = 1 };
						RequestController.LevelFinished(finishedInfo);
						PlayerProfile.CompleteLevel(i, 300, 1);
					}
                    SceneLoader.ReloadScene(false);
				}

				if (GUILayoutButton("New mail"))
				{
					ProxyOrganism.Instance.UpdateMail();
				}


				GUILayout.BeginHorizontal();
				if (GUILayoutButton("Live +"))
				{
					PlayerProfile.IncreaseEnergy();
				}
				if (GUILayoutButton("Live -"))
				{
					PlayerProfile.DecreaseEnergy();
				}
				if (GUILayoutButton("1min unlimited lives"))
				{
					PlayerProfile.SetUnlimitedEnergy(DateTime.UtcNow.AddMinutes(1));
				}
				GUILayout.EndHorizontal();


				GUILayout.BeginHorizontal();
				if (GUILayoutButton("Gold +"))
				{
					PlayerProfile.IncreaseGold(5, false);
				}
				if (GUILayoutButton("Gold -"))
				{
					PlayerProfile.DecreaseGold(5);
				}
                if (GUILayoutButton("Consume All Gold"))
                {
                    PlayerProfile.DecreaseGold(PlayerProfile.Gold);
                }
				GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                if (GUILayout.Button("5s blocker"))
                {
                    BlockerController.I.SetUbnormalBlockerOpenTime(5);
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                if (GUILayoutButton("Reset skip date"))
                {
                    SaveManager.SaveQuestSkipDate(DateTime.MinValue);
                }
                if (GUILayoutButton("Reset refill date"))
                {
                    SaveManager.SaveQuestRefillDate(DateTime.MinValue);
                }
		        if (GUILayoutButton("90% quests progress"))
		        {
		            // Raises each condition of every active quest to 90% of its target, truncated,
		            // and never lowers progress that is already higher; target 15 and current 3
		            // give 13.
		            QuestsManager.I.GetActiveQuests().ForEach(x => x.CompleteConditions.ForEach(y =>
		                y.CurrentValue = (int)Mathf.Max(0.9f * y.TargetValue, y.CurrentValue)));
		        }
                GUILayout.EndHorizontal();
            }
			    
				
		}

		GUILayout.EndVertical();
		GUILayout.EndArea();
		GUI.skin.button.fontSize = oldButtonFontSize;
		GUI.skin.button.fontStyle = oldButtonFontStyle;
		mTempButtonsCount = mCurButtonsCount;
	}

	private bool GUILayoutButton(string btnName)
	{
		mCurButtonsCount++;
		return GUILayout.Button(btnName, GUILayout.Height(mButtonHeight));
	}

	public void Enable(bool value)
	{
		mEnabled = value;	
	}

	private void DropBlockers()
	{
		// Resets the saved blocker state for indices 0 to 9, then marks the first blocked world as
		// in progress in the controller's live state; the caller follows with a profile reinit and
		// a scene reload.
		for (int i = 0; i < 10; i++)
		{
			SaveManager.SaveBlockerState(BlockerState.None, i);
		}

		BlockerController.I.BlockerStates[BlockerController.I.BlockedWorlds[0]] = BlockerState.InProgress;
	}
}
