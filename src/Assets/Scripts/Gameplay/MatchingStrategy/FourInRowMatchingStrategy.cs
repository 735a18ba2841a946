/*
 * Matches the first straight run of four cells and clears them from the mask. It then builds a
 * destroy effect with a line bonus whose direction depends on the run's orientation.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay.MatchingEffect;

namespace Assets.Scripts.Gameplay.MatchingStrategy
{
    public class FourInRowMatchingStrategy : BaseMatchingStrategy
    {
        public override IList<Position> Find(bool[,] bitMask)
        {
            return FindMatchN(bitMask, 4);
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
                // FindMatchN lists cells along the run, so two cells with the same column mean a
                // vertical run, which gets HorizontalLine; a horizontal run gets VerticalLine.
                Position firstPos = positions.First();
                Position secondPos = positions.Skip(1).First();
                var creatingBonusSpecialType = firstPos.Col == secondPos.Col
                    ? SpecialItemType.HorizontalLine
                    : SpecialItemType.VerticalLine;

                return CreateBonusIfPossible(positions, swappedItems, creatingBonusSpecialType, type);
            }
            return null;
        }
    }
}
