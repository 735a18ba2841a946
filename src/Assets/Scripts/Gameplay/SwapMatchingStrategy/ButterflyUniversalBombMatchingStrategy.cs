/*
 * Recognises a butterfly swapped with a flash item, in either cell order, and reports the two
 * swapped positions as the matched set. Any other pairing sets matchedPositions to null and
 * returns false.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class ButterflyUniversalBombMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
        }

        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            if (cell1.CurrentItem.SpecialType == SpecialItemType.Butterfly && cell2.CurrentItem.SpecialType == SpecialItemType.Flash ||
                cell2.CurrentItem.SpecialType == SpecialItemType.Butterfly && cell1.CurrentItem.SpecialType == SpecialItemType.Flash)
            {
                matchedPositions = new List<Position> { cell1.Position, cell2.Position };
                return true;
            }

            matchedPositions = null;
            return false;
        }
    }
}
