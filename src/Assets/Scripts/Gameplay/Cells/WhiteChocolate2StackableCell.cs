using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
	/// <summary>
	/// Кладется на WhiteChocolate1StackableCell.
	/// </summary>
	public class WhiteChocolate2StackableCell : ChocolateStackableCell
	{
		/// <summary>
		/// На что можно положить.
		/// </summary>
		private static readonly IEnumerable<Type> canSitOn = new[]
		                                                     {
			                                                     typeof(WhiteChocolate1StackableCell)
		                                                     };
	
		/// <summary>
		/// На кого можно положить.
		/// </summary>
		/// <returns>Массив типов.</returns>
		public override IEnumerable<Type> CanSitOn()
		{
			// Level 2 may only sit on level 1, so a level 1 layer must lie beneath it.
			return canSitOn;
		}
	
		/// <summary>
		/// Отрисовка.
		/// </summary>
		/// <param name="position">Позиция.</param>
		public override void Draw(Position position)
		{
			// Drawing goes through the board singleton, so the board must already exist.
			SingleScript<Board>.Instance.CellsDrawer.SetBackWhiteChocolate2(position);
		}

        public override CellType GetCellType()
        {
            // Shares its cell type with level 1; the group priority of 2 places it above.
            return CellType.WhiteChocolate;
        }
        public override int GetPriorityInGroup()
        {
            // Ranks above level 1, which returns 1.
            return 2;
        }
    }
}
