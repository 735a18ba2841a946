/*
 * When both swapped cells hold line bombs, ValidMatch reports their positions as matched. Match
 * passes 2 and 0 to the board's bomb activation count and then runs the line-and-line effect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class LinearBombWithLinearBombMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
            SingleScript<Board>.Instance.AddBombsActivation(2, 0);
            SingleScript<BoardPhysicsEffects>.I.LineAndLine(item1, item2);
        }

        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            // cell1 must be a line bomb before cell2 is checked. A horizontal line paired with a
            // vertical one matches just as two lines in the same direction do.
            if (cell1.CurrentItem.SpecialType == SpecialItemType.VerticalLine || cell1.CurrentItem.SpecialType == SpecialItemType.HorizontalLine)
            {
                if (cell2.CurrentItem.SpecialType == SpecialItemType.VerticalLine || cell2.CurrentItem.SpecialType == SpecialItemType.HorizontalLine)
                {
                    matchedPositions = new List<Position> { cell1.Position, cell2.Position };
                    return true;
                }
            }

            matchedPositions = null;
            return false;
        }
    }
}
