/*
 * Cage layer that lies only on an item layer. It blocks moves and goals but not matches. It is
 * affected by the three match kinds, bonus matches and Damage, draws as a cage face and writes
 * "X".
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// A cage over an item: the item can't be moved but still matches, and its match breaks the cage instead of the item.
    /// </summary>
    public class CageStackableCell : IStackableCell
    {
        private static readonly IEnumerable<Type> canSitOn = new Type[] { typeof(ItemStackableCell) };

        public IEnumerable<Type> CanSitOn()
        {
            return canSitOn;
        }

        public void Draw(Position position)
        {
            SingleScript<Board>.Instance.CellsDrawer.SetFaceCage(position);
        }

        public bool IsBlockingMoves()
        {
            return true;
        }

        /// <summary>
        /// With matches unblocked, the caged item still joins matches while it cannot be moved.
        /// </summary>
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
            // Unlike ice, the cage is not removed when the item explodes.
            return false;
        }

        public bool IsBlockingGoals()
        {
            return true;
        }

        public CellType GetCellType()
        {
            return CellType.Cage;
        }

        public int GetPriorityInGroup()
        {
            return 0;
        }

        public override string ToString()
        {
            return "X";
        }
    }
}
