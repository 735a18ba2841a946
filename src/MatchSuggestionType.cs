/*
 * Scores an ordinary match by its size. Matches under three positions get null. When a target size
 * or range is set and the size falls inside it, the score is MaxPriority (Int32.MaxValue).
 * Otherwise the score is the matched count itself, so larger matches rank higher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

public class MatchSuggestionType : ISuggestionType
{
    private const int MIN_ITEMS_COUNT = 3; 
    private int targetItemsCountMin, targetItemsCountMax;
    private bool intervalDefined;

    /// <summary>
    /// With no interval the size test below is skipped, so every match of three or more scores its
    /// own size.
    /// </summary>
    public MatchSuggestionType()
    {
        intervalDefined = false;
    }

    public MatchSuggestionType(int targetItemsCount)
    {
        targetItemsCountMin = targetItemsCountMax = targetItemsCount;
        intervalDefined = true;
    }

    public MatchSuggestionType(int targetItemsCountMin, int targetItemsCountMax)
    {
        this.targetItemsCountMin = targetItemsCountMin;
        this.targetItemsCountMax = targetItemsCountMax;
        intervalDefined = true;
    }

    #region Implementation of ISuggestionType

    public int? GetPriority(List<Position> movingPositions, List<Position> matchedPositions)
    {
        if (matchedPositions.Count < MIN_ITEMS_COUNT)
            return null;
        
        // For example, with a range of 4 to 5, a four-item match returns Int32.MaxValue while a
        // three-item match returns 3.
        if (intervalDefined && matchedPositions.Count >= targetItemsCountMin && matchedPositions.Count <= targetItemsCountMax)
            return MaxPriority;

        return matchedPositions.Count;
    }

    public int MaxPriority
    {
        get
        {
            return Int32.MaxValue;
        }
    }

    #endregion
}
