/*
 * Collects the board positions next to any matched position, with duplicates removed and the
 * matched positions themselves left out.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Gameplay
{
    public static class SurroundingItemsExtractor
    {
        public static IEnumerable<Position> SurroundingEffects(IEnumerable<Position> matchedItems)
        {
            return matchedItems.SelectMany(SingleScript<Board>.Instance.GetNeighbourPositions).Distinct().
                
                Where(p => !matchedItems.Contains(p));
            
        }
    }
}
