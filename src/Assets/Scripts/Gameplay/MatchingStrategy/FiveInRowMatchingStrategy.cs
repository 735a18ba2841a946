/*
 * Matches the first straight run of five same-type cells, rows before columns. It clears those
 * cells from the mask and turns them into a destroy effect that places a Flash bonus where
 * allowed.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay.MatchingEffect;

namespace Assets.Scripts.Gameplay.MatchingStrategy
{
    public class FiveInRowMatchingStrategy : BaseMatchingStrategy
    {
        public override IList<Position> Find(bool[,] bitMask)
        {
            return FindMatchN(bitMask, 5);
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
                return CreateBonusIfPossible(positions, swappedItems, SpecialItemType.Flash, type);
            }
            return null;
        }
    }
}
