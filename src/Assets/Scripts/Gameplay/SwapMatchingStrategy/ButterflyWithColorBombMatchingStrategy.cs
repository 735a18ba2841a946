/*
 * Recognises a butterfly swapped with a color bomb, in either cell order, and reports the two
 * swapped positions as matched. Other pairings return false with matchedPositions set to null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class ButterflyWithColorBombMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
            
        }

        /// <summary>
        /// Only SpecialType is read, so the items' colour types play no part in accepting the pair.
        /// </summary>
        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            if (cell1.CurrentItem.SpecialType == SpecialItemType.Butterfly && cell2.CurrentItem.SpecialType == SpecialItemType.ColorBomb ||
                cell2.CurrentItem.SpecialType == SpecialItemType.Butterfly && cell1.CurrentItem.SpecialType == SpecialItemType.ColorBomb)
            {
                matchedPositions = new List<Position> { cell1.Position, cell2.Position };
                return true;
            }

            matchedPositions = null;
            return false;
        }
    }
}
