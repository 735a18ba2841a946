/*
 * Finds a 2x2 block of matching cells with one more matching cell touching one of its sides. It
 * clears those five cells from the mask and turns them into a destroy effect that places a
 * Butterfly bonus where allowed.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay.MatchingEffect;

namespace Assets.Scripts.Gameplay.MatchingStrategy
{
    public class PShapeMatchingStrategy : BaseMatchingStrategy
    {
        public override IList<Position> Find(bool[,] bitMask)
        {
            List<Position> matchPositions = new List<Position>();

            // (x, y) is the block corner with the lowest indexes; both loops stop at 7 so x+1 and
            // y+1 stay inside the 9x9 mask. Columns form the outer loop.
            for (int x = 0; x < 8; x++)
            {
                for (int y = 0; y < 8; y++)
                {
                    if (bitMask[x, y] && bitMask[x + 1, y] && bitMask[x, y + 1] && bitMask[x + 1, y + 1])
                    {
                        // A block with no extra neighbour is dropped and the scan goes on, so its
                        // four cells must not stay in the list.
                        matchPositions.Clear();
                        matchPositions.Add(new Position(x, y));
                        matchPositions.Add(new Position(x + 1, y));
                        matchPositions.Add(new Position(x, y + 1));
                        matchPositions.Add(new Position(x + 1, y + 1));

                        // Extra cells are tried in a fixed order. First beside row y, on the low
                        // then the high x side, then the same for row y+1. Then beyond column x,
                        // on the low then the high y side, then the same for column x+1. Example:
                        // block (3,3)..(4,4) with (2,3) true returns (3,3), (4,3), (3,4), (4,4),
                        // (2,3).
                        if (x - 1 >= 0 && bitMask[x - 1, y])
                        {
                            matchPositions.Add(new Position(x - 1, y));
                            return matchPositions;
                        }
                        if (x + 2 < 9 && bitMask[x + 2, y])
                        {
                            matchPositions.Add(new Position(x + 2, y));
                            return matchPositions; 
                        }
                        if (x - 1 >= 0 && bitMask[x - 1, y + 1])
                        {
                            matchPositions.Add(new Position(x - 1, y + 1));
                            return matchPositions;
                        }
                        if (x + 2 < 9 && bitMask[x + 2, y + 1])
                        {
                            matchPositions.Add(new Position(x + 2, y + 1));
                            return matchPositions; 
                        }
                        if (y - 1 >= 0 && bitMask[x, y - 1])
                        {
                            matchPositions.Add(new Position(x, y - 1));
                            return matchPositions;
                        }
                        if (y + 2 < 9 && bitMask[x, y + 2])
                        {
                            matchPositions.Add(new Position(x, y + 2));
                            return matchPositions; 
                        }
                        if (y - 1 >= 0 && bitMask[x + 1, y - 1])
                        {
                            matchPositions.Add(new Position(x + 1, y - 1));
                            return matchPositions;
                        }
                        if (y + 2 < 9 && bitMask[x + 1, y + 2])
                        {
                            matchPositions.Add(new Position(x + 1, y + 2));
                            return matchPositions; 
                        }
                    }
                }
            }
            // A 2x2 block with no extra cell anywhere yields null here, unlike
            // SquareMatchingStrategy.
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
                return CreateBonusIfPossible(positions, swappedItems, SpecialItemType.Butterfly, type);
            }
            return null;
        }
    }
}
