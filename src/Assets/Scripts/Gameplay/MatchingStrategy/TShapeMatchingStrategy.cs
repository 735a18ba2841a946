/*
 * Finds a T made of a straight run of five cells plus one cell beside the run's middle cell. It
 * turns those six cells into a destroy effect that places a ColorBomb bonus where allowed. Rows
 * are searched before columns, and the first shape found is returned.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay.MatchingEffect;

namespace Assets.Scripts.Gameplay.MatchingStrategy
{
    public class TShapeMatchingStrategy : BaseMatchingStrategy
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

                    // The run ends at x and covers at least x-4..x, so x-2 is its middle cell and
                    // is never negative. A longer run is rechecked at each new x, using its last
                    // five cells. The cell at y-1 is tried before y+1. Example: row 0 true at x =
                    // 0..4 fails the y-1 bound, and with (2,1) true it gives (0,0)..(4,0) plus
                    // (2,1).
                    if (galkaCount >= 5)
                    {
                        if (y - 1 >= 0 && bitMask[x - 2, y - 1])
                        {
                            matchPositions.Add(new Position(x - 4, y));
                            matchPositions.Add(new Position(x - 3, y));
                            matchPositions.Add(new Position(x - 2, y));
                            matchPositions.Add(new Position(x - 1, y));
                            matchPositions.Add(new Position(x, y));

                            matchPositions.Add(new Position(x - 2, y - 1));
                            return matchPositions;
                        }
                        if (y + 1 < 9 && bitMask[x - 2, y + 1])
                        {
                            matchPositions.Add(new Position(x - 4, y));
                            matchPositions.Add(new Position(x - 3, y));
                            matchPositions.Add(new Position(x - 2, y));
                            matchPositions.Add(new Position(x - 1, y));
                            matchPositions.Add(new Position(x, y));

                            matchPositions.Add(new Position(x - 2, y + 1));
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

                    // Column version: the run ends at row y, its middle is row y-2, and the
                    // neighbour at x-1 is tried before the one at x+1.
                    if (galkaCount >= 5)
                    {
                        if (x - 1 >= 0 && bitMask[x - 1, y - 2])
                        {
                            matchPositions.Add(new Position(x, y - 4));
                            matchPositions.Add(new Position(x, y - 3));
                            matchPositions.Add(new Position(x, y - 2));
                            matchPositions.Add(new Position(x, y - 1));
                            matchPositions.Add(new Position(x, y));

                            matchPositions.Add(new Position(x - 1, y - 2));
                            return matchPositions;
                        }
                        if (x + 1 < 9 && bitMask[x + 1, y - 2])
                        {
                            matchPositions.Add(new Position(x, y - 4));
                            matchPositions.Add(new Position(x, y - 3));
                            matchPositions.Add(new Position(x, y - 2));
                            matchPositions.Add(new Position(x, y - 1));
                            matchPositions.Add(new Position(x, y));

                            matchPositions.Add(new Position(x + 1, y - 2));
                            return matchPositions;
                        }
                    }
                }
            }
            // Returns null when no run of five has a matching cell beside its middle.
            return null;
        }
        /// <summary>
        /// Clears the found cells in the caller's mask before building the effect, so they cannot
        /// be matched again from the same mask.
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
