/*
 * Owns the editor grid. It creates, destroys and looks up LDCell objects by Position, and forwards
 * their input events. It converts the grid to and from two texts, one for layers and items and one
 * for pathways. Every level load rebuilds the grid through CreateNew, so the level text must be
 * applied before the pathways text. It also keeps the ordered camera-corner list and the numbers
 * shown on those cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;
using UnityEngine;
using UnityEngine.UI;

public class LDField : SingleScript<LDField>
{
    [SerializeField] private LDCell cellPrefab;

    [SerializeField] private GridLayoutGroup layoutGroup;

    /// <summary>
    /// CreateNew clamps sizes into these bounds, so a request for 1 row yields 3 and one for 150
    /// columns yields 100.
    /// </summary>
    private const int MIN_ROWS_COUNT = 3;
    private const int MIN_COLUMNS_COUNT = 3;
    private const int MAX_ROWS_COUNT = 100;
    private const int MAX_COLUMNS_COUNT = 100;

    private const int START_ROWS_COUNT = 9;
    private const int START_COLUMNS_COUNT = 9;

    public const int MIN_TICKS_FOR_TIMER_BOMB = 1;
    public const int MAX_TICKS_FOR_TIMER_BOMB = 99;
    public const int DEFAULT_TICKS_FOR_TIMER_BOMB = 8;

    private int currentRowsCount;

    public int CurrentRowsCount
    {
        get { return currentRowsCount; }
        private set { currentRowsCount = value; }
    }

    private int currentColumnsCount;

    public int CurrentColumnsCount
    {
        get { return currentColumnsCount; }
        private set { currentColumnsCount = value; }
    }

    /// <summary>
    /// Re-raises each cell's CellWasInitiatedEvent, so listeners subscribe once to the field rather
    /// than to every cell.
    /// </summary>
    public event Action<LDCell> CellWasInitiatedEvent;
    public event Action FieldRecreatedEvent;

    /// <summary>
    /// Keyed by (col, row). A key maps to null briefly, between its registration and the creation
    /// of its cell.
    /// </summary>
    private Dictionary<Position, LDCell> cells = new Dictionary<Position, LDCell>();

    private void Start()
    {
        CreateNew(START_ROWS_COUNT, START_COLUMNS_COUNT);
    }

    /// <summary>
    /// Rebuilds the grid at the clamped size, row 0 first. FieldRecreatedEvent fires before the old
    /// cells are destroyed. With cellsEnabledByDefault false, cells keep the disabled state their
    /// Awake sets. Camera corners are dropped because their cells go away.
    /// </summary>
    public void CreateNew(int rowsCount = 3, int columnsCount = 3, bool cellsEnabledByDefault = true)
    {
        if (FieldRecreatedEvent != null)
        {
            FieldRecreatedEvent();
        }

        rowsCount = Mathf.Max(Mathf.Min(rowsCount, MAX_ROWS_COUNT), MIN_ROWS_COUNT);
        columnsCount = Mathf.Max(Mathf.Min(columnsCount, MAX_COLUMNS_COUNT), MIN_COLUMNS_COUNT);

        // Must run before the counts change, since ClearCells walks the old size. On the first
        // call both counts are 0, so it only empties the dictionary.
        ClearCells();
        cameraCorners.Clear();

        CurrentRowsCount = rowsCount;
        CurrentColumnsCount = columnsCount;

        layoutGroup.constraintCount = columnsCount;

        for (var row = 0; row < rowsCount; row++)
        {
            for (var col = 0; col < columnsCount; col++)
            {
                var currentPosition = new Position(col, row);
                // Registered first because CreateNewCell refuses positions that are not already
                // keys.
                cells.Add(currentPosition, null);

                var newLDCell = CreateNewCell(currentPosition);
                if (cellsEnabledByDefault)
                {
                    newLDCell.IsEnabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Unsubscribes before destroying, so the field keeps no handlers on removed cells.
    /// </summary>
    private void ClearCells()
    {
        for (var row = 0; row < CurrentRowsCount; row++)
        {
            for (var col = 0; col < CurrentColumnsCount; col++)
            {
                var currentPosition = new Position(col, row);

                var cell = cells[currentPosition];
                if (cell != null)
                {
                    cell.CellWasInitiatedEvent -= HandleCellWasInitiated;

                    Destroy(cell.gameObject);
                }
            }
        }

        cells.Clear();
    }

    /// <summary>
    /// Logs an error and returns null if the position is unregistered or already has a cell. Local
    /// scale is reset after SetParent, which keeps world scale by default.
    /// </summary>
    private LDCell CreateNewCell(Position cellPosition)
    {
        if (!cells.ContainsKey(cellPosition))
        {
            Debug.LogError("Cant create cell at " + cellPosition + "! This position is not inited");
            return null;
        }

        if (cells[cellPosition] != null)
        {
            Debug.LogError("Cant create cell at " + cellPosition + "! It is already exists");
            return null;
        }

        var newCellObject = Instantiate(cellPrefab.gameObject);

        var newLDCell = newCellObject.GetComponent<LDCell>();
        newLDCell.transform.SetParent(layoutGroup.transform);

        newLDCell.Position = cellPosition;
        newLDCell.transform.localScale = Vector3.one;
        newLDCell.CellWasInitiatedEvent += HandleCellWasInitiated;

        cells[cellPosition] = newLDCell;

        return newLDCell;
    }

    private void HandleCellWasInitiated(LDCell cell)
    {
        if (CellWasInitiatedEvent != null)
        {
            CellWasInitiatedEvent(cell);
        }
    }

    /// <summary>
    /// Uses the dictionary indexer, so a position outside the grid throws KeyNotFoundException.
    /// </summary>
    public LDCell GetCellByPosition(Position position)
    {
        return cells[position];
    }

    public Dictionary<Position, LDCell>.ValueCollection GetCells()
    {
        return cells.Values;
    }

    #region Descriptions

    public void GetPathwaysAndLevelDescriptions(out string pathwaysDescription, out string levelDescription)
    {
        levelDescription = GetLevelDescription();
        pathwaysDescription = GetPathwaysDescription();
    }

    /// <summary>
    /// Level first: SetLevelDescription calls CreateNew, which would erase pathways applied
    /// earlier, and it also decides which cells are enabled, which the pathway setters depend on.
    /// </summary>
    public void SetByPathwaysAndLevelDescriptions(string pathwaysDescription, string levelDescription)
    {
        SetLevelDescription(levelDescription);
        SetPathwaysDescription(pathwaysDescription);
    }

    #region Map

    /// <summary>
    /// Writes rows from the highest row down. Each cell is framed by "|" and holds its direction
    /// character followed by any generator code and any linked-portal code. A 2x2 grid pointing
    /// down everywhere gives "|V|V|", a newline, "|V|V|" and a final newline.
    /// </summary>
    private string GetPathwaysDescription()
    {
        var description = "|";
        for (var row = CurrentRowsCount - 1; row >= 0; row--)
        {
            for (var col = 0; col < currentColumnsCount; col++)
            {
                var cell = GetCellByPosition(new Position(col, row));

                description += GetDirectionDescription(cell.PathwayDirection);

                var generatorInfo = cell.GeneratorInfo;
                if (generatorInfo != null)
                {
                    description += GetGeneratorDescription(generatorInfo);
                }

                var pathwayPortal = cell.Portal;
                if (pathwayPortal != null && pathwayPortal.OtherPathwayPortal != null)
                {
                    description += GetPortalDescription(pathwayPortal);
                }

                description += "|";
            }

            description += Environment.NewLine +
                          (row != 0 ? "|" : string.Empty);
        }

        return description;
    }

    /// <summary>
    /// Null or an unlisted value gives no character, which marks a cell without a pathway.
    /// </summary>
    private string GetDirectionDescription(Direction? direction)
    {
        if (direction != null)
        {
            switch (direction.Value)
            {
                case Direction.Left:
                    return "<";
                case Direction.Right:
                    return ">";
                case Direction.Up:
                    return "^";
                case Direction.Down:
                    return "V";
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Starts with "*", plus "-" when disabled. Special generators add ":QG:" or ":RG:" (nothing
    /// for other special types), then the bonus chance, ":" and each special item's abbreviation.
    /// An enabled Random generator at 30 percent gives "*:RG:30:" followed by the abbreviations.
    /// </summary>
    private string GetGeneratorDescription(BaseGeneratorInfo generatorInfo)
    {
        var generatorDescription = "*";
        if (!generatorInfo.GeneratorEnabled)
        {
            generatorDescription += "-";
        }

        if (generatorInfo.GeneratorType.IsSpecial())
        {
            var generatorTypeDescription = string.Empty;
            switch (generatorInfo.GeneratorType)
            {
                case GeneratorType.Queue:
                {
                    generatorTypeDescription = ":QG:";

                    break;
                }
                case GeneratorType.Random:
                {
                    generatorTypeDescription = ":RG:";

                    break;
                }
            }

            var specialTypes = string.Empty;
            foreach (var specialItemType in generatorInfo.SpecialItemTypes)
            {
                specialTypes += specialItemType.GetGeneratorAbbreviation();
            }

            generatorDescription +=
                generatorTypeDescription +
                generatorInfo.GenerateBonusChancePercents + ":" +
                specialTypes;
        }

        return generatorDescription;
    }

    private string GetPortalDescription(PathwayPortal pathwayPortal)
    {
        return ":" + pathwayPortal.Type.ToShortString() + pathwayPortal.Number;
    }

    /// <summary>
    /// Parses with the current grid size. Cells with a pathway point get its direction, the
    /// generator at that position or null, and a portal or null; all other cells have these three
    /// cleared. Disabled cells drop non-null values through the LDCell setters.
    /// </summary>
    private void SetPathwaysDescription(string pathwaysDescription)
    {
        var pathwaysInfo = GameInfoStateParser.ParsePathways(pathwaysDescription, currentRowsCount,
            currentColumnsCount);

        // Indexes both ends of every portal pair; Dictionary.Add throws if two portals share a
        // position.
        var portalsDictionary = new Dictionary<Position, PathwayPortal>();
        for (var i = 0; i < pathwaysInfo.PathwayPortals.Count; i++)
        {
            var pathwayPortal = pathwaysInfo.PathwayPortals[i];

            portalsDictionary.Add(pathwayPortal.Position, pathwayPortal);
            portalsDictionary.Add(pathwayPortal.OtherPathwayPortal.Position, pathwayPortal.OtherPathwayPortal);
        }

        for (var row = 0; row < currentRowsCount; row++)
        {
            for (var col = 0; col < currentColumnsCount; col++)
            {
                var pathwayPoint = pathwaysInfo.PathwayPoints[col, row];
                var currentPosition = new Position(col, row);

                var cell = GetCellByPosition(currentPosition);

                if (pathwayPoint != null)
                {
                    cell.PathwayDirection = pathwayPoint.Direction;

                    cell.GeneratorInfo = pathwaysInfo.GeneratorInfos.FirstOrDefault(x =>
                        x.GeneratePosition.Equals(currentPosition));

                    if (portalsDictionary.ContainsKey(currentPosition))
                    {
                        cell.Portal = portalsDictionary[currentPosition];
                    }
                    else
                    {
                        cell.Portal = null;
                    }
                }
                else
                {
                    cell.PathwayDirection = null;
                    cell.GeneratorInfo = null;
                    cell.Portal = null;
                }
            }
        }
    }

    #endregion

    #region Level

    /// <summary>
    /// An optional first line lists corners as "col.row" in corner order, e.g. "0.0,4.2". The grid
    /// then follows the pathways text's row layout, with each slot holding LDCell.GetDescription(),
    /// so an empty slot marks a disabled cell.
    /// </summary>
    private string GetLevelDescription()
    {
        var description = string.Empty;

        if (cameraCorners.Count > 0)
        {
            description += string.Join(",", cameraCorners.Select(x => x.Col + "." + x.Row).ToArray()) +
                           Environment.NewLine;
        }

        description += "|";
        for (var row = CurrentRowsCount - 1; row >= 0; row--)
        {
            for (var col = 0; col < currentColumnsCount; col++)
            {
                var position = new Position(col, row);
                var cell = GetCellByPosition(position);

                description += cell.GetDescription() + "|";
            }

            description += Environment.NewLine +
                          (row != 0 ? "|" : string.Empty);
        }

        return description;
    }

    /// <summary>
    /// Rebuilds the grid with rows = MapHeight and columns = MapWidth, both clamped. Cells the
    /// level does not list are disabled; the rest are filled from their layer type and item info,
    /// which may be null.
    /// </summary>
    private void SetLevelDescription(string description)
    {
        var level = GameInfoStateParser.ParseLevel(description);

        CreateNew(level.MapHeight, level.MapWidth);

        for (var row = 0; row < currentRowsCount; row++)
        {
            for (var col = 0; col < currentColumnsCount; col++)
            {
                var position = new Position(col, row);
                var cell = GetCellByPosition(position);

                var cellInfoState = level.Cells.FirstOrDefault(x => x.Col == col && x.Row == row);

                if (cellInfoState == null)
                {
                    cell.IsEnabled = false;
                    continue;
                }

                var itemInfo = level.Map.FirstOrDefault(x => x.Col == col && x.Row == row);
                var actionableCell = ActionableCellFactory.CreateActionableCell(cellInfoState.Type);
                cell.SetByDescription(actionableCell, itemInfo);
            }
        }

        // CreateNew also resets this list. Re-adding in stored order numbers the corners 1..n
        // in that order.
        cameraCorners.Clear();
        foreach (var cameraPosition in level.CameraPositions)
        {
            AddCameraCorner(GetCellByPosition(cameraPosition));
        }
    }

    #region Camera corners

    private List<Position> cameraCorners = new List<Position>();

    /// <summary>
    /// Ignores a cell that is already numbered. The new number is the highest existing one plus
    /// one: with corners 1 and 2, the next is 3. With no corners, Max over the empty nullable
    /// sequence is null, null + 1 stays null, and ?? makes it 1. Appending the position keeps list
    /// order equal to numbering order.
    /// </summary>
    public void AddCameraCorner(LDCell cell)
    {
        if (cell.CameraCornerNumber != null)
        {
            return;
        }

        var cellCornerNumber =
            (from x in GetCells()
                select x.CameraCornerNumber
                into cellNumber
                where cellNumber.HasValue
                select cellNumber)
                .Max() + 1;

        cellCornerNumber = cellCornerNumber ?? 1;

        cell.CameraCornerNumber = cellCornerNumber;

        cameraCorners.Add(cell.Position);
    }

    /// <summary>
    /// Each later corner moves down by one so numbers stay contiguous: removing corner 2 of 1, 2, 3
    /// turns 3 into 2. This relies on cameraCorners being in numbering order.
    /// </summary>
    public void RemoveCameraCorner(LDCell cell)
    {
        if (cell.CameraCornerNumber == null)
        {
            return;
        }

        var cameraCornerIndex = cameraCorners.IndexOf(cell.Position);
        for (var index = cameraCornerIndex + 1; index < cameraCorners.Count; index++)
        {
            var laterCell = GetCellByPosition(cameraCorners[index]);
            var cameraCornerNumber = laterCell.CameraCornerNumber;
            if (cameraCornerNumber != null)
            {
                GetCellByPosition(cameraCorners[index]).CameraCornerNumber = cameraCornerNumber - 1;
            }
        }

        cameraCorners.RemoveAt(cameraCornerIndex);
        cell.CameraCornerNumber = null;
    }

    #endregion  

    #endregion  

    #endregion  
}
