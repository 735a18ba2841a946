using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// The layer an item stands on. A hit of the item's own match or a blast reaches it; hits beside a match do not.
    /// </summary>
    public class ItemStackableCell : IStackableCell
    {
        private static readonly IEnumerable<Type> canSitOn = new Type[] { typeof(BottomStackableCell), typeof(Ice1StackableCell), typeof(Ice2StackableCell), typeof(SpreaderStackableCell) };

        public IEnumerable<Type> CanSitOn()
        {
            return canSitOn;
        }

        public void Draw(Position position)
        {
            // The item on this layer is its own object, drawn by the board; the layer has no look.
        }

        public bool IsBlockingMoves()
        {
            return false;
        }

        public bool IsBlockingMatch()
        {
            return false;
        }

        public bool Affected(ActivateCellType action)
        {
            return action == ActivateCellType.Match || action == ActivateCellType.SimpleMatch || action == ActivateCellType.InMatch || action == ActivateCellType.InBonusMatch || action == ActivateCellType.Damage;
        }

        public bool RemoveAfterItemExplosion()
        {
            return false;
        }

        public bool IsBlockingGoals()
        {
            return false;
        }

        public CellType GetCellType()
        {
            return CellType.Item;
        }

        public int GetPriorityInGroup()
        {
            return 0;
        }

        public override string ToString()
        {
            return "I";
        }
    }
}
