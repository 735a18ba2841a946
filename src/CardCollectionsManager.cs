/*
 * Keeps the player's card collections in memory and persists them. The static constructor loads
 * the saved JSON once. A dictionary keyed by collection type points at the same CardCollection
 * objects that the CardCollections list holds. Each successful change is saved back as JSON
 * through SaveManager and, except in SetCardCollections, posted with RequestController; a
 * successful gather also raises CardCollectionGatheredEvent. World numbers and collection types
 * convert by a plain integer cast.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class CardCollectionsManager 
{
    /// <summary>
    /// This is the opened-level count at which chests unlock. ChestsCardCollectionTutorial shows
    /// only at exactly this value.
    /// </summary>
    public const int                        LEVEL_FOR_CHESTS_AVAILABLE = 11;
	public static event Action              CardCollectionGatheredEvent;

    /// <summary>
    /// Indexes localCardCollections.Collections by type. The two must stay in step, which is why
    /// new collections are added to both.
    /// </summary>
    private static Dictionary<CardCollectionType, CardCollection> cachedCardCollectionsByCardCollectionType = new Dictionary<CardCollectionType, CardCollection>();
    private static CardCollections localCardCollections;
    
    /// <summary>
    /// This runs on first use of the class, so any static member access loads and caches the saved
    /// collections.
    /// </summary>
    static CardCollectionsManager()
    {
        Debug.LogError("INITING CARD COLLECTIONS MANAGER IN NORMAL MODE. Stacktrace : " + Environment.StackTrace);
        string json = SaveManager.GetCollections();

        var collections = CardCollections.FromJson(json);

        CacheCardCollections(collections);
    }

    public static bool ChestsAvailable()
    {
        return PlayerProfile.GetOpenedLevelNum(AdventureType.CardCollecting) >= LEVEL_FOR_CHESTS_AVAILABLE;
    }

    public static bool CardCollectionCanBeGathered(CardCollectionType cardCollectionType)
    {
        var cardCollection = GetCardCollectionByCardCollectionType(cardCollectionType);
        return cardCollection != null && cardCollection.CanBeGathered();
    }

    public static bool AnyCardCollectionCanBeGathered()
    {
        return cachedCardCollectionsByCardCollectionType.Values.Any(collection => collection.CanBeGathered());
    }

    /// <summary>
    /// Each reward is added without saving, then the whole batch is saved and posted once instead
    /// of once per element.
    /// </summary>
    public static void Claim(CardCollectionRewards rewards)
    {
        foreach (var reward in rewards)
        {
            AddCardCollectionElement(reward.Element, reward.Type, false);
        }
        SaveCollections();
        RequestController.PostCollectionsInfo(localCardCollections);

    }

    /// <summary>
    /// A failed gather changes nothing persistent, so nothing is saved, posted or raised.
    /// </summary>
    public static void TryGatherCardCollection(CardCollection cardCollection)
    {
        if (cardCollection == null) return;

        var isGathered = cardCollection.TryGather();

        if (isGathered)
        {
            SaveCollections();
            RequestController.PostCollectionsInfo(localCardCollections);
            if (CardCollectionGatheredEvent != null)
            {
                CardCollectionGatheredEvent();
            }
        }
    }

    /// <summary>
    /// Returns false when the collection does not exist or the decrease fails, and saves and posts
    /// only on success.
    /// </summary>
    public static bool SpendCardCollectionElement(CardCollectionType cardCollectionType, int cardCollectionElementNumber)
    {
        var cardCollection = GetCardCollectionByCardCollectionType(cardCollectionType);
        if (cardCollection == null) return false;

        var success = cardCollection.DecreaseCardCollectionElementCount(cardCollectionElementNumber);
        if (success)
        {
            SaveCollections();
            RequestController.PostCollectionsInfo(localCardCollections);
        }

        return success;
    }
 
    public static int GetCardCollectionElementCount(CardCollectionType cardCollectionType, int cardCollectionElementNumber)
    {
        var cardCollection = GetCardCollectionByCardCollectionType(cardCollectionType);
        if (cardCollection == null) return 0; 
        return cardCollection.GetCardCollectionElementCountByNumber(cardCollectionElementNumber);
    }

    public static CardCollections GetCardCollections()
    {
        return localCardCollections;
    }

    /// <summary>
    /// Replaces the whole set and saves it locally without posting it through RequestController.
    /// </summary>
    public static void SetCardCollections(CardCollections cardCollections)
    {
        CacheCardCollections(cardCollections);
        SaveCollections();
    }

    public static CardCollection GetCardCollectionByWorldNumber(int worldNumber)
    {
        // An empty collection is created and registered if none exists, so callers get a
        // collection even for a world the player has not collected in yet.
        return GetCardCollectionByCardCollectionType(GetCardCollectionTypeForWorld(worldNumber), true);
    }

    public static CardCollectionType GetCardCollectionTypeForWorld(int worldNumber)
    {
        // For example, world 2 maps to (CardCollectionType)2, and
        // GetWorldNumberByCardCollectionType maps it back to 2.
        return (CardCollectionType)worldNumber;
    }

    public static int GetWorldNumberByCardCollectionType(CardCollectionType collectionType)
    {
        return (int) collectionType;
    }

    #region PRIVATE
    /// <summary>
    /// Returns null for an unknown type unless createIfNotExist is set.
    /// </summary>
    private static CardCollection GetCardCollectionByCardCollectionType(CardCollectionType cardCollectionType, bool createIfNotExist = false)
    {
        if (cachedCardCollectionsByCardCollectionType.ContainsKey(cardCollectionType))
        {
            return cachedCardCollectionsByCardCollectionType[cardCollectionType];
        }
        if (!createIfNotExist) return null;

        CardCollection newCardCollection = new CardCollection()
        {
            Type = cardCollectionType,
            Elements = new List<CardCollectionElement>(),
            GatheredTimes = 0
        };
        cachedCardCollectionsByCardCollectionType.Add(cardCollectionType, newCardCollection);
        // The new collection is added to the list as well, so it appears in the next saved JSON
        // and posted data.
        localCardCollections.Collections.Add(newCardCollection);
        return newCardCollection;
    }

    private static void AddCardCollectionElement(CardCollectionElement cardCollectionElement, CardCollectionType cardCollectionType, bool saveChanges = true)
    {
        var cardCollection = GetCardCollectionByCardCollectionType(cardCollectionType, true);
        cardCollection.AddCardCollectionElement(cardCollectionElement);
        if (saveChanges)
        {
            SaveCollections();
            RequestController.PostCollectionsInfo(localCardCollections);
        }
    }

    private static void SaveCollections()
    {
        SaveManager.SaveCollections(localCardCollections.ToJson());
    }

    /// <summary>
    /// ToDictionary throws if two stored collections share a type. With a null set or a null list,
    /// the cache stays empty.
    /// </summary>
    private static void CacheCardCollections(CardCollections cardCollections)
    {
        localCardCollections = cardCollections;
        cachedCardCollectionsByCardCollectionType.Clear();
        if (localCardCollections != null && localCardCollections.Collections != null)
        {
            cachedCardCollectionsByCardCollectionType = localCardCollections.Collections.ToDictionary(x => x.Type, x => x);
        }
    }
    #endregion  
}
