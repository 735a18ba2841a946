/*
 * Accepts a flash item swapped with a color bomb, checked in both cell orders, and reports the two
 * swapped positions as matched. Match then runs the total demolition effect used for two color
 * bombs or two flash items, passing the items in swap order.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class ColorBombWithUniversalBombMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
            SingleScript<BoardPhysicsEffects>.Instance.TotalDemolitionMatchingEffect(item1, item2);
        }

        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            if (cell1.CurrentItem.SpecialType == SpecialItemType.Flash && cell2.CurrentItem.SpecialType == SpecialItemType.ColorBomb || 
                cell1.CurrentItem.SpecialType == SpecialItemType.ColorBomb && cell2.CurrentItem.SpecialType == SpecialItemType.Flash)
            {
                matchedPositions = new List<Position> { cell1.Position, cell2.Position };
                return true;
            }

            matchedPositions = null;
            return false;
        }
    }
}
