/*
 * Handles a swap of two bombs. ValidMatch accepts the pair only when both cells hold bombs and
 * reports both positions as matched. Match records the activation on the board, plays the combined
 * bomb effect and then activates the cell holding item1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class BombWithBombMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
            // Two bombs pass (0, 2) here, while two line bombs pass (2, 0) and a line bomb with a
            // bomb passes (1, 1).
            SingleScript<Board>.Instance.AddBombsActivation(0, 2);
            SingleScript<BoardPhysicsEffects>.I.BombAndBomb(item1, item2);

            ActivateCellByItem(item1);
        }

        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            if (cell1.CurrentItem.SpecialType == SpecialItemType.Bomb && cell2.CurrentItem.SpecialType == SpecialItemType.Bomb)
            {
                matchedPositions = new List<Position> { cell1.Position, cell2.Position };
                return true;
            }

            matchedPositions = null;
            return false;
        }

        private void ActivateCellByItem(Item item)
        {
            // A null cell is skipped, so no activation happens if item1 is no longer on the board.
            Cell cell = SingleScript<Board>.Instance.GetCellByItem(item);
            if (cell != null)
            {
                cell.ActivateCell(ActivateCellType.InMatch, SingleScript<Board>.Instance.Goal);
            }
        }
    }
}
