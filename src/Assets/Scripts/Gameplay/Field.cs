/*
 * Maps a fixed 9-by-9 visible window onto a larger board whose cells come from the Board
 * singleton. SetOffset moves the window and rebuilds a cached list of the cells inside it, and
 * GetLocalCells fills that cache on first use. GetCell and the Position conversions translate
 * between window-local and board-global coordinates, where global equals local plus the offset on
 * each axis.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay.Cells;
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
    public class Field
    {
        public const int MAX_VISIBLE_ROWS_COUNT = 9;
        public const int MAX_VISIBLE_COLUMNS_COUNT = 9;

        public List<ItemType> PossibleItemTypes { get; private set; }

        private int rowsCount;
        private int columnsCount;

        private int offsetRows;
        private int offsetColumns;

        public int RowsCount
        {
            get { return rowsCount; }
        }

        public int ColumnsCount
        {
            get { return columnsCount; }
        }

        public int OffsetRows
        {
            get { return offsetRows; }
        }

        public void SetOffset(Position offset)
        {
            offsetRows = offset.Row;
            offsetColumns = offset.Col;

            RecalculateLocalCells();
        }

        /// <summary>
        /// Cells inside the window, rebuilt only by SetOffset or on the first read, so a position
        /// that had no cell when the list was built stays absent until the next SetOffset.
        /// </summary>
        private List<Cell> localCells;

        private void RecalculateLocalCells()
        {
            localCells = GetNewLocalCells().ToList();
        }

        public void Init(int columns, int rows, List<ItemType> possibleItemTypes)
        {
            this.columnsCount = columns;
            this.rowsCount = rows;

            offsetRows = 0;
            offsetColumns = 0;

            this.PossibleItemTypes = possibleItemTypes;
        }
        public bool IsInLocal(Position pos)
        {
            return IsInLocal(pos.Col, pos.Row);
        }
        /// <summary>
        /// Takes global coordinates; the window spans offset through offset + 8 on each axis, e.g.
        /// with column offset 2, columns 2 to 10 are inside.
        /// </summary>
        public bool IsInLocal(int col, int row)
        {
            return col < offsetColumns + MAX_VISIBLE_COLUMNS_COUNT && col >= offsetColumns &&
                   row < OffsetRows + MAX_VISIBLE_ROWS_COUNT && row >= OffsetRows;
        }

        /// <summary>
        /// Walks column by column, with rows inside each column, and skips positions where the
        /// board has no cell, so the result can hold fewer than 81 cells.
        /// </summary>
        private IEnumerable<Cell> GetNewLocalCells()
        {
            for (int col = offsetColumns; col < MAX_VISIBLE_COLUMNS_COUNT + offsetColumns; col++)
            {
                for (int row = OffsetRows; row < MAX_VISIBLE_ROWS_COUNT + OffsetRows; row++)
                {
                    Cell cell = SingleScript<Board>.Instance.GetCell(new Position(col, row));
                    if (cell == null) continue;
                    yield return cell;
                }
            }
        }

        public List<Cell> GetLocalCells()
        {
            if (localCells == null)
            {
                RecalculateLocalCells();
            }

            return localCells;
        }

        public IEnumerable<Cell> GetAllCells()
        {
            return SingleScript<Board>.Instance.GetCells();
        }

        /// <summary>
        /// Takes window-local coordinates: with offset (col 2, row 3), GetCell(1, 0) looks up
        /// global (3, 3). Bounds are checked against the whole board, not the window. A found cell
        /// is returned only when canBeEmpty is set or its item is ready for matching; otherwise the
        /// result is null.
        /// </summary>
        public Cell GetCell(int col, int row, bool canBeEmpty = false)
        {
            col = col + offsetColumns;
            row = row + OffsetRows;

            if (col >= ColumnsCount || row >= RowsCount || col < 0 || row < 0)
            {
                return null;
            }
            var pos = new Position(col, row);
            
            Cell cell = SingleScript<Board>.Instance.GetCell(pos);
            if (cell != null && (canBeEmpty || (cell.CurrentItem != null && cell.CurrentItem.IsReadyForMatching)))
            {
                return cell;
            }

            return null;
        }

        public Cell GetCell(Position pos)
        {
            return GetCell(pos.Col, pos.Row);
        }

        public Position PositionToGlobal(Position position)
        {
            return new Position(position.Col + offsetColumns, position.Row + OffsetRows);
        }

        public List<Position> PositionsToGlobal(IEnumerable<Position> positions)
        {
            return positions.Select(x => PositionToGlobal(x)).ToList();
        }

        public Position PositionToLocal(Position position)
        {
            return new Position(position.Col - offsetColumns, position.Row - OffsetRows);
        }

        public IEnumerable<Position> GetLocalCellsPositions()
        {
            return GetLocalCells().Select(x => x.Position);
        }

        /// <summary>
        /// Picks visible cells whose PrevHighPriorityCell lies outside the window, where neither
        /// cell blocks moves and the outside cell holds an item, and returns those outside cells.
        /// </summary>
        public Cell[] FindCellsNextToVisibleField()
        {
           return GetLocalCells().Where(
               cell => cell.PrevHighPriorityCell != null &&
                       !IsInLocal(cell.PrevHighPriorityCell.Position) &&
                       !cell.IsBlockingMoves &&
                       !cell.PrevHighPriorityCell.IsBlockingMoves && cell.PrevHighPriorityCell.CurrentItem != null).Select(x => x.PrevHighPriorityCell).ToArray();
        }
    }
}
