/*
 * Decides whether a plain swap forms a match. ValidMatch swaps the two items on the board,
 * collects the matched group around each cell, keeps one group and swaps the cells back. cell2's
 * group wins if it is larger. If it is not larger, it still wins when it holds more special items
 * (Bottle excluded).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class SwapMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
        }

        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            // The swap must come first so the group extraction sees the items at their post-move
            // cells. The second SwapItems call below swaps the same two cells back.
            SingleScript<Board>.Instance.SwapItems(cell1, cell2);

            matchedPositions = GroupsExtractor.GetMatchedItemsNearPosition(cell1);

            List<Position> matchedPositionsByItem2 = GroupsExtractor.GetMatchedItemsNearPosition(cell2);

            // If cell1 has no group, cell2's result is used as is, even if it is null.
            if (matchedPositions == null)
            {
                matchedPositions = matchedPositionsByItem2;
            }
            else if (matchedPositionsByItem2 != null)
            {
                if (matchedPositionsByItem2.Count > matchedPositions.Count)
                {
                    matchedPositions = matchedPositionsByItem2;
                }
                else
                {
                    // Example: cell1's group has 4 positions with 0 specials and cell2's group has
                    // 3 positions with 1 special. 3 is not more than 4, so the specials are
                    // compared, and 0 < 1 selects cell2's group of 3.
                    int bonusesExplodedAtMatch = GetBonusesExplodedAtMatch(matchedPositions);
                    int bonusesExplodedAtMatch1 = GetBonusesExplodedAtMatch(matchedPositionsByItem2);

                    if (bonusesExplodedAtMatch < bonusesExplodedAtMatch1)
                    {
                        matchedPositions = matchedPositionsByItem2;
                    }
                }
            }

            SingleScript<Board>.Instance.SwapItems(cell1, cell2);

            // Returns false when neither cell produced a group or the kept group is empty.
            return matchedPositions != null && matchedPositions.Count > 0;
        }

        /// <summary>
        /// Runs while the items are still swapped. Each position is converted with
        /// PositionToGlobal, and the special type at that global position is counted unless it is
        /// None or Bottle.
        /// </summary>
        private int GetBonusesExplodedAtMatch(List<Position> matchPositions)
        {
            return matchPositions.Count(x =>
            {
                Position globalPosition = SingleScript<Board>.I.PositionToGlobal(x);
                SpecialItemType itemSpecialType = SingleScript<Board>.I.GetSpecialItemType(globalPosition);
                if (itemSpecialType != SpecialItemType.None && itemSpecialType != SpecialItemType.Bottle)
                {
                    return true;
                }

                return false;
            });
        }
    }
}
