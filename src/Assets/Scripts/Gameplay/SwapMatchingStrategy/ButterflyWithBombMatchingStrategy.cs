/*
 * Handles a butterfly swapped with a bomb, in either cell order. ValidMatch accepts that pairing
 * and reports both swapped positions. Match hands item1 and item2 to the board's butterfly effect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class ButterflyWithBombMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
            // item1 is passed first whichever item is the butterfly, and the
            // butterfly-with-line-bomb strategy makes this same call with the same flags.
            SingleScript<BoardPhysicsEffects>.I.Butterfly(item1, true, false, true, item2, null, true);
        }

        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            if (cell1.CurrentItem.SpecialType == SpecialItemType.Butterfly && cell2.CurrentItem.SpecialType == SpecialItemType.Bomb ||
                cell2.CurrentItem.SpecialType == SpecialItemType.Butterfly && cell1.CurrentItem.SpecialType == SpecialItemType.Bomb)
            {
                matchedPositions = new List<Position> { cell1.Position, cell2.Position };
                return true;
            }

            matchedPositions = null;
            return false;
        }
    }
}
