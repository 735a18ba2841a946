/*
 * When both swapped cells hold flash items, ValidMatch reports their two positions as matched and
 * Match runs the total demolition effect on both items. Any other pairing returns false with a
 * null list.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class UniversalBombWithUniversalBombMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
            SingleScript<BoardPhysicsEffects>.Instance.TotalDemolitionMatchingEffect(item1, item2);
        }

        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            if (cell1.CurrentItem.SpecialType == SpecialItemType.Flash && cell2.CurrentItem.SpecialType == SpecialItemType.Flash)
            {
                matchedPositions = new List<Position> { cell1.Position, cell2.Position };
                return true;
            }

            matchedPositions = null;
            return false;
        }
    }
}
