/*
 * Drives the holiday map scene. Start sets up one LevelItem per holiday level, picks the current
 * item from the completed count, and branches on whether the player arrived from the adventure
 * scene or from a played level. Both branches first test for completion, which grants the holiday
 * reward and plays the quest giver before a bonus window opens. Arriving from adventure plays an
 * intro at the quest giver and then clicks the current level; returning from a level may walk the
 * avatar to a newly opened level. Input is disabled during these sequences, and the static events
 * are raised around them.
 */
using System;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;

public class HolidayMapManager : MonoBehaviour
{
    /// <summary>
    /// Camera x position used for the intro when arriving from the adventure scene.
    /// </summary>
    private const float MARIA_POSITION = -194;
    
    /// <summary>
    /// Both events start with empty handlers, so they can be raised without a null check.
    /// </summary>
    public static event Action<object> Start_Unique_Holiday_Event = a => { };
    public static event Action<object> End_Unique_Holiday_Event = a => { };

    [SerializeField]
    private LevelItem[] levelItems;
    [SerializeField]
    private WorldsBounds worldBounds;
    [SerializeField]
    private HolidaySceneWorld holidaySceneWorld;

    private int HolidayLevelCount
    {
        get { return HolidayController.I.GetHolidayLevelCount(); }
    }

    void Awake()
    {
        MapManager.AnimateStarsAtLevelIndex = -1;
        CameraMover.I.SetBounds(worldBounds);
        holidaySceneWorld.Init();
    }

    void Start()
    {
        InitLevelItems(HolidayLevelCount);

        // Clamped to the last holiday level and to the last placed item: with 5 completed, 4
        // levels and 6 items, Min(5, 3, 5) gives index 3.
        var currentLevel = Mathf.Min(PlayerProfile.GetCompletedLevelNum(), HolidayLevelCount - 1,
            levelItems.Length - 1);
        var currentLevelItem = levelItems[currentLevel];

        if (SceneLoader.PrevScene == Scenes.AdventureScene)
            AfterAdventureSceneStart(currentLevelItem);
        else
            AfterGameSceneStart(currentLevel, currentLevelItem);
    }

    private void AfterAdventureSceneStart(LevelItem currentLevelItem)
    {
        // A finished holiday skips the intro; the reward path places the avatar and camera itself.
        if (TryAddHolidayReward(currentLevelItem, true)) return;

        Start_Unique_Holiday_Event(this);
        CreateAvatar(currentLevelItem);
        CameraMover.I.MoveToPosInstantly(MARIA_POSITION);
        holidaySceneWorld.SetQuestGiverState(QuestState.New);
        // Input stays off until ShowQuestGiverActivation turns it back on after the quest giver
        // sequence.
        EventSystemController.SetInputEnabled(false);
        BonusEventsActivator.I.TryToRunBonusEventsNotifications(() =>
        {
            // Waits 0.8 s after any bonus notifications before the camera moves to the quest
            // giver.
            DeferredRun.Run(0.8f, () =>
            {
                ShowQuestGiverActivation(() =>
                {
                    holidaySceneWorld.SetQuestGiverState(QuestState.Usual);
                    // Clicks the current level item only after the camera has returned from the
                    // quest giver.
                    currentLevelItem.OnClick();
                    End_Unique_Holiday_Event(this);
                },
                    true);
            });
        },
            PopupType.None);
    }

    private void AfterGameSceneStart(int currentLevel, LevelItem currentLevelItem)
    {
        if (TryAddHolidayReward(currentLevelItem)) return;
        holidaySceneWorld.SetQuestGiverState(QuestState.Usual);
        // The avatar starts at the previous item, index currentLevel - 1, and walks to the current
        // one while that item plays its opening effect.
        if (MapManager.NeedNewLevelEffect)
        {
            EventSystemController.SetInputEnabled(false);
            CreateAvatar(levelItems[currentLevel - 1]);
            // After the walk, OpenNextLevelIfNeccessary opens the level's start window only when
            // PlayNextLevel is set.
            AdvSceneAvatarsDirector.I.AvaMove(currentLevelItem.GetAvatarGlobalPos(), OpenNextLevelIfNeccessary, false);
            HandleNewLevelOpened(currentLevelItem, () => EventSystemController.SetInputEnabled());
        }
        else
        {
            CreateAvatar(currentLevelItem);
        }

        // Must run after CreateAvatar, so that UserAvatar is the avatar just created.
        CameraMover.I.MoveToPosInstantly(AdvSceneAvatarsDirector.I.UserAvatar.transform.position.x);
    }

    private void InitLevelItems(int holidayLevelsCount)
    {
        for (var a = 0; a < holidayLevelsCount; a++)
        {
            // The second argument counts down: with 4 levels, item 0 gets 3 and item 3 gets 0, and
            // only the last item gets false as the third argument.
            levelItems[a].Init(a, holidayLevelsCount - a - 1, (a != holidayLevelsCount - 1));
            var levelState = GetLevelStateForLevel(a);
            levelItems[a].ShowAs(levelState);
            levelItems[a].SetClickedAction(LevelItemClickedHandler);
        }
    }

    private bool TryAddHolidayReward(LevelItem currentLevelItem, bool afterAdventure = false)
    {
        // Completion means the completed count equals the level count, e.g. 4 of 4.
        if (CheckHolidayCompleted(PlayerProfile.GetCompletedLevelNum(), HolidayLevelCount))
        {
            CreateAvatar(currentLevelItem);
            // From the adventure scene the camera starts at the quest giver; otherwise it starts
            // at the avatar just created.
            CameraMover.I.MoveToPosInstantly(afterAdventure ? holidaySceneWorld.QuestGiverPosition : 
                        AdvSceneAvatarsDirector.I.UserAvatar.transform.position.x);
            // Cleared so that a pending next-level request does not open a level after completion.
            MapManager.PlayNextLevel = false;
            holidaySceneWorld.SetQuestGiverState(QuestState.Past);
            ShowQuestGiverActivation(() => WindowController.I.OpenWindow(PopupType.ValentinesBonusEventWindow, true));
            return true;
        }

        return false;
    }

    private bool CheckHolidayCompleted(int completedLevel, int holidayLevelsCount)
    {
        // Grants the reward and leaves input disabled; ShowQuestGiverActivation turns it back on
        // when its sequence ends.
        if (completedLevel == holidayLevelsCount)
        {
            HolidayController.I.HandleHolidayCompleted();
            EventSystemController.SetInputEnabled(false);
            return true;
        }

        return false;
    }

    private void OpenNextLevelIfNeccessary()
    {
        var curLevel = Mathf.Min(PlayerProfile.GetCompletedLevelNum(), levelItems.Length - 1);
        var currentLevelItem = levelItems[curLevel];
        // PlayNextLevel is cleared after use, so the start window opens once per request.
        if (MapManager.PlayNextLevel)
        {
            LevelItemClickedHandler(currentLevelItem);
            MapManager.PlayNextLevel = false;
        }
    }

    private LevelState GetLevelStateForLevel(int levelNumber)
    {
        var levelState = PlayerProfile.GetLevelState(levelNumber);
        // While the new-level effect is pending, an opened level is drawn as closed so that
        // HandleNewLevelOpened can reveal it.
        return levelState == LevelState.Opened && MapManager.NeedNewLevelEffect
            ? LevelState.Closed
            : levelState;
    }

    private void HandleNewLevelOpened(LevelItem nextItem, Action callback)
    {
        // Hides the button, plays the sound and spawns the effect at the item. The item is shown
        // as opened, and callback runs, only when the effect reports it has finished.
        Action show = () =>
        {
            nextItem.HideBtn();
            SoundController.PlaySound(AudioClipName.new_level_open);
            var eff = Instantiate(AdvSceneEffects.I.EffectsTransforms[EffectType.LevelOpened]);
            eff.transform.position = nextItem.transform.position;
            eff.localScale = nextItem.GetBtnsScale();
            eff.GetComponent<LevelOpenedEffectController>().Init(nextItem.LevelNum, nextItem.GetLevelLabelFontSize(),
                nextItem.GetBtnsScale(), () =>
                {
                    nextItem.ShowAs(LevelState.Opened);
                    if (callback != null) callback();
                });
        };

        // The reveal starts 0.4 s later.
        DeferredRun.Run(0.4f, show);
    }

    private void CreateAvatar(LevelItem levelItem)
    {
        var localPos = levelItem.GetAvatarGlobalPos();
        var avatar = AvatarConfigurator.I.Instantiate(localPos);
        AdvSceneAvatarsDirector.I.UserAvatar = avatar.gameObject;
        AvatarConfigurator.I.SetPlayerAvatarSettings(avatar, false);
    }

    private void LevelItemClickedHandler(LevelItem level)
    {
        // The level's state and the current level are recorded before StartLevelWindow opens.
        MapManager.LastOpenedLevelState = PlayerProfile.GetLevelState(level.LevelNum);
        PlayerProfile.SetCurrentLevel(level.LevelNum);

        WindowController.I.OpenWindow(PopupType.StartLevelWindow);
    }

    private void ShowQuestGiverActivation(Action onFinish, bool shouldReturnToStart = false)
    {
        var completedLvl = PlayerProfile.GetCompletedLevelNum();
        // Same clamp as in Start, so the camera returns to the current level item.
        var curLevel = Mathf.Min(completedLvl, HolidayLevelCount - 1, levelItems.Length - 1);
        var item = levelItems[curLevel];
        float endPos = item.transform.position.x;
        EventSystemController.SetInputEnabled(false);

        // Final step: runs onFinish, raises End_Unique_Holiday_Event, and turns input back on with
        // a 0.5 delay.
        Action backedToStartPosition = () =>
        {
            if (onFinish != null)
                onFinish();

            End_Unique_Holiday_Event(this);

            EventSystemController.SetInputEnabled(true, 0.5f);
        };

        // With shouldReturnToStart, the camera first pans back to the current level item and then
        // finishes.
        Action backToStartPosition = () => { CameraMover.I.MoveToPos(endPos, backedToStartPosition); };

        Action moveEnded = () =>
        {
            holidaySceneWorld.ActivateQuestGiver();
            // Polls until the quest giver is no longer in progress before taking the next step.
            DeferredRun.Run(() => !holidaySceneWorld.IsQuestGiverInProgress,
                shouldReturnToStart ? backToStartPosition : backedToStartPosition);
        };

        Start_Unique_Holiday_Event(this);
        CameraMover.I.MoveToQuestGiver(holidaySceneWorld.WorldQuestGiver, moveEnded, false);
    }
}
