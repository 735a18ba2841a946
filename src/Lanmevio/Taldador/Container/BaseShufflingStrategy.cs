using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Lanmevio.Taldador.Container
{
	using Position = Assets.Scripts.Gameplay.Position;

	abstract class BaseShufflingStrategy : IShufflingStrategy
	{
		/// <summary>
		/// Standart matches configurations.
		/// </summary>
		public static readonly List<Position[]> StandartMatchConfigurations;

		public abstract FigurePattern[] FiguresCanBePut();

		static BaseShufflingStrategy()
		{
			StandartMatchConfigurations = new List<Position[]> ();

			// Vertical three, horizontal three and a 2x2 square, as offsets from the first cell.
			StandartMatchConfigurations.Add (new Position[] {
				new Position(0, 0),
				new Position(0, 1),
				new Position(0, 2)
			});
			StandartMatchConfigurations.Add (new Position[] {
				new Position(0, 0),
				new Position(1, 0),
				new Position(2, 0)
			});
			StandartMatchConfigurations.Add (new Position[] {
				new Position(0, 0),
				new Position(1, 0),
				new Position(0, 1),
				new Position(1, 1)
			});
		}

		/// <summary>
		/// Defines list of arrays of positions, so neighbours concidence in this positions is forbidden. In Example, if we define this method to return positions,that describes a
		/// vertical three, shuffling algorythm will avoid situation when matchable destinct map generation leds to appearing of this patterns on map.
		/// </summary>
		/// <returns>The patterns.</returns>
		protected virtual List<Position[]> ForbiddenPatterns()
		{
			return StandartMatchConfigurations;
		}

		protected bool CheckForbiddenPatternsWithPoint(Position p, ShufflingTable table)
		{
			// The point's own cell is part of every pattern, so its colour is the one to compare.
			ItemType pCol = table.ColourAt (p);
			List<Position[]> patterns = ForbiddenPatterns ();
			foreach (Position[] pattern in patterns) {

				// Each cell of the pattern is tried as the one at p, so every placement of the
				// pattern that covers p is checked.
				foreach (Position cent in pattern) {
					bool forbidden = true;
					foreach (Position mPos in pattern) {
						int col = p.Col + mPos.Col - cent.Col;
						int row = p.Row + mPos.Row - cent.Row;
						// A cell missing from the table breaks the match.
						if (!(table.Has (col, row) && table.ColourAt (col, row) == pCol)) {
							forbidden = false;
							break;
						}
					}
					if (forbidden) {
						// False means placing this colour at p would complete a forbidden pattern.
						return false;
					}
				}

			}
			return true;
		}

		public virtual bool CheckPoint(Position p, ShufflingTable table)
		{
			return CheckForbiddenPatternsWithPoint(p, table);
		}

		public virtual Stack<ItemType> BuildColourStack(Dictionary<ItemType, int> colourCounts, ItemType mainCol)
		{
			List<ItemType> cols = new List<ItemType>();
			foreach (ItemType col in colourCounts.Keys) {
				for (int k = 0; k < colourCounts[col]; k ++) {
					cols.Add(col);
				}
			}
			// Shuffled before stacking so colours are popped in random order; mainCol is not used
			// here.
			cols.Shuffle ();
			return new Stack<ItemType>(cols);
		}
	}
}
