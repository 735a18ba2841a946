using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// Base of the chocolate layers: chocolate fills a cell in place of an item, blocks moves and
    /// matches, stands in the way of the chocolate goal, and is eaten by matches beside it and by blasts.
    /// </summary>
    public abstract class ChocolateStackableCell : IStackableCell
    {
        public abstract IEnumerable<Type> CanSitOn();
        public abstract void Draw(Position position);
        public abstract CellType GetCellType();

        public bool IsBlockingMoves()
        {
            return true;
        }

        public bool IsBlockingMatch()
        {
            return true;
        }

        public bool Affected(ActivateCellType action)
        {
            return action == ActivateCellType.NearItem || action == ActivateCellType.NearMatch || action == ActivateCellType.InBonusMatch || action == ActivateCellType.Damage;
        }

        public bool RemoveAfterItemExplosion()
        {
            return false;
        }

        public bool IsBlockingGoals()
        {
            return true;
        }

        public virtual int GetPriorityInGroup()
        {
            return 0;
        }
    }
}
