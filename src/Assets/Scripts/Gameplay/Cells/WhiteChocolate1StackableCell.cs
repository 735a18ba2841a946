using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
	/// <summary>
	/// Кладется на BottomStackableCell.
	/// </summary>
	public class WhiteChocolate1StackableCell : ChocolateStackableCell
	{
		/// <summary>
		/// На что можно положить.
		/// </summary>
		private static readonly IEnumerable<Type> canSitOn = new[]
		                                                     {
			                                                     typeof(BottomStackableCell)
		                                                     };
	
		/// <summary>
		/// На кого можно положить.
		/// </summary>
		/// <returns>Массив типов.</returns>
		public override IEnumerable<Type> CanSitOn()
		{
			// White chocolate level 1 may only sit on the bottom layer.
			return canSitOn;
		}
	
		/// <summary>
		/// Отрисовка.
		/// </summary>
		/// <param name="position">Позиция.</param>
		public override void Draw(Position position)
		{
			// Drawing goes through the board singleton, so the board must already exist.
			SingleScript<Board>.Instance.CellsDrawer.SetBackWhiteChocolate1(position);
		}

        public override CellType GetCellType()
        {
            // Reports the same cell type as level 2; only the group priority tells the two apart.
            return CellType.WhiteChocolate;
        }
        public override int GetPriorityInGroup()
        {
            // Ranks below level 2, which returns 2 within the same group.
            return 1;
        }
    }
}
