/*
 * Second ice layer: it lies only on Ice1StackableCell, so a two-layer ice cell is floor, first
 * ice, then this. It has the same blocking, Affected and explosion rules as the first layer. It
 * draws its own face and reports CellType.Ice2.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// Second ice layer, lying on the first: the item's explosion breaks this one first.
    /// </summary>
    public class Ice2StackableCell : IStackableCell
    {
        private static readonly IEnumerable<Type> canSitOn = new Type[] { typeof(Ice1StackableCell) };

        public IEnumerable<Type> CanSitOn()
        {
            // Only the first ice layer is allowed underneath, so this layer can never be placed
            // directly on the floor.
            return canSitOn;
        }

        public void Draw(Position position)
        {
            SingleScript<Board>.Instance.CellsDrawer.SetFaceIce2(position);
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
            return true;
        }

        public bool IsBlockingGoals()
        {
            return true;
        }

        public CellType GetCellType()
        {
            return CellType.Ice2;
        }

        public int GetPriorityInGroup()
        {
            return 0;
        }

        public override string ToString()
        {
            return "C";
        }
    }
}
