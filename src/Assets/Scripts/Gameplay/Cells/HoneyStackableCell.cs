/*
 * Honey's layer rules: the factory adds one HoneyStackableCell per "H" with its level, so several
 * honey layers stack over the item. Each one draws by its level and blocks moves, matches and
 * goals while it stays.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// One level of honey over an item (levels 1 to 4 stack one on another, "H" to "HHHH"). Honey
    /// holds the item: it can't move or match until matches beside it or blasts have eaten every
    /// level.
    /// </summary>
    public class HoneyStackableCell : IStackableCell
    {
        /// <summary>
        /// Honey may lie on another honey layer, which is how "HH" to "HHHH" become a stack of
        /// separate layers.
        /// </summary>
        private static readonly IEnumerable<Type> canSitOn = new[] { typeof(ItemStackableCell), typeof(HoneyStackableCell) };

        private readonly int level;

        public HoneyStackableCell(int level)
        {
            this.level = level;
        }

        public IEnumerable<Type> CanSitOn()
        {
            return canSitOn;
        }

        public void Draw(Position position)
        {
            var drawer = SingleScript<Board>.Instance.CellsDrawer;
            // Any level above 3 draws with the fourth sprite, so "HHHHH" (levels 1 to 5) ends with
            // two level-4 looks.
            switch (level)
            {
                case 1: drawer.SetBackHoney1(position); break;
                case 2: drawer.SetBackHoney2(position); break;
                case 3: drawer.SetBackHoney3(position); break;
                default: drawer.SetBackHoney4(position); break;
            }
        }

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
            // A plain Match or SimpleMatch of the held item never reaches honey; only hits beside
            // it, bonus matches and blasts do.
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

        public CellType GetCellType()
        {
            return CellType.Honey;
        }

        public int GetPriorityInGroup()
        {
            // The level is the layer's priority, so "HHH" gives priorities 1, 2 and 3.
            return level;
        }

        public override string ToString()
        {
            return "H";
        }
    }
}
