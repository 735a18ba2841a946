/*
 * First ice layer: it lies only on the floor and blocks goals but not moves or matches. It is
 * affected by the three match kinds, bonus matches and Damage, and is removed after the item on it
 * explodes. It draws as an ice face and reports CellType.Ice.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// Ice under an item: it breaks when the item on it explodes, and hides goals until then.
    /// </summary>
    public class Ice1StackableCell : IStackableCell
    {
        private static readonly IEnumerable<Type> canSitOn = new Type[] { typeof(BottomStackableCell) };

        public IEnumerable<Type> CanSitOn()
        {
            return canSitOn;
        }

        public void Draw(Position position)
        {
            SingleScript<Board>.Instance.CellsDrawer.SetFaceIce1(position);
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
            // True, so the item's explosion clears this layer.
            return true;
        }

        public bool IsBlockingGoals()
        {
            return true;
        }

        public CellType GetCellType()
        {
            return CellType.Ice;
        }

        public int GetPriorityInGroup()
        {
            return 0;
        }

        public override string ToString()
        {
            // Writes "C", the same letter as the second ice layer; only GetCellType tells them
            // apart.
            return "C";
        }
    }
}
