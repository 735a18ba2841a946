/*
 * Finds a horizontal and a vertical run of three cells that share one cell, an L, T or plus shape.
 * It clears those cells from the mask and turns them into a destroy effect that places a Bomb
 * bonus where allowed.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay.MatchingEffect;

namespace Assets.Scripts.Gameplay.MatchingStrategy
{
    public class SquareBombMatchingStrategy : BaseMatchingStrategy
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

                    // Cells x-2..x of row y are matched. For each of those columns, starting with
                    // i = 0 (column x), it tries the three vertical triples that include row y:
                    // those starting at row y, y-1 and y-2.
                    if (galkaCount >= 3)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                if (y - j >= 0 && y - j < 9 &&
                                    bitMask[x - i, y - j] &&
                                    y - j + 1 >= 0 && y - j + 1 < 9 &&
                                    bitMask[x - i, y - j + 1] &&
                                    y - j + 2 >= 0 && y - j + 2 < 9 &&
                                    bitMask[x - i, y - j + 2])
                                {
                                    matchPositions.Add(new Position(x - i, y - j));
                                    matchPositions.Add(new Position(x - i, y - j + 1));
                                    matchPositions.Add(new Position(x - i, y - j + 2));
                                    // The crossing cell (x-i, y) is in both triples, and the
                                    // Remove call below targets that duplicate. Example: row 3
                                    // true at x = 2..4 and column 3 true at rows 3..5 gives, at x
                                    // = 4 with i = 1 and j = 0, cells covering (2,3), (3,3),
                                    // (4,3), (3,4) and (3,5).
                                    matchPositions.Add(new Position(x - 2, y));
                                    matchPositions.Add(new Position(x - 1, y));
                                    matchPositions.Add(new Position(x, y));
                                    matchPositions.Remove(new Position(x - i, y));
                                    return matchPositions;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        public override IMatchingEffect GetEffect(bool[,] bitMask, ItemType type, IList<Position> swappedItems)
        {
            IList<Position> positions = Find(bitMask);
            if (positions != null)
            {
                foreach (Position pos in positions)
                {
                    bitMask[pos.Col, pos.Row] = false;
                }
                return CreateBonusIfPossible(positions, swappedItems, SpecialItemType.Bomb, type);
            }
            return null;
        }
    }
}
