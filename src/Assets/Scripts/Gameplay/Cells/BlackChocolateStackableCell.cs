/*
 * Black chocolate layer: it lies only on the floor layer, is drawn as a black chocolate back,
 * reports CellType.BlackChocolate and writes "B". Its other rules come from
 * ChocolateStackableCell.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// Black chocolate, one layer on the bottom of the cell.
    /// </summary>
    public class BlackChocolateStackableCell : ChocolateStackableCell
    {
        /// <summary>
        /// One array shared by every instance, returned by CanSitOn as it is.
        /// </summary>
        private static readonly IEnumerable<Type> canSitOn = new[] { typeof(BottomStackableCell) };

        public override IEnumerable<Type> CanSitOn()
        {
            return canSitOn;
        }

        public override void Draw(Position position)
        {
            SingleScript<Board>.Instance.CellsDrawer.SetBackBlackChocolate(position);
        }

        public override CellType GetCellType()
        {
            return CellType.BlackChocolate;
        }

        public override string ToString()
        {
            return "B";
        }
    }
}
