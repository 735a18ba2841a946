/*
 * Shared base for the match strategies. Each subclass's Find scans a 9x9 boolean mask of same-type
 * cells for its own shape and returns the cells of the first hit, or null. Each GetEffect then
 * clears those cells from the mask and turns them into a SimpleDestroyMatchingEffect.
 * CreateBonusIfPossible decides whether that effect also places a special item, reading cells from
 * Board.Instance. FindMatchN is the straight-line search that the row strategies reuse.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay.MatchingEffect;

namespace Assets.Scripts.Gameplay.MatchingStrategy
{
    public abstract partial class BaseMatchingStrategy : IMatchingStrategy
    {
        public abstract IMatchingEffect GetEffect(bool[,] bitMask, ItemType type, IList<Position> swappedItems);

        public abstract IList<Position> Find(bool[,] bitMask);

        /// <summary>
        /// Returns null for a null match. A bonus is placed only when at least one matched cell,
        /// after conversion by PositionsToGlobal, passes PositionIsOkForPlaceBonus; otherwise the
        /// cells are only destroyed. The bonus gets the given special and item type and goes at the
        /// cell that GetInitiationPosition picks from the matched and swapped cells.
        /// </summary>
        protected IMatchingEffect CreateBonusIfPossible(IList<Position> matchedItems, IList<Position> swappedItems, SpecialItemType creatingBonusSpecialType, ItemType creatingBonusType)
        {
            if (matchedItems == null)
                return null;

            if (!BonusCanBeCreated(Board.Instance.PositionsToGlobal(matchedItems)))
                return new SimpleDestroyMatchingEffect(matchedItems);

            Position initPosition = GetInitiationPosition(matchedItems, swappedItems);
            var placeParams = new[] { new ItemInfoState() { Col = initPosition.Col, Row = initPosition.Row, SpecialType = creatingBonusSpecialType, Type = creatingBonusType} };

            return new SimpleDestroyMatchingEffect(matchedItems, placeParams);
        }

        private bool BonusCanBeCreated(IList<Position> matchedItems)
        {
            return matchedItems.Any(PositionIsOkForPlaceBonus);
        }

        /// <summary>
        /// A cell qualifies when it exists on the board, its current item is not one of the listed
        /// special types, and it does not block moves.
        /// </summary>
        private bool PositionIsOkForPlaceBonus(Position position)
        {
            if (position == null)
                return false;
            Cell cell = Board.Instance.GetCell(position);
            if (cell == null)
                return false;
            SpecialItemType bonusType = cell.CurrentItem.SpecialType;
            return cell != null &&
                   bonusType != SpecialItemType.Bottle && 
                   bonusType != SpecialItemType.Bomb && 
                   bonusType != SpecialItemType.Bubble && 
                   bonusType != SpecialItemType.Rubber && 
                   bonusType != SpecialItemType.Flash && 
                   bonusType != SpecialItemType.ColorBomb && 
                   !cell.IsBlockingMoves;
        }

        /// <summary>
        /// Scans every row by increasing x, then every column by increasing y, counting consecutive
        /// true cells. The first run to reach exactly n returns those n cells, last cell first, so
        /// rows always win over columns and a longer run yields only its first n cells. Example
        /// with n = 3 and row 0 true at x = 2..4: at x = 4 the count is 3 and the result is (4,0),
        /// (3,0), (2,0). Returns null when no run reaches n.
        /// </summary>
        protected IList<Position> FindMatchN(bool[,] bitMask, int n)
        {
            List<Position> matchPositions = new List<Position>();
            for (int y = 0; y < 9; y++)
            {
                int galkaCount = 0;
                for (int x = 0; x < 9; x++)
                {
                    if (bitMask[x, y])
                        galkaCount++;
                    else
                        galkaCount = 0;

                    if (galkaCount == n)
                    {
                        for (int i = 0; i < n; i++)
                        {
                            matchPositions.Add(new Position(x - i, y));
                        }
                        return matchPositions;
                    }
                }
            }
            for (int x = 0; x < 9; x++)
            {
                int galkaCount = 0;
                for (int y = 0; y < 9; y++)
                {
                    if (bitMask[x, y])
                        galkaCount++;
                    else
                        galkaCount = 0;

                    if (galkaCount == n)
                    {
                        for (int i = 0; i < n; i++)
                        {
                            matchPositions.Add(new Position(x, y - i));
                        }
                        return matchPositions;
                    }
                }
            }
            return null;
        }
    }
}
