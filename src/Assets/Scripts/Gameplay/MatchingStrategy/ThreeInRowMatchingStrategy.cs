/*
 * Matches the first straight run of three cells, rows before columns, and clears them from the
 * mask. It returns a plain destroy effect with no bonus and never goes through the base class's
 * bonus check.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay.MatchingEffect;

namespace Assets.Scripts.Gameplay.MatchingStrategy
{
    public class ThreeInRowMatchingStrategy : BaseMatchingStrategy
    {
        public override IList<Position> Find(bool[,] bitMask)
        {
            return FindMatchN(bitMask, 3);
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
                return new SimpleDestroyMatchingEffect(positions);
            }
            return null;
        }
    }
}
