using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Gameplay.MatchingStrategy
{
    public abstract partial class BaseMatchingStrategy
    {
        /// <summary>
        /// Where a match's bonus appears: on the swapped item that is part of the match (swapped
        /// positions are board positions, matched ones local), else in the middle of the match.
        /// </summary>
        protected Position GetInitiationPosition(IList<Position> matchedItems, IList<Position> swappedItems)
        {
            var swapped = swappedItems == null ? new List<Position>() : Board.Instance.PositionsToLocal(swappedItems.ToList());
            return matchedItems.FirstOrDefault(swapped.Contains) ?? matchedItems[matchedItems.Count / 2];
        }
    }
}
