/*
 * Ranks swaps of two special items by how strong their combination is. GetPriority only acts when
 * exactly two positions are matched. It looks up the special item type at each of them and finds
 * the unordered pair in a fixed table. Values run from 1 up to MaxPriority 8, and a pair missing
 * from the table logs an error and yields null.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;

public class BonusMatchSuggestionType : ISuggestionType
{
    #region Implementation of ISuggestionType

    /// <summary>
    /// Each key is a new array, so ordinary key lookup can never match; the table is scanned entry
    /// by entry instead. Each pair is listed once and matched in either order.
    /// </summary>
    private static readonly Dictionary<SpecialItemType[], int> BonusCombinationPriorities = new Dictionary<SpecialItemType[], int>
    {
        {new[] {SpecialItemType.Flash, SpecialItemType.Flash}, 8},
        {new[] {SpecialItemType.Flash, SpecialItemType.ColorBomb}, 8},
        {new[] {SpecialItemType.ColorBomb, SpecialItemType.ColorBomb}, 8},
        {new[] {SpecialItemType.Flash, SpecialItemType.Bottle}, 2},
        {new[] {SpecialItemType.Flash, SpecialItemType.None}, 2},
        {new[] {SpecialItemType.ColorBomb, SpecialItemType.Bottle}, 3},
        {new[] {SpecialItemType.ColorBomb, SpecialItemType.None}, 3},
        {new[] {SpecialItemType.ColorBomb, SpecialItemType.Bomb}, 7},
        {new[] {SpecialItemType.Flash, SpecialItemType.Bomb}, 6},
        {new[] {SpecialItemType.Bomb, SpecialItemType.Bomb}, 3},
        {new[] {SpecialItemType.ColorBomb, SpecialItemType.HorizontalLine}, 7},
        {new[] {SpecialItemType.ColorBomb, SpecialItemType.VerticalLine}, 7},
        {new[] {SpecialItemType.Flash, SpecialItemType.HorizontalLine}, 6},
        {new[] {SpecialItemType.Flash, SpecialItemType.VerticalLine}, 6},
        {new[] {SpecialItemType.Bomb, SpecialItemType.HorizontalLine}, 4},
        {new[] {SpecialItemType.Bomb, SpecialItemType.VerticalLine}, 4},
        {new[] {SpecialItemType.HorizontalLine, SpecialItemType.HorizontalLine}, 3},
        {new[] {SpecialItemType.HorizontalLine, SpecialItemType.VerticalLine}, 3},
        {new[] {SpecialItemType.VerticalLine, SpecialItemType.VerticalLine}, 3},
        {new[] {SpecialItemType.ColorBomb, SpecialItemType.Butterfly}, 6},
        {new[] {SpecialItemType.Flash, SpecialItemType.Butterfly}, 5},
        {new[] {SpecialItemType.Bomb, SpecialItemType.Butterfly}, 2},
        {new[] {SpecialItemType.HorizontalLine, SpecialItemType.Butterfly}, 2},
        {new[] {SpecialItemType.VerticalLine, SpecialItemType.Butterfly}, 2},
        {new[] {SpecialItemType.Butterfly, SpecialItemType.Butterfly}, 1},
    };

    public int? GetPriority(List<Position> movingPositions, List<Position> matchedPositions)
    {
        // Any other match size is not a two-item swap, so this type has no opinion on it.
        if (matchedPositions.Count != 2)
        {
            return null;
        }

        // Reads each type through the local position lookup, so the result depends on the board's
        // current layout.
        return GetPriorityOfBonusCombination(matchedPositions.Select(x => SingleScript<Board>.Instance.GetSpecialItemTypeByLocalPosition(x)));
    }

    public int MaxPriority
    {
        get
        {
            // Equal to the highest value in the table (Flash+Flash, Flash+ColorBomb,
            // ColorBomb+ColorBomb).
            return 8;
        }
    }
    
    #endregion

    private static int? GetPriorityOfBonusCombination(IEnumerable<SpecialItemType> combination)
    {
        // With exactly two elements, First and Last are the two swapped items. The Select is
        // enumerated twice, so it runs its board lookups twice.
        var first = combination.First();
        var second = combination.Last();
        // Tries both orders, so Bottle then Flash matches the {Flash, Bottle} entry and gives 2.
        var result = BonusCombinationPriorities.FirstOrDefault(x =>
        {
            var key = x.Key;
            if ((key[0] == first && key[1] == second) || (key[0] == second && key[1] == first))
                return true;
            return false;
        });

        // FirstOrDefault returns the default pair (null key, value 0) when nothing matches; for
        // example, None with None falls through here.
        if (result.Equals(default(KeyValuePair<SpecialItemType[], int>)))
        {
            Debug.LogError("Cant define priority for :" + first + " and " + second);
            return null;
        }

        return result.Value;
    }
}
