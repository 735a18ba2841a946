/*
 * Finds the first 2x2 block of matching cells, with columns in the outer loop. The block's lowest
 * corner is limited to 7 so the block fits the 9x9 mask. It clears those four cells from the mask
 * and turns them into a destroy effect that places a Butterfly bonus where allowed.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay.MatchingEffect;

namespace Assets.Scripts.Gameplay.MatchingStrategy
{
    public class SquareMatchingStrategy : BaseMatchingStrategy
    {
        public override IList<Position> Find(bool[,] bitMask)
        {
            List<Position> matchPositions = new List<Position>();

            for (int x = 0; x < 8; x++)
            {
                for (int y = 0; y < 8; y++)
                {
                    if (bitMask[x, y] && bitMask[x + 1, y] && bitMask[x, y + 1] && bitMask[x + 1, y + 1])
                    {
                        matchPositions.Add(new Position(x, y));
                        matchPositions.Add(new Position(x + 1, y));
                        matchPositions.Add(new Position(x, y + 1));
                        matchPositions.Add(new Position(x + 1, y + 1));
                        return matchPositions;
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
                return CreateBonusIfPossible(positions, swappedItems, SpecialItemType.Butterfly, type);
            }
            return null;
        }
    }
}
