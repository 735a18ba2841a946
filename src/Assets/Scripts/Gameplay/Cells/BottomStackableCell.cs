/*
 * Floor layer: its CanSitOn list is empty, and every blocking check and Affected returns false, so
 * play never changes it. Its empty ToString adds nothing to a cell's written form.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// The floor of every cell stack: it lies on nothing, blocks nothing, and drawing it clears the cell's layer sprites.
    /// </summary>
    public class BottomStackableCell : IStackableCell
    {
        /// <summary>
        /// An empty array rather than null, so callers can always enumerate the result.
        /// </summary>
        private static readonly IEnumerable<Type> canSitOn = new Type[] {  };

        public IEnumerable<Type> CanSitOn()
        {
            return canSitOn;
        }

        public void Draw(Position position)
        {
            SingleScript<Board>.Instance.CellsDrawer.DrawBottom(position);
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
            return false;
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
            // None, because the floor is not a layer kind of its own.
            return CellType.None;
        }

        public int GetPriorityInGroup()
        {
            return 0;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
