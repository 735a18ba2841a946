/*
 * Drives the adventure map scene. On load it picks which map section to show, builds its view and
 * places the camera and avatars. It then runs one branch of a chain of follow-up flows (the
 * first-game dialog, a pending blocker, or opening or advancing to the next level), followed by an
 * optional lives, gold or rate window. Static fields carry intent across scene loads:
 * SetParameters and SetAnimateStarsInfo are set before the map loads, and the reload methods store
 * a target section and world that Start and InitCameraOnScene read after the next load. Most flows
 * are chained through callbacks (star animation, bonus notifications, rate window, camera and
 * avatar moves), so their steps run in that nested order rather than at once.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using UnityEngine;

public class MapManager : SingleScript<MapManager>
{
    /// <summary>
    /// Delay passed to AvaMove when the avatar walks to a newly opened level in
    /// HandleNewLevelOpened.
    /// </summary>
    private const float AVA_MOVE_DELAY_SECONDS = 0.3f;
    public const float OPEN_NEXT_LEVEL_WINDOW_DELAY = 0.5f;

    /// <summary>
    /// Index of the section being shown. CreateMapView stores it, portal reloads step it by one,
    /// and NewMapScene reads it after a reload; being static, it survives the scene load.
    /// </summary>
    private static int _currentMapSceneIndex = 0;
    /// <summary>
    /// World to focus after a minimap or portal reload, with -1 meaning none; InitCameraOnScene
    /// consumes it and resets it to -1.
    /// </summary>
    private static int _currentMapSceneWorldIndex = -1;
    /// <summary>
    /// Set only by BeginReloadForShowMapScene and cleared in Start, so only the load that follows a
    /// section change uses the stored scene index instead of the level-based lookup.
    /// </summary>
    private static bool _useCurrentMapSceneAfterLoad;
    /// <summary>
    /// Set when GoToNewLevel sends the camera to the right portal because the next level lies on
    /// another section; Start on the next load shows the quest giver greeting and clears it.
    /// </summary>
    private static bool _showQuestGiverHelloDialogAfterLoadScene;

    /// <summary>
    /// Compared in NeedNewLevelEffect with the current level's present state; any difference counts
    /// as a change worth animating.
    /// </summary>
    public static LevelState LastOpenedLevelState;
    public static MapScene CurrentMapScene { get; set; }
    /// <summary>
    /// After a minimap or portal reload this is the stored section; otherwise it is the section
    /// holding the current level when returning from a game, else the one holding the highest
    /// opened level.
    /// </summary>
    public static MapScene NewMapScene
    {
        get
        {
            var lastOpenedLevel = PlayedThisSession
                ? PlayerProfile.CurrentLevel()
                : PlayerProfile.GetOpenedLevelNum();

            return _useCurrentMapSceneAfterLoad
                ? AdventureSceneConfig.Instance.GetMapSceneBySceneIndex(_currentMapSceneIndex)
                : AdventureSceneConfig.Instance.GetMapSceneByLevel(lastOpenedLevel);
        }
    }
    /// <summary>
    /// Null until first set, so the getter reports true by default; Awake sets it false whenever
    /// the map was not entered straight from a game.
    /// </summary>
    private static bool? _playNextLevel;
    public static bool PlayNextLevel
    {
        get { return _playNextLevel ?? true; }
        set {
            _playNextLevel = value;
        }
    }

    private static bool _retryButtonClicked;
    private static bool _openBuyGoldSuggester;

    /// <summary>
    /// -1 means no star animation is pending; SetAnimateStarsInfo fills all three fields and
    /// OnDestroy resets them.
    /// </summary>
    public static int AnimateStarsAtLevelIndex = -1;
    public static int AnimateStarsAtLevelFrom;
    public static int AnimateStarsAtLevelDuration;
    public static bool AnimateStarsAtLevel { get { return AnimateStarsAtLevelIndex != -1; } }

    /// <summary>
    /// Most level choices below switch on this value between CurrentLevel and the highest opened
    /// level.
    /// </summary>
    public static bool PlayedThisSession
    {
        get
        {
            var prevScene = SceneLoader.PrevScene;
            return prevScene == Scenes.Game && !SessionRestarted;
        }
    }

    /// <summary>
    /// Requires a game just played, a changed level state and a current level below GetMaxLevel() -
    /// 1; with a max of 100, levels up to 98 qualify.
    /// </summary>
    public static bool NeedNewLevelEffect
    {
        get
        {
            return PlayedThisSession &&
                   LastOpenedLevelState != PlayerProfile.GetLevelState(PlayerProfile.CurrentLevel()) &&
                   PlayerProfile.CurrentLevel() < PlayerProfile.GetMaxLevel()-1;
        }
    }

    /// <summary>
    /// Excludes a restarted session from PlayedThisSession; OnDestroy clears it when the map scene
    /// is left.
    /// </summary>
    public static bool SessionRestarted;

    public List<AdventureSceneWorld> WorldsInstances;
    public Vector2 WorldsBounds;

    private void Awake()
    {
        SoundController.PlayMusic(AudioClipName.main_theme, true, true, false);
        if (PlayedThisSession)
            ProxyOrganism.Instance.UpdateFriendsPositions();

        InitInstance(false);
        
        // Unsubscribed in OnDestroy; the handler re-aims the camera after a resolution change.
        ScreenController.ResolutionChanged_Event += ResChangedHandler;

        AdvSceneEffects.I.Prewarm();
        // PlayNextLevel stays as set only on a return from a game; any other entry, including a
        // section reload, clears it so Start does not auto-advance.
        if (SceneLoader.PrevScene != Scenes.Game || SessionRestarted)
            PlayNextLevel = false;
    }

    private void Start()
    {
        // Returning from a game, the current level decides the camera's world; otherwise the
        // highest opened level and world do.
        var curLevelNum = PlayedThisSession
            ? PlayerProfile.CurrentLevel()
            : PlayerProfile.GetOpenedLevelNum();
        CameraMover.I.CurrentWorld = PlayedThisSession
            ? AdventureSceneConfig.Instance.GetWorldIndexOfLevel(curLevelNum)
            : PlayerProfile.GetOpenedWorldNum();

        // NewMapScene must be read before the reload flag is cleared, so later ordinary loads fall
        // back to the level-based choice.
        CurrentMapScene = NewMapScene;
        _useCurrentMapSceneAfterLoad = false;
        var lastLevel = PlayerProfile.GetOpenedLevelNum();

        // Players past level 1 skip the introductory dialog.
        if (!PlayerProfile.IsStartDialogShown && lastLevel > 1)
            PlayerProfile.StartDialogShown();

        // Everything in this callback runs once the section view has been built.
        CreateMapView(CurrentMapScene, () =>
                                          {
                                              QuestGiversProvider.I.GirlQuestGiver
                                                          .AttachToWorld(CurrentMapScene.FirstWorld);

                                              var currentLevel = PlayedThisSession && !NeedNewLevelEffect
                                                  ? PlayerProfile.CurrentLevel()
                                                  : curLevelNum;
                                              var lastLevelOnScene = CurrentMapScene.ContainsLevel(lastLevel);
                                              var startLevelWindowAlreadyShown = false;

                                              // True when the highest opened level comes straight
                                              // after the current one, e.g. current 11 and opened
                                              // 12.
                                              var lastLevelIsEndOfWorld = currentLevel + 1 == lastLevel;
                                              var playerAvaAtThisScene = CurrentMapScene.ContainsLevel(currentLevel);
                                              var nextLevelOnScene = CurrentMapScene.ContainsLevel(currentLevel+1);
                                              var lastOpenedLevelOnScene = CurrentMapScene.ContainsLevel(PlayerProfile.GetOpenedLevelNum());
                                              var currentBlocker = BlockerItemsProvider.I.GetCurBlocker();
                                              // The next level counts as free when there is no
                                              // blocker, or when the blocker locks some level
                                              // other than CurrentLevel() + 1.
                                              var nextLevelIsNotBlocked = currentBlocker == null || currentBlocker.LockedLevel != PlayerProfile.CurrentLevel() + 1;
                                              // A blocker window is due when the highest opened
                                              // level is on this section, its item is blocked, and
                                              // the last level was won. Either that level must
                                              // directly follow the current one or the blocker
                                              // must be openable.
                                              var needOpenNextBlockForCurrentLastLevel = lastLevelOnScene &&
                                                    LevelItemsProvider.I.GetLevelItemGlobal(lastLevel).IsBlocked &&
                                                    (lastLevelIsEndOfWorld || currentBlocker.CanBeOpened) &&
                                                    PlayerProfile.IsLastLevelWin;

                                              // The animated avatar placement is used only when a
                                              // new-level effect is due and the start dialog has
                                              // already been shown.
                                              AdvSceneAvatarsSetter.Instance.CreateMapAvatars(NeedNewLevelEffect && PlayerProfile.IsStartDialogShown);
                                              // Whether the rate window may open later is decided
                                              // up front; see CanShowRateAppWindowThisTime.
                                              RateManager.Instance.SetCanOpen(CanShowRateAppWindowThisTime(nextLevelIsNotBlocked, startLevelWindowAlreadyShown));
                                              InitCameraOnScene(playerAvaAtThisScene, currentLevel);
                                              
                                              // Input stays off while the map is about to advance
                                              // to a next level on this section; flows such as
                                              // InitCameraOnScene's world move or
                                              // DoAfterAdditionalWindows turn it back on.
                                              if (PlayNextLevel && CurrentMapScene.ContainsLevel(PlayerProfile.CurrentLevel() + 1))
                                                  EventSystemController.SetInputEnabled(false);

                                              #region хз что за логика

                                              // Only the first matching flow runs: the start
                                              // dialog, then a pending blocker, then the flows for
                                              // an avatar on this section.
                                              if (!PlayerProfile.IsStartDialogShown)
        {
            // Recorded so the lives and gold windows below are not stacked on top of the start
            // dialog.
            startLevelWindowAlreadyShown = true;
            StartFirstGameDialog(lastLevel);
        }
        else if (needOpenNextBlockForCurrentLastLevel)
        {
            // Bonus event notifications run first, then the blocker window for the highest opened
            // level.
            DoAfterBonusEventWindow(() =>
                                    {
                                        OpenBlockerWindow(currentBlocker, lastLevel);
                                    });
        }
        else if (playerAvaAtThisScene)
        {
            DoAfterBonusEventWindow(() =>
                                    {
                                        if (NeedNewLevelEffect && nextLevelIsNotBlocked)
                                        {
                                            // If the newly reached level lies on another section,
                                            // PlayNextLevel is cleared so it is not clicked;
                                            // GoToNewLevel then heads to the right portal.
                                            if (!CurrentMapScene.ContainsLevel(currentLevel + 1))
                                                PlayNextLevel = false;
                                            GoToNewLevel(PlayNextLevel);
                                        }
                                        else if (_showQuestGiverHelloDialogAfterLoadScene && lastOpenedLevelOnScene)
                                        {
                                            // Cleared before running so the greeting plays once
                                            // per portal trip.
                                            _showQuestGiverHelloDialogAfterLoadScene = false;
                                            StartQuestGiverAfterLoadingScene();
                                        }
                                        else if (PlayNextLevel)
                                        {
                                            // Resolved before waiting, so the callbacks act on the
                                            // level after the current one.
                                            var nextLevelItem = LevelItemsProvider.I.GetLevelItemGlobal(currentLevel + 1);
                                            // After the current level's star animation and an
                                            // optional rate window, the camera moves to the next
                                            // level and clicks it, or to the right portal when
                                            // that level is on another section.
                                            DoAfterStarAnimationComplete(currentLevel, () =>
                                                                                       {
                                                                                           DoAfterRateAppWindow(()=>
                                                                                                    {
                                                                                                        if (nextLevelOnScene)
                                                                                                            CameraMover.I.MoveToLevel(nextLevelItem, () => nextLevelItem.OnClick(), 0f);
                                                                                                        else
                                                                                                            CameraMover.I.MoveToPortal(MapPortalsSetter.Instance.RightPortal, null);
                                                                                                    });
                                                                                       });
                                        }
                                    });
        }

        #endregion


                                              // Skipped when the start dialog took over. The gold
                                              // flag opens the gold pack suggester, while the
                                              // retry flag alone opens the lives window; either is
                                              // followed by the start level window.
                                              if ((_openBuyGoldSuggester||_retryButtonClicked) && !startLevelWindowAlreadyShown)
                                              {
                                                  DoAfterBonusEventWindow(() =>
                                                                          {
                                                                              // Players with unlimited energy get neither window,
                                                                              // but both flags are still cleared.
                                                                              if (!PlayerProfile.UnlimitedEnergy)
                                                                              {
                                                                                  if (_openBuyGoldSuggester)
                                                                                      WindowController.Instance.OpenWindowInSequence(PopupType.GoldPackSuggesterWindow, PopupType.StartLevelWindow, _retryButtonClicked, 0.1f);
                                                                                  else
                                                                                      WindowController.Instance.OpenWindowInSequence(PopupType.GetLivesWindow, PopupType.StartLevelWindow, null, 0.1f);
                                                                              }
                                                                              _openBuyGoldSuggester = false;
                                                                              _retryButtonClicked = false;
                                                                          });
                                              }
                                              else if (RateManager.Instance.CanOpen() && !NeedNewLevelEffect)
                                              {
                                                  // Runs only when no new-level effect is due, since
                                                  // the level-opening path can open the rate window
                                                  // itself through DoAfterAdditionalWindows.
                                                  DoAfterBonusEventWindow(() => { DoAfterStarAnimationComplete(currentLevel, () => RateManager.Instance.TryToOpenRateWindow(null, null, false)); });
                                              }
                                          });
    }

    /// <summary>
    /// Resets the star animation statics so a later map load does not replay them, clears
    /// SessionRestarted and drops the resolution handler.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        AnimateStarsAtLevelIndex = -1;
        AnimateStarsAtLevelFrom = 0;
        AnimateStarsAtLevelDuration = 0;
        if (SessionRestarted)
            SessionRestarted = false;

        ScreenController.ResolutionChanged_Event -= ResChangedHandler;
    }

    /// <summary>
    /// A world index other than -1 means this load came from a minimap or portal reload. The camera
    /// then travels to that world, or to the current blocker and clicks it if the current level's
    /// item is blocked; input returns only after the world move. Otherwise the camera snaps to the
    /// current level when the avatar is on this section.
    /// </summary>
    private void InitCameraOnScene(bool playerAvaAtThisScene, int currentLevel)
    {
        var worldRefreshedLater = _currentMapSceneWorldIndex != -1;
        if (playerAvaAtThisScene && !worldRefreshedLater)
        {
            CameraMover.Instance.InitPos(LevelItemsProvider.I.GetLevelItemGlobal(currentLevel));
        }
        if (worldRefreshedLater)
        {
            if (LevelItemsProvider.Instance.GetLevelItemGlobal(currentLevel).IsBlocked)
            {
                var currentBlocker = BlockerItemsProvider.Instance.GetCurBlocker();

                CameraMover.Instance.MoveToBlocker(currentBlocker, currentBlocker.OnClick, CustomTweensHelper.Easing.Normal);
            }
            else
            {
                CameraMover.Instance.MoveToWorld(_currentMapSceneWorldIndex, true, () => EventSystemController.SetInputEnabled(true), null);
            }
            // Consumed here so the next ordinary load starts without a target world.
            _currentMapSceneWorldIndex = -1;
        }
    }

    /// <summary>
    /// Turns input off, puts the camera at the section's first level, and targets the highest
    /// opened level with its idle disabled. PlayNextLevel is cleared so later steps do not
    /// auto-start a level while the start dialog runs.
    /// </summary>
    private void StartFirstGameDialog(int lastLevel)
    {
        EventSystemController.SetInputEnabled(false);
        CameraMover.I.InitPos(LevelItemsProvider.I.GetLevelItemLocal(0));
        LevelItemsProvider.I.TargetLevelItem = LevelItemsProvider.I.GetLevelItemGlobal(lastLevel);
        LevelItemsProvider.I.TargetLevelItem.DisableIdle();
        PlayNextLevel = false;
        QuestGiversProvider.I.LaunchStartDialog();
    }

    /// <summary>
    /// Chained so the blocker is clicked only after the stars of the level before lastLevel have
    /// animated and bonus notifications have run; the blocker's world is marked InProgress at once
    /// when a new-level effect is due.
    /// </summary>
    private void OpenBlockerWindow(BlockerItem currentBlocker, int lastLevel)
    {
        DoAfterStarAnimationComplete(lastLevel - 1, () =>
                                                    {
                                                        DoAfterBonusEventWindow(() =>
                                                                                {
                                                                                    currentBlocker.OnClick();
                                                                                });
                                                    });

        // World index is looked up from the global level number of lastLevel.
        if(NeedNewLevelEffect)
            BlockerController.Instance.SetBlockerState(AdventureSceneConfig.Instance.GetWorldIndexOfLevel(lastLevel),
                                                BlockerState.InProgress);
    }

    /// <summary>
    /// Opens CurrentLevel() + 1 when it lies on this section. If that world's quest giver is still
    /// New and the world is on this section, the level opens without a click and the quest giver
    /// shows off before the current level item is clicked; otherwise openNewLevel is passed on as
    /// the click flag. A next level on another section sends the camera to the right portal and
    /// flags the greeting for the next load.
    /// </summary>
    private void GoToNewLevel(bool openNewLevel)
    {
        var nextLevelOnScene = CurrentMapScene.ContainsLevel(PlayerProfile.CurrentLevel() + 1);

        if (nextLevelOnScene)
        {
            var worldIndex =
                AdventureSceneConfig.Instance.GetWorldIndexOfLevel(PlayerProfile.CurrentLevel() + 1);
            if (QuestGiversProvider.I.GetQuestGiver(worldIndex).State == QuestState.New &&
                CurrentMapScene.ContainsWorld(worldIndex))
            {
                HandleNewLevelOpened(PlayerProfile.CurrentLevel() + 1, false, () =>
                            {
                                QuestGiversProvider.I.QuestgiverShowOff(
                                            worldIndex,
                                            () =>
                                            {
                                                // GetCurrentLevel is read when the show-off ends,
                                                // not when the flow starts.
                                                LevelItemsProvider.I.OnLevelItemClicked(LevelItemsProvider.I.GetLevelItemGlobal(PlayerProfile.GetCurrentLevel()));
                                            });
                    });
            }
            else
                HandleNewLevelOpened(PlayerProfile.CurrentLevel() + 1, openNewLevel);
        }
        else
        {
            CameraMover.I.MoveToPortal(MapPortalsSetter.Instance.RightPortal, null);
            _showQuestGiverHelloDialogAfterLoadScene = true;
        }
    }

    /// <summary>
    /// Used on the load after a portal trip. The camera starts at the section's first level and the
    /// next level opens; then the first world's quest giver shows off, and the current level is
    /// clicked if PlayNextLevel is set.
    /// </summary>
    private void StartQuestGiverAfterLoadingScene()
    {
        CameraMover.I.InitPos(LevelItemsProvider.I.GetLevelItemLocal(0));
        HandleNewLevelOpened(PlayerProfile.CurrentLevel() + 1, false, () =>
        {
            QuestGiversProvider.I.QuestgiverShowOff(
                CurrentMapScene.FirstWorld.WorldIndex,
                () =>
                {
                    if (PlayNextLevel)
                        LevelItemsProvider.I.OnLevelItemClicked(LevelItemsProvider.I.GetLevelItemGlobal(PlayerProfile.GetCurrentLevel()));
                });
        });
    }

    /// <summary>
    /// All conditions must hold: a game was just played and won, the next level is free,
    /// LastLevelComplete is false and no start dialog ran. The next level's world must also lie
    /// outside this section or have a quest giver past New, because a New quest giver here gets its
    /// show-off flow instead.
    /// </summary>
    private bool CanShowRateAppWindowThisTime(bool nextLevelIsNotBlocked, bool startDialogShown )
    {
        var nextLevelWorldIndex = AdventureSceneConfig.Instance.GetWorldIndexOfLevel(PlayerProfile.CurrentLevel()+1);
        return PlayedThisSession
               && nextLevelIsNotBlocked
               && !PlayerProfile.LastLevelComplete()
               && !startDialogShown
               && PlayerProfile.IsLastLevelWin
               && (!CurrentMapScene.ContainsWorld(nextLevelWorldIndex) || QuestGiversProvider.I.GetQuestGiver(nextLevelWorldIndex).State != QuestState.New);
    }

    /// <summary>
    /// Re-aims the camera after a resolution change and keeps the pending move callback. The target
    /// is chosen in this order: target level item, target quest giver, a world quest giver in
    /// process, then the girl quest giver; nothing moves when none applies or the camera was
    /// interrupted.
    /// </summary>
    private void ResChangedHandler()
    {
         //CAMERA MOVE
        if (LevelItemsProvider.I.TargetLevelItem != null)
        {
            CameraMover.I.MoveToLevel(LevelItemsProvider.I.TargetLevelItem, 
                CameraMover.I.CurrentMoveCallback);
            return;
        }

        var target = QuestGiversProvider.I.TargetQuestGiver;

        if (target == null)
        {
            var inProcWorld = WorldsInstances.Find(w => w.WorldQuestGiver.IsInProcess);

            if (inProcWorld != null)
            {
                target =
                    WorldsInstances
                        .Find(w => w.WorldQuestGiver.IsInProcess)
                        .WorldQuestGiver;
            }
        }

        if (target == null && QuestGiversProvider.I.GirlQuestGiver.IsInProcess)
            target = QuestGiversProvider.I.GirlQuestGiver;

        if (target == null)
            return;
        if (CameraMover.Instance.Interrupted)
            return;

        CameraMover.I.MoveToQuestGiver(target, CameraMover.I.CurrentMoveCallback, false, 0.7f);
    }

    /// <summary>
    /// Records the section index first, so portal reloads can step from it. Once the worlds are
    /// shown along the built path, portals, coming-soon markers, level item views and quest giver
    /// states are set in that order, and the callback runs last.
    /// </summary>
    private void CreateMapView(MapScene mapScene, Action callback)
    {
        _currentMapSceneIndex = mapScene.SceneIndex;
        var mapPathResult = MapPathSetter.Instance.Create(mapScene);
        MapWorldsSetter.Instance.ShowScene(
            mapScene,
            mapPathResult,
            () =>
            {
                MapPortalsSetter.Instance.Set(mapScene);
                ComingSoonSetter.Instance.Set(mapScene);
                LevelItemsProvider.I.SetLevelItemsView(NeedNewLevelEffect);
                QuestGiversProvider.I.SetQuestgiversState();

                if (callback != null) callback();
            });
    }

    /// <summary>
    /// Shows the given world as the minimap does: a camera move within the loaded section, else a
    /// reload of the map at it.
    /// </summary>
    public void ChangeWorldTo(int worldIndex)
    {
        if (CurrentMapScene.ContainsWorld(worldIndex))
            SingleScript<CameraMover>.Instance.MoveToWorld(worldIndex);
        else
            ShowMapSceneWithReloadByMinimap(worldIndex);
    }

    public void ShowMapSceneWithReloadByMinimap(int worldIndex)
    {
        _currentMapSceneWorldIndex = worldIndex;
        // Both values survive the reload and are read by NewMapScene and InitCameraOnScene.
        _currentMapSceneIndex = AdventureSceneConfig.Instance.GetMapSceneIndexByWorldIndex(worldIndex);
        BeginReloadForShowMapScene();
    }

    /// <summary>
    /// Left steps to the previous section and lands on its last world; right steps to the next
    /// section's first world. When the step is not allowed, the indices stay as they are and the
    /// reload still runs.
    /// </summary>
    public void ShowMapSceneWithReloadByPortal(bool left)
    {
        if (left)
        {
            if (MapWorldsSetter.Instance.CanShowPreviousScene)
            {
                _currentMapSceneIndex--;
                _currentMapSceneWorldIndex = AdventureSceneConfig.Instance.GetMapSceneBySceneIndex(_currentMapSceneIndex).LastWorldIndex;
            }
        }
        else if (MapWorldsSetter.Instance.CanShowNextScene)
        {
            _currentMapSceneIndex++;
            _currentMapSceneWorldIndex = AdventureSceneConfig.Instance.GetMapSceneBySceneIndex(_currentMapSceneIndex).FirstWorldIndex;
        }
        BeginReloadForShowMapScene();
    }

    /// <summary>
    /// The flag is set before the fade so NewMapScene picks the stored index; the scene load itself
    /// starts once ShowThroughAlpha calls back.
    /// </summary>
    private static void BeginReloadForShowMapScene()
    {
        _useCurrentMapSceneAfterLoad = true;
        SceneLoader.I.ShowThroughAlpha(() => { SceneLoader.LoadScene(Scenes.AdventureScene, new ISceneLoadAffecter[] { SSingleton<FacebookController>.Instance }, false); });
    }

    /// <summary>
    /// Called before the map loads. A no-lives request wins over playing on: playNextLevel true
    /// with openNoLivesWindow true leaves PlayNextLevel false and marks the retry window.
    /// </summary>
    public static void SetParameters(bool playNextLevel, bool openNoLivesWindow, bool openBuyGoldSuggester)
    {
        PlayNextLevel = !openNoLivesWindow && playNextLevel;
        _retryButtonClicked = openNoLivesWindow;
        _openBuyGoldSuggester = openBuyGoldSuggester;
    }
    
    /// <summary>
    /// The star count to animate is clamped to 0..3: stars 3 over oldStars 1 gives 2, and a drop
    /// from 2 to 1 gives 0.
    /// </summary>
    public static void SetAnimateStarsInfo(int level, int stars, int oldStars)
    {
        AnimateStarsAtLevelIndex = level;
        AnimateStarsAtLevelFrom = oldStars;
        AnimateStarsAtLevelDuration = Mathf.Clamp(stars - oldStars, 0, 3);
    }

    /// <summary>
    /// Sets the current level to the one before, so the shared new-level steps treat level as the
    /// next one. After the avatar arrives, PlayNextLevel is turned on, the quest giver of the
    /// level's world shows off, and the level item is clicked.
    /// </summary>
    public void UnlockLevel(int level)
    {
        SoundController.PlaySound(AudioClipName.block_unlocking);

        PlayerProfile.SetCurrentLevel(level - 1);

        HandleNewLevelOpened(level, false, () =>
                                           {
                                               PlayNextLevel = true;
                                               QuestGiversProvider.I.QuestgiverShowOff(
                                                           AdventureSceneConfig.Instance.GetWorldIndexOfLevel(level),
                                                           () =>
                                                           {
                                                               LevelItemsProvider.I.OnLevelItemClicked(LevelItemsProvider.I.GetLevelItemGlobal(level));
                                                           }
                                                   );
                                           });
    }

    /// <summary>
    /// Keeps the bounds and passes them to the camera as its left and right limits.
    /// </summary>
    public void SetWorldsBounds(float leftBound, float rightBound)
    {
        WorldsBounds = new Vector2(leftBound, rightBound);
        CameraMover.Instance.SetBounds(WorldsBounds.x, WorldsBounds.y);
    }

    /// <summary>
    /// Input is turned off, then two tracks start. The opening effect is handed to RunDeferred with
    /// 0.4 seconds; it hides the button, spawns the effect at the item's position and scale, and
    /// switches the item to Opened when it ends. Separately, after the previous level's star
    /// animation and the bonus and rate windows, the avatar walks to the item and then callback
    /// runs.
    /// </summary>
    private void HandleNewLevelOpened(int newLevel, bool clickNewLevel, Action callback = null)
    {
        EventSystemController.SetInputEnabled(false);

        var nextItem = LevelItemsProvider.I.GetLevelItemGlobal(newLevel);

        Action openLevelEffect = () =>
                                 {
                                     LevelItemsProvider.I.GetLevelItemGlobal(newLevel).HideBtn();
                                     SoundController.PlaySound(AudioClipName.new_level_open);
                                     var levelEffect =
                                         Instantiate(
                                                      AdvSceneEffects.I.EffectsTransforms
                                                                     [EffectType.LevelOpened]);
                                     levelEffect.transform.position = nextItem.transform.position;
                                     levelEffect.localScale = nextItem.GetBtnsScale();

                                     var controller = levelEffect.GetComponent<LevelOpenedEffectController>();
                                     controller.Init(newLevel, nextItem.GetLevelLabelFontSize(), nextItem.GetBtnsScale(), () => { nextItem.ShowAs(LevelState.Opened); });
                                 };

        RunDeferred(0.4f, openLevelEffect);
        DoAfterStarAnimationComplete(newLevel-1, () => DoAfterAdditionalWindows(() =>
        {
            AdvSceneAvatarsDirector.I.AvaMove(nextItem.GetAvatarGlobalPos(), callback, clickNewLevel, AVA_MOVE_DELAY_SECONDS);
        }));
    }
    
    /// <summary>
    /// Hands the action to the level item, which decides when to invoke it.
    /// </summary>
    private void DoAfterStarAnimationComplete(int level, Action action)
    {
        var currentLevelItem = LevelItemsProvider.I.GetLevelItemGlobal(level);
        currentLevelItem.SetOnStarsAnimationCompleteCallback(action);
    }

    /// <summary>
    /// Bonus event notifications run first, then the rate window. The action continues the flow,
    /// and the other callback turns input back on unless PlayNextLevel keeps the map advancing.
    /// </summary>
    private void DoAfterAdditionalWindows(Action action)
    {
        BonusEventsActivator.Instance.TryToRunBonusEventsNotifications(
                                                                        () => RateManager.Instance
                                                                                         .TryToOpenRateWindow(action.Invoke, () =>
                                                                                             {
                                                                                                 if (!PlayNextLevel)
                                                                                                     EventSystemController.SetInputEnabled(true);
                                                                                             }, true));
    }

    private void DoAfterRateAppWindow(Action action)
    {
        RateManager.Instance.TryToOpenRateWindow(action.Invoke, null, true);
    }

    private void DoAfterBonusEventWindow(Action action)
    {
        BonusEventsActivator.Instance.TryToRunBonusEventsNotifications(action);
    }
}
