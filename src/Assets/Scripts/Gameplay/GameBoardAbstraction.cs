/*
 * Wraps a Field and moves the camera along a level's list of camera positions, keeping the field's
 * window offset equal to the camera position. InitCameraPosition picks the start point and then
 * either advances along the list or shows the goal window; MoveCameraToNextPoint and
 * CheckBubblesInCamera move the camera as play goes on. Each camera change goes through
 * SetNewOffset, which updates the field offset, and SetCameraPosition also asks the Board to move
 * the view. Cell lookups and position conversions are passed on to the Field.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Gameplay
{
    public class GameBoardAbstraction
    {
        private const int GUARANTEED_LONG_LEVEL = 10;

        private readonly Field field;
        private List<Position> cameraPositions;
        private Position cameraPosition;

        /// <summary>
        /// True when a camera route exists, unless the board has more than 9 rows and the current
        /// level equals GUARANTEED_LONG_LEVEL; CheckBubblesInCamera uses it to choose between
        /// following bubbles and stepping along the route.
        /// </summary>
        private bool isComplicated;

        public GameBoardAbstraction(Field field, List<Position> cameraPositions)
        {
            this.field = field;
            this.cameraPositions = cameraPositions;

            // Matches no non-negative position, so the first real position set always counts as a
            // change.
            this.cameraPosition = new Position(-1, -1);

            if(cameraPositions == null || cameraPositions.Count == 0)
            {
                isComplicated = false;
            }
            else if (field.RowsCount <= 9)
            {
                isComplicated = true;
            }
            else if (PlayerProfile.CurrentLevel() == GUARANTEED_LONG_LEVEL)
            {
                isComplicated = false;
            }
            else
            {
                isComplicated = true;
            }
        }

        public void InitCameraPosition(out bool complexBoard)
        {
            bool it_is_andy_first_level = false;

            bool noGoal = Board.Instance.Goal is LiftBubblesGoal;
            Position pos = new Position(0, 0);

            // Without a route the camera starts at (0, 0), or at (0, RowsCount - 1) when the goal
            // is LiftBubblesGoal on a board taller than 9 rows; with a route it starts at the last
            // entry.
            if (cameraPositions == null || cameraPositions.Count == 0)
            {
                if (noGoal && field.RowsCount > 9)
                {
                    pos = new Position(0, field.RowsCount - 1);
                }

                complexBoard = false;
            }
            else
            {
                // pos is still (0, 0) here, so the flag is set exactly when the route has one
                // entry.
                if (cameraPositions.Count == 1 && pos.Equals(new Position(0, 0)))
                {
                    it_is_andy_first_level = true;
                }

                pos = cameraPositions.Last();
                complexBoard = true;
            }

            Board.Instance.SetCameraPosition(pos);

            // && binds before ||, so this advances for a route of two or more entries, or whenever
            // the goal is LiftBubblesGoal.
            if (complexBoard && !it_is_andy_first_level || noGoal)
            {
                MoveCameraToNextPoint();
                return;
            }

            Board.Instance.ShowGoalWindowAtStart();
        }

        public void SetCameraPosition(Position pos, bool checkBorders = false)
        {
            if (pos.Col < 0 || pos.Row < 0)
                return;
            bool isNew = SetNewOffset(pos, checkBorders);
            if (isNew)
            {
                Board.Instance.MoveCameraToPosition(cameraPosition);
            }
        }

        /// <summary>
        /// Returns false, leaving the field untouched, when the position equals the current one.
        /// With checkBorders the window is pulled back to fit: RowsCount 12 and Row 5 give 12 - 5 =
        /// 7 &lt; 9, so Row becomes 3; a board with fewer than 9 rows gets Row 0.
        /// </summary>
        private bool SetNewOffset(Position pos, bool checkBorders)
        {
            if (checkBorders)
            {
                if (field.RowsCount - pos.Row < Field.MAX_VISIBLE_ROWS_COUNT)
                {
                   pos.Row = field.RowsCount > Field.MAX_VISIBLE_ROWS_COUNT - 1 ? 
                       field.RowsCount - Field.MAX_VISIBLE_ROWS_COUNT : 0;
                }
                if (field.ColumnsCount - pos.Col < Field.MAX_VISIBLE_COLUMNS_COUNT)
                {
                    pos.Col = field.ColumnsCount > Field.MAX_VISIBLE_COLUMNS_COUNT - 1 ? 
                        field.ColumnsCount - Field.MAX_VISIBLE_COLUMNS_COUNT : 0;
                }
            }

            if (cameraPosition.Row == pos.Row && cameraPosition.Col == pos.Col)
            {
                return false;
            }

            cameraPosition = pos.Copy();

            field.SetOffset(cameraPosition);

            return true;
        }

        public void SetCameraLevelPresentation(bool checkBorders = false)
        {
            // Only the field offset jumps to the first route point; the Board is handed every
            // point except the last to animate through.
            SetNewOffset(cameraPositions[0], checkBorders);

            List<Position> movingPositions = new List<Position>(cameraPositions);
            movingPositions.Remove(movingPositions.Last());

            Board.Instance.MoveCameraThroughPositions(movingPositions);
        }

        public Cell GetCellNew(int col, int row, bool canBeEmpty = false)
        {
            return field.GetCell(col, row, canBeEmpty);
        }

        public Cell GetCellNew(Position position, bool canBeEmpty = false)
        {
            return GetCellNew(position.Col, position.Row, canBeEmpty);
        }

        public Position PositionToGlobal(Position position)
        {
            return field.PositionToGlobal(position);
        }

        public List<Position> PositionsToGlobal(IEnumerable<Position> positions)
        {
            return field.PositionsToGlobal(positions);
        }

        public Position PositionToLocal(Position position)
        {
            return field.PositionToLocal(position);
        }

        public List<Position> PositionsToLocal(IEnumerable<Position> positions)
        {
            List<Position> result = new List<Position>();

            foreach (Position pos in positions)
            {
                result.Add(PositionToLocal(pos));
            }

            return result;
        }

        /// <summary>
        /// Advances to the entry after the current camera position and does nothing at the final
        /// entry. If the current position is not on the route, a one-entry route jumps straight to
        /// it and a longer one replays the presentation.
        /// </summary>
        public void MoveCameraToNextPoint()
        {
            if (cameraPositions == null || cameraPositions.Count == 0)
            {
                SetCameraPosition(new Position(0, 0));
                return;
            }

            if (cameraPositions.Any(pos => pos.Equals(cameraPosition)))
            {
                int index = cameraPositions.IndexOf(cameraPositions.First(pos => pos.Equals(cameraPosition))) + 1;
                if (index < cameraPositions.Count)
                {
                    SetCameraPosition(cameraPositions[index]);
                }
            }
            else if (cameraPositions.Count == 1)
            {
                SetCameraPosition(cameraPositions[0]);
            }
            else
            {
                SetCameraLevelPresentation();
            }
        }

        /// <summary>
        /// Tall boards that are not complicated recompute the target from all live bubbles through
        /// the LiftBubblesGoal and clamp it to the board; complicated boards move on once no bubble
        /// remains in the window.
        /// </summary>
        public void CheckBubblesInCamera()
        {
            if (field.RowsCount > 9 && !this.isComplicated)
            {
                var bubblesPositions = GetGlobalBubblesPositions();

                LiftBubblesGoal goalLiftBubbles = Board.I.Goal as LiftBubblesGoal;
                goalLiftBubbles.UpdateCameraPosition(bubblesPositions.ToList(), cameraPositions);
                SetCameraPosition(goalLiftBubbles.CameraPosition, true);
            }
            else if (isComplicated)
            {
                if (GetLocalCells().All(cell => cell.CurrentItem == null 
                    || cell.CurrentItem.SpecialType != SpecialItemType.Bubble))
                {
                    MoveCameraToNextPoint();
                }
            }
        }

        public IEnumerable<Cell> GetLocalBubblesCells()
        {
            return GetBubblesCells(field.GetLocalCells());
        }

        public IEnumerable<Position> GetGlobalBubblesPositions()
        {
            return GetBubblesCells(field.GetAllCells()).Select(p => p.Position);
        }

        private IEnumerable<Cell> GetBubblesCells(IEnumerable<Cell> cells)
        {
            // Bubbles that are already being destroyed are left out.
            return cells.Where(p => p.CurrentItem != null &&
                              p.CurrentItem.SpecialType == SpecialItemType.Bubble && 
                              !p.CurrentItem.IsDestroying);
        }

        public IEnumerable<Cell> GetLocalCells()
        {
            return field.GetLocalCells();
        }

        /// <summary>
        /// Returned in window-local coordinates, unlike the global positions from
        /// GetGlobalBubblesPositions.
        /// </summary>
        public IEnumerable<Position> GetBottlePositions()
        {
            return
                PositionsToLocal(
                    field.GetLocalCells().Where(
                        p => p.CurrentItem != null && p.CurrentItem.SpecialType == SpecialItemType.Bottle)
                            .Select(p => p.Position)
                            .ToList());
        }

        public bool AnyLocalCellCanBeSpreaded()
        {
            // True if at least one visible cell lacks the Spreader cell type; false when the
            // window has no cells.
            return field.GetLocalCells().Any(x => !x.ContainsCellType(CellType.Spreader));
        }
    }
}
