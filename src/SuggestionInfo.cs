/*
 * Describes a suggested move. The constructor takes the two swap positions and the positions the
 * move would match, and decides which position the item moves from and to. AllPositions joins the
 * moving and matched positions without duplicates.
 */
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Gameplay;

public class SuggestionInfo
{
    public SuggestionInfo(List<Position> movingPositions, List<Position> matchPositions)
    {
        // With exactly two matched positions, the item whose non-None SpecialItemType has the
        // highest enum value moves. If neither item is special, index 0 moves.
        if (matchPositions.Count == 2)
        {
            int betterItemIndex = GetBetterItemIndex(movingPositions);
            MoveFromPosition = movingPositions[betterItemIndex];
            MoveToPosition = movingPositions[betterItemIndex == 0 ? 1 : 0];
        }
        else if (matchPositions.Contains(movingPositions[0]))
        {
            MoveFromPosition = movingPositions[1];
            MoveToPosition = movingPositions[0];
        }
        else
        {
            MoveFromPosition = movingPositions[0];
            MoveToPosition = movingPositions[1];
        }

        MatchedPositions = matchPositions;
        MovingPositions = new List<Position> { MoveFromPosition, MoveToPosition };
    }

    public List<Position> MatchedPositions { get; private set; }

    public IEnumerable<Position> AllPositions
    {
        get { return MovingPositions.Union(MatchedPositions); }
    }
    
    public List<Position> MovingPositions { get; private set; }
    public Position MoveFromPosition { get; private set; }
    public Position MoveToPosition { get; private set; }
    
    /// <summary>
    /// Example: types None and Bomb return index 1. With two equal special types the earlier index
    /// is kept, because the comparison is strict.
    /// </summary>
    private int GetBetterItemIndex(List<Position> items)
    {
        int currentSpecialType = -1;
        int result = 0;

        for (int i = 0; i < items.Count; i++)
        {
            SpecialItemType specialType = SingleScript<Board>.Instance.GetSpecialItemType(items[i]);

            if (specialType == SpecialItemType.None)
                continue;

            if ((int)specialType > currentSpecialType)
            {
                currentSpecialType = (int)specialType;
                result = i;
            }
        }

        return result;
    }
}
