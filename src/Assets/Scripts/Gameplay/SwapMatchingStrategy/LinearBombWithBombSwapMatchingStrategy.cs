/*
 * Handles a horizontal or vertical line bomb swapped with a regular bomb, in either cell order.
 * ValidMatch reports both swapped positions. Match updates the board's bomb activation counts and
 * then starts the three-lines effect with both items.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class LinearBombWithBombSwapMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
            // Two bombs pass (0, 2) and two line bombs pass (2, 0), so this mixed pair passes one
            // to each argument.
            SingleScript<Board>.Instance.AddBombsActivation(1, 1);

            SingleScript<BoardPhysicsEffects>.I.ThreeLinesBomb(item1, item2);
        }

        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            if ((cell1.CurrentItem.SpecialType == SpecialItemType.VerticalLine || cell1.CurrentItem.SpecialType == SpecialItemType.HorizontalLine) && cell2.CurrentItem.SpecialType == SpecialItemType.Bomb ||
                (cell2.CurrentItem.SpecialType == SpecialItemType.VerticalLine || cell2.CurrentItem.SpecialType == SpecialItemType.HorizontalLine) && cell1.CurrentItem.SpecialType == SpecialItemType.Bomb)
            {
                matchedPositions = new List<Position> { cell1.Position, cell2.Position };
                return true;
            }

            matchedPositions = null;
            return false;
        }
    }
}
