/*
 * Stores a map from grid positions to a per-cell value of type T and builds new areas from it by
 * subtraction, union, overriding merge and value mapping. Those operations copy entries into a
 * fresh dictionary and return a new Area, while the Add overloads change this area in place. The
 * remaining methods read the key set for bounds and positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Gameplay
{
	public class Area<T>
	{
		private Dictionary<Position, T> cells = new Dictionary<Position, T> ();

		public Area ()
		{
		}

		public Area (Dictionary<Position, T> cells)
		{
			// The dictionary is kept by reference, not copied, so later Add calls on this area
			// also change the caller's dictionary.
			this.cells = cells;
		}

		public Area (List<Position> positions, T impactType)
		{
			positions.ForEach (e => Add (e, impactType));
		}

		public void Add (int col, int row, T impactType)
		{
			Add (new Position (col, row), impactType);
		}

		public void Add (Position position, T impactType)
		{
			// First value wins: adding a position that is already present is ignored, and the
			// earlier value is kept.
			if (cells.ContainsKey (position))
				return;
			cells.Add (position, impactType);
		}

		public IDictionary<Position, T> Cells
		{ 
			get { return cells; }
		}

		public void Add (IList<Position> row)
		{
			// Each position is added with default(T), and positions already present are skipped as
			// in the other overloads.
			row.ToList ().ForEach (e => Add (e, default(T)));
		}

		public Area<T> Substract (Area<T> bear)
		{
			var localCells = cells
				.Where (c => !bear.Contains (c.Key))
				.ToDictionary (p => p.Key, p => p.Value);

			return new Area<T> (localCells);
		}

		public Area<T> Contact (Area<T> bear)
		{
			var localCells = bear.Cells.ToDictionary (pair => pair.Key, pair => pair.Value);
			// This area's cells are added on top of a copy of bear, and unlike Merge, a position
			// present in both areas makes Dictionary.Add throw an ArgumentException.
			foreach (var cell in cells)
				localCells.Add (cell.Key, cell.Value);

			return new Area<T> (localCells);
		}

		bool Contains (Position key)
		{
			return cells.ContainsKey (key);
		}

		public Area<TT> Change<TT> (Func<T, TT> func)
		{
			var result = cells.Select (e => new KeyValuePair<Position, TT> (e.Key, func (e.Value)))
				.ToDictionary (p => p.Key, p => p.Value);
			return new Area<TT> (result);
		}

		public Area<T> Merge (Area<T> cur)
		{
			var localCells = Cells.ToDictionary (c => c.Key, c => c.Value);

			foreach (var pair in cur.Cells)
			{
				// Where both areas hold the same position, the value from cur replaces this area's
				// value.
				if (localCells.ContainsKey (pair.Key))
					localCells [pair.Key] = pair.Value;
				else
					localCells.Add (pair.Key, pair.Value);
			}

			return new Area<T> (localCells);
		}

		/// <summary>
		/// Gets the left bottom position in area
		/// </summary>
		public Position GetLeftBottomPosition ()
		{
			var minCol = Cells.Keys.Min (k => k.Col).Col;
			// Takes the smallest column first, then the smallest row within that column only: for
			// cells (2,5), (2,3) and (4,0) the result is (2,3).
			var minRow = Cells.Keys.Where (k => k.Col == minCol).Min (k => k.Row).Row;
			return new Position (minCol, minRow);
		}

		/// <summary>
		/// Gets all positions from area
		/// </summary>
		public List<Position> GetPositions ()
		{
			return Cells.Keys.ToList ();
		}

		/// <summary>
		/// Gets max horizontal cells in area
		/// </summary>
		public int GetMaxWidth ()
		{
			var minCol = Cells.Keys.Min (k => k.Col).Col;
			var maxCol = Cells.Keys.Max (k => k.Col).Col;
			// The span is inclusive and counts gaps: columns 2 through 5 give 5 - 2 + 1 = 4.
			return maxCol - minCol + 1;
		}

		/// <summary>
		/// Gets max vertical cells in area
		/// </summary>
		public int GetMaxHeight ()
		{
			var minRow = Cells.Keys.Min (k => k.Row).Row;
			var maxRow = Cells.Keys.Max (k => k.Row).Row;
			return maxRow - minRow + 1;
		}
	}

	public class Mold : Area<ActivateCellType>
	{
		public Mold ()
		{
			
		}
	}
}
