/*
 * Defines one-shot tutorials for the card collection mode. IsAvailable decides whether a tutorial
 * should show now, and as a side effect it records the tutorial as shown through SaveManager. Get
 * returns the action that opens the tutorial's window or quest giver for a world number. Several
 * tutorials also record themselves as shown when they return false, which retires them for good
 * once the player is past their point. CardCollectionsTutorialProvider queries them in a fixed
 * order and uses the first one that answers true.
 */
using System;

/// <summary>
/// IsAvailable is where the shown flag is saved, and Get records nothing, so callers check
/// IsAvailable before running Get's action.
/// </summary>
public abstract class CardCollectionTutorial
{
    public abstract Action<int> Get();
    public abstract bool IsAvailable();
}


public class ChestsCardCollectionTutorial : CardCollectionTutorial
{
    public override Action<int> Get()
    {
        return world =>
        {
            // The world argument is ignored. The collections window is queued with the Chests
            // tutorial type, and 0.1f is passed through unchanged.
            SSingleton<WindowController>.I.OpenWindowInSequence(PopupType.CollectionsWindow, PopupType.None, CardCollectionTutorialType.Chests, 0.1f);
        };
    }

    public override bool IsAvailable()
    {
        if (SaveManager.GetCardCollectionsWindowTutorialShown(CardCollectionTutorialType.Chests)) return false;

        var openedLevels = PlayerProfile.GetOpenedLevelNum(AdventureType.CardCollecting);
        // This shows only when the opened level count equals LEVEL_FOR_CHESTS_AVAILABLE (11).
        // Below that, nothing is saved and the check repeats later. Above it, the tutorial is
        // saved as shown and skipped, e.g. 12 opened levels retire it without ever showing it.
        bool first = openedLevels == CardCollectionsManager.LEVEL_FOR_CHESTS_AVAILABLE;
        if (!first)
        {
            if(openedLevels < CardCollectionsManager.LEVEL_FOR_CHESTS_AVAILABLE) return false;
            if(openedLevels > CardCollectionsManager.LEVEL_FOR_CHESTS_AVAILABLE)
            {
                SaveManager.SaveCardCollectionsTutorialShown(CardCollectionTutorialType.Chests);
                return false;
            }
        }

        // Only an exact match reaches here. The flag is saved before returning true, so the next
        // call returns false.
        SaveManager.SaveCardCollectionsTutorialShown(CardCollectionTutorialType.Chests);
        return true;
    }
}

public class GatherCardCollectionTutorial : CardCollectionTutorial
{
    CardCollectionTutorialType Type
    {
        get { return CardCollectionTutorialType.Gather; }
    }

    public override Action<int> Get()
    {
        return world =>
        {
            SSingleton<WindowController>.I.OpenWindowInSequence(PopupType.CollectionsWindow, PopupType.None, Type, 0.1f);
        };
    }

    public override bool IsAvailable()
    {
        if (SaveManager.GetCardCollectionsWindowTutorialShown(Type)) return false;

        // The flag is saved only when this returns true, so the tutorial stays pending until some
        // cached collection can be gathered.
        bool any = CardCollectionsManager.AnyCardCollectionCanBeGathered();
        if (any)
        {
            SaveManager.SaveCardCollectionsTutorialShown(Type);
        }
        return any;
    }
}


public class QuestGiversFriendsCardCollectionTutorial : CardCollectionTutorial
{
    CardCollectionTutorialType Type
    {
        get { return CardCollectionTutorialType.QuestGiversFriends; }
    }

    public override Action<int> Get()
    {
        return world =>
        {
            CollectionsWidget.Init(Type);
            SingleScript<SceneGuiAdv>.I.ShowTutorialBack("questgiver.all_levels_completed_for_three_stars_congratulation");
        };
    }

    public override bool IsAvailable()
    {
        if (SaveManager.GetCardCollectionsWindowTutorialShown(Type)) return false;

        int currentLevel = PlayerProfile.GetCurrentLevel();
        // If the current level is not in map scene 0, the tutorial is retired at once. Only while
        // the player is still in scene 0 does it wait for every world 0 level to reach three
        // stars.
        bool completed = SOSingleton<AdventureSceneConfig>.I.CurrentAdventure.GetMapSceneByLevel(currentLevel).SceneIndex == 0; //map scene 0 - firstWorld
        if (!completed)
        {
            SaveManager.SaveCardCollectionsTutorialShown(Type);
            return false;
        }
        completed = PlayerProfile.IsWorldLevelsCompletedToThreeStars(0, AdventureType.CardCollecting);
        if (completed)
        {
            SaveManager.SaveCardCollectionsTutorialShown(Type);
        }
        return completed;
    }
}



public class RestartLevelCardCollectionTutorial : CardCollectionTutorial
{
    CardCollectionTutorialType Type
    {
        get { return CardCollectionTutorialType.RestartLevel; }
    }

    public override Action<int> Get()
    {
        return world =>
        {
            // Unlike the other tutorials, this one passes the world argument on to the quest
            // giver.
            SingleScript<QuestGiversProvider>.I.QuestgiverShowOff(world, null, true, "questgiver.restart_level_for_additional_chests_tutorial", true);
        };
    }

    public override bool IsAvailable()
    {
        if (SaveManager.GetCardCollectionsWindowTutorialShown(Type)) return false;
        // This checks the level just before the opened one, e.g. 5 opened levels checks level 4.
        // Any star count other than 3 shows the tutorial once.
        int lastCompletedLevel = PlayerProfile.GetOpenedLevelNum() - 1;
        bool notCompletedToThreeStars = PlayerProfile.GetLevelStats(lastCompletedLevel).Stars != 3;
        if (notCompletedToThreeStars)
        {
            SaveManager.SaveCardCollectionsTutorialShown(Type);
        }
        return notCompletedToThreeStars;
    }
}


public class WindowCardCollectionTutorial : CardCollectionTutorial
{
    CardCollectionTutorialType Type
    {
        get { return CardCollectionTutorialType.Window; }
    }

    public override Action<int> Get()
    {
        return world =>
        {
            CollectionsWidget.Init(Type);
            SingleScript<SceneGuiAdv>.I.ShowTutorialBack("questgiver.collections_window_tutorial");
        };
    }

    public override bool IsAvailable()
    {
        // finished is read before anything is saved, so the first qualifying call returns true and
        // later calls return false.
        bool finished = SaveManager.GetCardCollectionsWindowTutorialShown(Type);
        var levelNum = PlayerProfile.GetOpenedLevelNum();
        bool isFirstLevel = levelNum <= 1;


        // With more than one opened level the flag is saved and false is returned, so a player
        // already past level 1 never sees this tutorial.
        if (!isFirstLevel)
        {
            if (!finished)
            {
                SaveManager.SaveCardCollectionsTutorialShown(Type);
            }
            return false;
        }

        if (!finished)
        {
            SaveManager.SaveCardCollectionsTutorialShown(Type);
        }

        return !finished;
    }
}
