/*
 * Picks the next card collection tutorial to show, only in card collecting mode and only while the
 * opened world is at most 1.
 */
using System.Linq;
using System.Collections.Generic;

public static class CardCollectionsTutorialProvider
{
    private const int MAX_WORLD_FOR_TUTORIAL = 1;

    static bool inited;
    static List<CardCollectionTutorial> tutorials;

    public static CardCollectionTutorial Provide()
    {
        if (PlayerProfile.CurrentAdventureType != AdventureType.CardCollecting) return null;
        if (PlayerProfile.GetOpenedWorldNum(AdventureType.CardCollecting) > MAX_WORLD_FOR_TUTORIAL) return null;
        if (!inited) Init();
        // Order matters. IsAvailable saves progress as a side effect, and tutorials after the
        // first one that returns true are not evaluated on this call.
        return tutorials.FirstOrDefault(x => x.IsAvailable());
    }

    private static void Init()
    {
        inited = true;
        tutorials = new List<CardCollectionTutorial>
        {
            new WindowCardCollectionTutorial(),
            new GatherCardCollectionTutorial(),
            new QuestGiversFriendsCardCollectionTutorial(),
            new RestartLevelCardCollectionTutorial(),
            new ChestsCardCollectionTutorial()
        };
    }
}
