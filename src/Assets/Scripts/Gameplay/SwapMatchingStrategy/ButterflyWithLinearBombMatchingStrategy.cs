/*
 * Handles a butterfly swapped with a horizontal or vertical line bomb, in either cell order.
 * ValidMatch accepts that pairing and reports both swapped positions. Match starts the butterfly
 * effect with both items.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class ButterflyWithLinearBombMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
            // item1 goes first whichever item is the butterfly, and the call is the same as the
            // one for a butterfly with a bomb.
            SingleScript<BoardPhysicsEffects>.I.Butterfly(item1, true, false, true, item2, null, true);
        }

        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            // Both line directions count, on either side of the swap.
            if (cell1.CurrentItem.SpecialType == SpecialItemType.Butterfly && (cell2.CurrentItem.SpecialType == SpecialItemType.HorizontalLine || cell2.CurrentItem.SpecialType == SpecialItemType.VerticalLine) ||
                cell2.CurrentItem.SpecialType == SpecialItemType.Butterfly && (cell1.CurrentItem.SpecialType == SpecialItemType.HorizontalLine || cell1.CurrentItem.SpecialType == SpecialItemType.VerticalLine))
            {
                matchedPositions = new List<Position> { cell1.Position, cell2.Position };
                return true;
            }

            matchedPositions = null;
            return false;
        }
    }
}
