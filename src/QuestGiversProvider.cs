/*
 * Drives the quest-giver characters on the map. It sets their quest states from world completion
 * and runs scripted sequences: an opening dialog with the girl and then the mushroom, and a
 * show-off of one world's quest giver. Each sequence moves the camera, disables input and raises
 * Start_Event and End_Event around itself, chaining steps through CameraMover callbacks and
 * deferred runs. TargetQuestGiver holds the character currently in focus and is cleared as a
 * sequence ends.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class QuestGiversProvider : SingleScript<QuestGiversProvider> {
    /// <summary>
    /// Both events start with empty handlers, so they can be invoked without a null check.
    /// </summary>
    public static event Action<object> Start_Event = a => {};
    public static event Action<object> End_Event = a => {};

    private const float QUEST_GIVER_STARTS_TALKING_DELAY = -0.5f;
	private const float GIRL_TALKS_START_DIALOG_DELAY = 1f;
    private const float GIRL_TALKS_START_DIALOG_SECONDS = 4f;
    private const float MUSHROOM_TALKS_START_DIALOG_SECONDS = 4f;

    public QuestGiver TargetQuestGiver { get; set; }

    public MariaQuestGiver GirlQuestGiver;

    /// <summary>
    /// Start_Event fires at once. After 1 second the girl shows, and 4 seconds later the mushroom
    /// dialog starts and End_Event fires. The mushroom dialog raises its own Start_Event and
    /// End_Event as well.
    /// </summary>
    public void LaunchStartDialog() {
        Start_Event(this);

        RunDeferred(GIRL_TALKS_START_DIALOG_DELAY, () => {
            GirlQuestgiverShow();
            DeferredRun.Run(GIRL_TALKS_START_DIALOG_SECONDS, () => {
                I.LaunchMushroomStartDialog();
                End_Event(this);
            });
        });
    }

    public void SetQuestgiversState() {
        GirlQuestGiver.Init(QuestState.New);

        List<AdventureSceneWorld> worlds = MapManager.I.WorldsInstances;
        // Fullness is checked in order and stops at the first world that is not full, so later
        // entries stay false.
        bool[] worldsFullFillState = new bool[worlds.Count];
        for (int i = 0; i < worlds.Count; i++) {
            AdventureSceneWorld world = worlds[i];
            worldsFullFillState[i] = PlayerProfile.IsWorldFull(world.ShowedAsWorld);
            if (!worldsFullFillState[i]) {
                break;
            }
        }

        // Only the first world and worlds whose predecessor is full get their quest giver
        // activated and initialized. Example: with states full, full, not full, all three are
        // activated; the first two become Past and the third New or Usual.
        for (int i = 0; i < worlds.Count; i++) {
            AdventureSceneWorld world = worlds[i];
            bool isPrevWorldFull = i > 0 && worldsFullFillState[i - 1];

            if (i == 0 || isPrevWorldFull) {
                QuestGiver questGiver = world.WorldQuestGiver;
                questGiver.gameObject.SetActive(true);
                QuestState qs;
                if (worldsFullFillState[i]) {
                    qs = QuestState.Past;
                } else if (PlayerProfile.GetLevelState(AdventureSceneConfig.Instance.GetWorldByWorldIndex(world.ShowedAsWorld).FirstLevelIndex) == LevelState.Opened) {
                    qs = QuestState.New;
                } else {
                    qs = QuestState.Usual;
                }
                questGiver.Init(qs);
            }
        }
    }

    public void LaunchMushroomStartDialog() {
        // The mushroom is the quest giver of the world instance shown as world 0.
        QuestGiver mushroom = GetQuestGiver(0);
        TargetQuestGiver = null;

        LevelItem levelItemMoveTo = LevelItemsProvider.I.GetLevelItemGlobal(PlayerProfile.GetOpenedLevelNum());
        LevelItemsProvider.I.TargetLevelItem = levelItemMoveTo;
        // The camera heads for the opened level, and input stays disabled until backToMaria
        // re-enables it after 0.5 seconds.
        CameraMover.I.MoveToLevel(LevelItemsProvider.I.TargetLevelItem, CameraMover.I.CurrentMoveCallback, 0f);
        EventSystemController.SetInputEnabled(false);

        Action backToMaria = () => {
            mushroom.Init(QuestState.Usual);
            LevelItemsProvider.I.TargetLevelItem = levelItemMoveTo;
            EventSystemController.SetInputEnabled(true, 0.5f);
            TargetQuestGiver = null;
            LevelItemsProvider.I.TargetLevelItem = null;
            CameraMover.I.MoveToLevel(levelItemMoveTo, () => {
                levelItemMoveTo.EnableIdle();
                PlayerProfile.StartDialogShown();
            }, 0f);
            End_Event(this);
        };

        Action talksMushroom = () => {
            mushroom.Init(QuestState.New);
            // backToMaria is scheduled to run once this flag, set by the 4-second timer, becomes
            // true.
            var cameraCanBackToMaria = false;
            RunDeferred(MUSHROOM_TALKS_START_DIALOG_SECONDS, () => {
                cameraCanBackToMaria = true;
            });
            TargetQuestGiver = mushroom;
            // When the mushroom's movement finishes, a click on the target level item is
            // simulated.
            TargetQuestGiver.MoveYourBody(true, true, MUSHROOM_TALKS_START_DIALOG_SECONDS, () => {
                LevelItemsProvider.I.OnLevelItemClicked(levelItemMoveTo);
            });
            RunDeferred(() => cameraCanBackToMaria, backToMaria);
        };

        Start_Event(this);
        // The sequence begins by moving the camera to the mushroom, and talksMushroom runs as the
        // arrival callback.
        CameraMover.I.MoveToQuestGiver(mushroom, talksMushroom, true, 0.7f, QUEST_GIVER_STARTS_TALKING_DELAY);
        TargetQuestGiver = mushroom;
        LevelItemsProvider.I.TargetLevelItem = null;
    }

    /// <summary>
    /// world is matched against each instance's ShowedAsWorld value.
    /// </summary>
    public void QuestgiverShowOff(int world, System.Action onFinish) {
        QuestGiver questGiverInTargetWorld = GetQuestGiver(world);

        if (questGiverInTargetWorld == null) {
            Debug.LogError("Questgiver at " + world + " is null");
            return;
        }

        // The camera's x is remembered so the camera can return there at the end.
        var startPos = CameraMover.Instance.Camera.transform.position.x;
        EventSystemController.SetInputEnabled(false);

        Action backedToStartPosition = () => {
            EventSystemController.SetInputEnabled(true, 0.5f);
            if (onFinish != null) {
                onFinish();
            }
            TargetQuestGiver = null;
            End_Event.Invoke(this);
        };

        Action backToStartPosition = () => {
            questGiverInTargetWorld.Init(QuestState.Usual);
            TargetQuestGiver = null;
            CameraMover.I.MoveToPos(startPos, backedToStartPosition);
        };

        Action talksMaria = () => {
            
            TargetQuestGiver = questGiverInTargetWorld;
            TargetQuestGiver.MoveYourBody(true, true, 5f, null);
            // The return trip starts once the quest giver is no longer in process.
            RunDeferred(() => !questGiverInTargetWorld.IsInProcess, backToStartPosition);
        };

        Start_Event.Invoke(this);
        CameraMover.I.MoveToQuestGiver(questGiverInTargetWorld, talksMaria);
        TargetQuestGiver = questGiverInTargetWorld;
    }

    public QuestGiver GetQuestGiver(int world) {
        // Returns the quest giver of the first world instance whose ShowedAsWorld equals world.
        return MapManager.I.WorldsInstances.Find(w => w.ShowedAsWorld == world).WorldQuestGiver;
    }

    public void GirlQuestgiverShow() {
        GirlQuestGiver.MoveYourBody(false, false, GIRL_TALKS_START_DIALOG_SECONDS, null);
    }

}
