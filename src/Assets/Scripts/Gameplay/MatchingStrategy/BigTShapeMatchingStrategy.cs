/*
 * Finds a T made of a straight run of five cells plus a two-cell stem from the run's middle cell.
 * It turns those seven cells into a destroy effect that places a ColorBomb bonus where allowed.
 * Rows are searched before columns, and the first shape found is returned.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay.MatchingEffect;

namespace Assets.Scripts.Gameplay.MatchingStrategy
{
    public class BigTShapeMatchingStrategy : BaseMatchingStrategy
    {
        public override IList<Position> Find(bool[,] bitMask)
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

                    // The run counted so far ends at x and covers at least x-4..x, so x-2 is its
                    // middle cell and x >= 4 keeps that index non-negative. A run longer than five
                    // is rechecked at each new x, using its last five cells.
                    if (galkaCount >= 5)
                    {
                        // The stem above the middle cell is tried before the stem below. Example:
                        // row 4 true at x = 0..4, with (2,3) and (2,2) true, gives at x = 4 the
                        // cells (0,4)..(4,4), then (2,3) and (2,2).
                        if (y - 2 >= 0 && bitMask[x - 2, y - 2] && bitMask[x - 2, y - 1])
                        {
                            matchPositions.Add(new Position(x - 4, y));
                            matchPositions.Add(new Position(x - 3, y));
                            matchPositions.Add(new Position(x - 2, y));
                            matchPositions.Add(new Position(x - 1, y));
                            matchPositions.Add(new Position(x, y));

                            matchPositions.Add(new Position(x - 2, y - 1));
                            matchPositions.Add(new Position(x - 2, y - 2));
                            return matchPositions;
                        }
                        if (y + 2 < 9 && bitMask[x - 2, y + 2] && bitMask[x - 2, y + 1])
                        {
                            matchPositions.Add(new Position(x - 4, y));
                            matchPositions.Add(new Position(x - 3, y));
                            matchPositions.Add(new Position(x - 2, y));
                            matchPositions.Add(new Position(x - 1, y));
                            matchPositions.Add(new Position(x, y));

                            matchPositions.Add(new Position(x - 2, y + 1));
                            matchPositions.Add(new Position(x - 2, y + 2));
                            return matchPositions;
                        }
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

                    // Same test on columns: the run ends at row y, its middle is row y-2, and the
                    // stem is two cells to the left of that middle (tried first) or to the right.
                    if (galkaCount >= 5)
                    {
                        if (x - 2 >= 0 && bitMask[x - 2, y - 2] && bitMask[x - 1, y - 2])
                        {
                            matchPositions.Add(new Position(x, y - 4));
                            matchPositions.Add(new Position(x, y - 3));
                            matchPositions.Add(new Position(x, y - 2));
                            matchPositions.Add(new Position(x, y - 1));
                            matchPositions.Add(new Position(x, y));

                            matchPositions.Add(new Position(x - 1, y - 2));
                            matchPositions.Add(new Position(x - 2, y - 2));
                            return matchPositions;
                        }
                        if (x + 2 < 9 && bitMask[x + 2, y - 2] && bitMask[x + 1, y - 2])
                        {
                            matchPositions.Add(new Position(x, y - 4));
                            matchPositions.Add(new Position(x, y - 3));
                            matchPositions.Add(new Position(x, y - 2));
                            matchPositions.Add(new Position(x, y - 1));
                            matchPositions.Add(new Position(x, y));

                            matchPositions.Add(new Position(x + 1, y - 2));
                            matchPositions.Add(new Position(x + 2, y - 2));
                            return matchPositions;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the found cells in the caller's mask, so a later search on the same mask cannot
        /// match them again, and then asks the base class for the ColorBomb bonus.
        /// </summary>
        public override IMatchingEffect GetEffect(bool[,] bitMask, ItemType type, IList<Position> swappedItems)
        {
            IList<Position> positions = Find(bitMask);
            if (positions != null)
            {
                foreach (Position pos in positions)
                {
                    bitMask[pos.Col, pos.Row] = false;
                }
                return CreateBonusIfPossible(positions, swappedItems, SpecialItemType.ColorBomb, type);
            }
            return null;
        }
    }
}
