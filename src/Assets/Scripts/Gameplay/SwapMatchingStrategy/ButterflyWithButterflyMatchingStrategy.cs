/*
 * When both swapped cells hold butterflies, ValidMatch reports their two positions as matched and
 * Match triggers the triple-butterfly effect for the pair. Any other pairing returns false with a
 * null list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class ButterflyWithButterflyMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
            SingleScript<BoardPhysicsEffects>.I.TrippleButterfly(item1, item2);
        }

        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            if (cell1.CurrentItem.SpecialType == SpecialItemType.Butterfly && cell2.CurrentItem.SpecialType == SpecialItemType.Butterfly)
            {
                matchedPositions = new List<Position> { cell1.Position, cell2.Position };
                return true;
            }

            matchedPositions = null;
            return false;
        }
    }
}
