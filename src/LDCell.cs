/*
 * Models one editable square of the level-editor grid and mirrors each change onto its LDUICell
 * view. Most properties push every new value straight to cellUI, and while the cell is disabled
 * their setters accept only clearing values. Disabling the cell clears its content. Layers live in
 * an ordered stack whose merge rules TryAdd enforces. An LDItem can stand on the cell only while
 * no blocking layer is present. GetDescription turns the cell into a short letter code, and
 * SetByDescription rebuilds it from parsed level data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;
using UnityEngine;
using UnityEngine.UI;

public class LDCell : MonoBehaviour
{
    private const Direction DEFAULT_DIRECTION = Direction.Down;

    /// <summary>
    /// Layers that exclude an item. CanHaveItem and TryAdd keep these layers and an item apart.
    /// GetDescription drops the "I" marker when one is present, and SetByDescription then places no
    /// item. Honey is not listed, so it does not block items here.
    /// </summary>
    private static readonly List<CellType> CellTypesCantBePlacedWithItem =
        new List<CellType>
        {
            CellType.BlackChocolate, CellType.WhiteChocolate, CellType.WhiteChocolate2,
            CellType.WhiteChocolate1, CellType.Rock, CellType.Rock1, CellType.Rock2, CellType.Rock3, CellType.Rock4
        };

    [SerializeField] private LDUICell cellUI;
    [SerializeField] private LDItem item;

    private Direction? pathwayDirection;

    /// <summary>
    /// Raised by CellClicked, and by CellUnderCursor while the left button is held. LDField
    /// subscribes to it when it creates the cell and forwards it.
    /// </summary>
    public event Action<LDCell> CellWasInitiatedEvent;

    public Direction? PathwayDirection
    {
        get { return pathwayDirection; }
        set
        {
            // Null means no pathway runs through the cell. A disabled cell accepts only null, so
            // clearing always works, but a direction can be attached only after the cell is
            // enabled.
            if (!isEnabled && value != null)
            {
                return;
            }

            pathwayDirection = value;
            cellUI.ApplyDirection(pathwayDirection);
        }
    }

    private bool isGoal;

    public bool IsGoal
    {
        get { return isGoal; }
        set
        {
            if (!isEnabled && value)
            {
                return;
            }

            isGoal = value;
            cellUI.SetGoal(isGoal);
        }
    }

    private bool hasRope;

    public bool HasRope
    {
        get { return hasRope; }
        set
        {
            if (!isEnabled && value)
            {
                return;
            }

            hasRope = value;
            cellUI.SetRope(hasRope);
        }
    }

    private bool isEnabled;

    public bool IsEnabled
    {
        get { return isEnabled; }
        set
        {
            // Disabling first clears rope, goal, generator, portal, item, layers and direction, so
            // a disabled cell carries no content. These clearing values pass every setter guard
            // even though isEnabled still holds its old value. Enabling clears nothing.
            if (!value)
            {
                HasRope = false;
                IsGoal = false;
                GeneratorInfo = null;
                Portal = null;

                SetItemType(ItemType.None);
                AddCellType(CellType.None);
                PathwayDirection = null;
            }

            isEnabled = value;
            cellUI.SetCellEnabled(isEnabled);
        }
    }

    /// <summary>
    /// Layer stack, bottom first. The last element is the top layer that TryAdd compares each new
    /// layer against.
    /// </summary>
    private List<CellType> cellTypes;

    private BaseGeneratorInfo generatorInfo;

    public BaseGeneratorInfo GeneratorInfo
    {
        get { return generatorInfo; }
        set
        {
            if (!isEnabled && value != null)
            {
                return;
            }

            generatorInfo = value;

            cellUI.VisualizeGenerator(generatorInfo);
        }
    }

    private Assets.Scripts.Gameplay.PathwayPortal portal;

    public Assets.Scripts.Gameplay.PathwayPortal Portal
    {
        get { return portal; }
        set
        {
            if (!isEnabled && value != null)
            {
                return;
            }

            portal = value;
            cellUI.VisualizePortal(portal);
        }
    }

    /// <summary>
    /// Unlike the other values, this has no enabled guard. LDField.AddCameraCorner and
    /// RemoveCameraCorner number corners from 1 upward and close gaps on removal.
    /// </summary>
    private int? cameraCornerNumber;

    public int? CameraCornerNumber
    {
        get { return cameraCornerNumber; }
        set
        {
            cameraCornerNumber = value;
            cellUI.SetCameraCorner(cameraCornerNumber);
        }
    }

    /// <summary>
    /// Grid coordinate assigned by LDField when it creates the cell; it is also the cell's key in
    /// the field's dictionary.
    /// </summary>
    public Assets.Scripts.Gameplay.Position Position { get; set; }

    private void Awake()
    {
        // Must exist before IsEnabled = false runs below, because disabling calls
        // AddCellType(None), which clears this list.
        cellTypes = new List<CellType>();

        IsEnabled = false;
        IsGoal = false;
        HasRope = false;
        CameraCornerNumber = null;
        GeneratorInfo = null;

        // Written to the field directly because the PathwayDirection setter rejects non-null
        // values on the now-disabled cell. The view is then updated by hand.
        pathwayDirection = DEFAULT_DIRECTION;
        cellUI.ApplyDirection(pathwayDirection);
    }

    /// <summary>
    /// Does nothing when there is no item and the cell cannot hold one, or when asked to clear an
    /// item that does not exist. An existing item can still be changed or cleared even on a cell
    /// that would refuse a new one.
    /// </summary>
    public void SetItemType(ItemType? itemType)
    {
        if (!item.Exists && !CanHaveItem())
        {
            return;
        }

        if (itemType == ItemType.None && !item.Exists)
        {
            return;
        }

        item.Type = itemType;
    }

    /// <summary>
    /// Applies the same two guards as SetItemType, then hands the special type and its optional
    /// param to the item.
    /// </summary>
    public void SetItemSpecialType(SpecialItemType specialItemType, object param = null)
    {
        if (!item.Exists && !CanHaveItem())
        {
            return;
        }

        if (specialItemType == SpecialItemType.None && !item.Exists)
        {
            return;
        }

        item.SetSpecialItemType(specialItemType, param);
    }

    public SpecialItemType GetItemSpecialType()
    {
        return item.SpecialItemType;
    }

    /// <summary>
    /// None is a reset rather than a layer: it empties the stack. Any other type goes through
    /// TryAdd, and the view is refreshed only if the stack changed.
    /// </summary>
    public void AddCellType(CellType cellType)
    {
        if (cellType == CellType.None)
        {
            cellTypes.Clear();
            cellUI.VisualizeCells(cellTypes);

            return;
        }

        if (TryAdd(cellType))
        {
            cellUI.VisualizeCells(cellTypes);
        }
    }

    /// <summary>
    /// Builds the level-file code: letters for each layer from bottom to top, "I" if an item may
    /// stand here, "X" for a cage, then ":" and the item's code. An enabled cell holding [Ice,
    /// Rock2] gives "CRR:", with no "I" because Rock2 blocks items. An enabled empty cell with an
    /// item gives "I:" plus item.GetDescription(). A disabled cell has no layers and gets no "I",
    /// so it yields an empty string.
    /// </summary>
    public string GetDescription()
    {
        var isItemPlaceable = true;
        var isCellWithCageExist = false;

        var description = string.Empty;
        foreach (var cellType in cellTypes)
        {
            // Stays false once any blocking layer is seen. The honey cases below also set it to
            // false.
            isItemPlaceable = isItemPlaceable && CellTypesCantBePlacedWithItem.All(x => x != cellType);

            // Types without a case here, such as plain Rock, Honey or WhiteChocolate, add no
            // letters.
            switch (cellType)
            {
                case CellType.Ice:
                {
                    description += "C";
                    break;
                }
                case CellType.Ice2:
                {
                    description += "CC";
                    break;
                }
                case CellType.Spreader:
                {
                    description += "S";
                    break;
                }
                case CellType.Rock1:
                {
                    description += "R";
                    break;
                }
                case CellType.Rock2:
                {
                    description += "RR";
                    break;
                }
                case CellType.Rock3:
                {
                    description += "RRR";
                    break;
                }
                case CellType.Rock4:
                {
                    description += "RRRR";
                    break;
                }
                case CellType.Honey1:
                {
                    isItemPlaceable = false;
                    description += "H";
                    break;
                }
                case CellType.Honey2:
                {
                    isItemPlaceable = false;
                    description += "HH";
                    break;
                }
                case CellType.Honey3:
                {
                    isItemPlaceable = false;
                    description += "HHH";
                    break;
                }
                case CellType.Honey4:
                {
                    isItemPlaceable = false;
                    description += "HHHH";
                    break;
                }
                case CellType.BlackChocolate:
                {
                    description += "B";
                    break;
                }
                case CellType.WhiteChocolate1:
                {
                    description += "W";
                    break;
                }
                case CellType.WhiteChocolate2:
                {
                    description += "WW";
                    break;
                }
                // A cage is kept as a flag and written as "X" after the item marker, not at its
                // place in the stack.
                case CellType.Cage:
                {
                    isCellWithCageExist = true;
                    break;
                }
            }
        }

        if (isItemPlaceable && IsEnabled)
        {
            description += "I";
        }

        if (isCellWithCageExist)
        {
            description += "X";
        }

        // The ":" separator is added only when some code was produced, so an empty description
        // stays empty. The item code follows it only if an item exists.
        if (!string.IsNullOrEmpty(description))
        {
            description += ":";
            if (item.Exists)
            {
                description += item.GetDescription();
            }
        }

        return description;
    }

    [UICallback]
    public void CellUnderCursor()
    {
        // Fires only while the left mouse button is down, so dragging across cells triggers each
        // one as if it were clicked.
        if (CellWasInitiatedEvent != null && Input.GetMouseButton(0))
        {
            CellWasInitiatedEvent(this);
        }
    }

    [UICallback]
    public void CellClicked()
    {
        if (CellWasInitiatedEvent != null)
        {
            CellWasInitiatedEvent(this);
        }
    }

    /// <summary>
    /// Rebuilds layers by mapping each parsed layer to a single-step type and letting TryAdd merge
    /// repeats. For example, two Rock entries in a row give Rock1, then Rock2 in the same slot.
    /// Layers go in before the item because TryAdd refuses blocking layers once an item exists.
    /// Existing layers are not cleared first.
    /// </summary>
    public void SetByDescription(IActionableCell cell, ItemInfoState itemInfo)
    {
        var isItemPlaceable = true;
        foreach (var stackableCell in cell.GetOrderedCells())
        {
            var cellType = stackableCell.GetCellType();

            // Tested on the parsed type before mapping, so plain Rock and WhiteChocolate also
            // block the item.
            isItemPlaceable = isItemPlaceable && CellTypesCantBePlacedWithItem.All(x => x != cellType);

            switch (cellType)
            {
                case CellType.Ice:
                case CellType.Ice2:
                {
                    AddCellType(CellType.Ice);

                    break;
                }
                case CellType.Rock:
                case CellType.Rock1:
                case CellType.Rock2:
                case CellType.Rock3:
                case CellType.Rock4:
                {
                    AddCellType(CellType.Rock1);

                    break;
                }
                case CellType.Honey:
                case CellType.Honey1:
                case CellType.Honey2:
                case CellType.Honey3:
                case CellType.Honey4:
                {
                    AddCellType(CellType.Honey1);

                    break;
                }
                case CellType.BlackChocolate:
                {
                    AddCellType(CellType.BlackChocolate);

                    break;
                }
                case CellType.WhiteChocolate:
                case CellType.WhiteChocolate1:
                case CellType.WhiteChocolate2:
                {
                    AddCellType(CellType.WhiteChocolate1);

                    break;
                }
                case CellType.Cage:
                {
                    AddCellType(CellType.Cage);

                    break;
                }
                case CellType.Spreader:
                {
                    AddCellType(CellType.Spreader);

                    break;
                }
            }
        }

        // No item is placed if a layer blocked it or the level has no item here. ItemType.None is
        // passed as null.
        if (isItemPlaceable && itemInfo != null)
        {
            SetItemType(itemInfo.Type == ItemType.None ? null : itemInfo.Type);
            SetItemSpecialType(itemInfo.SpecialType, itemInfo.SpecialItemTypeParam);
        }
    }

    private bool CanHaveItem()
    {
        return IsEnabled && !cellTypes.Any(x => CellTypesCantBePlacedWithItem.Contains(x));
    }

    /// <summary>
    /// Applies the stacking rules and reports whether cellTypes changed. Any type is accepted on an
    /// empty stack; after that only the top layer decides. Same-kind layers merge in place, with
    /// levels summed up to 4: Rock1 on Rock2 becomes Rock3, while Rock3 on Rock2 is refused. Rock
    /// opens a new layer above Ice, Ice2 or Spreader, Honey only above Spreader, and Cage above
    /// anything but a Cage. Every other pairing returns false.
    /// </summary>
    private bool TryAdd(CellType cellType)
    {
        if (!isEnabled)
        {
            return false;
        }


        // Checked before the empty-stack case, so with an item present even the first blocking
        // layer is refused.
        if (CellTypesCantBePlacedWithItem.Contains(cellType) && item.Exists)
        {
            return false;
        }

        if (cellTypes.Count == 0)
        {
            cellTypes.Add(cellType);
            return true;
        }

        var topCellType = cellTypes[cellTypes.Count - 1];
        switch (cellType)
        {
            // Ice on Ice becomes Ice2 in place. Ice on Ice2 or on any other layer is refused.
            case CellType.Ice:
            {
                if (topCellType == CellType.Ice)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Ice2;
                    return true;
                }

                break;
            }
            case CellType.Ice2:
            {
                if (topCellType == CellType.Ice)
                {
                    cellTypes[cellTypes.Count - 1] = cellType;
                    return true;
                }

                break;
            }
            case CellType.Rock1:
            {
                if (topCellType == CellType.Ice2 || topCellType == CellType.Ice || topCellType == CellType.Spreader)
                {
                    cellTypes.Add(cellType);
                    return true;
                }

                if (topCellType == CellType.Rock1)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Rock2;
                    return true;
                }

                if (topCellType == CellType.Rock2)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Rock3;
                    return true;
                }

                if (topCellType == CellType.Rock3)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Rock4;
                    return true;
                }

                break;
            }
            case CellType.Rock2:
            {
                if (topCellType == CellType.Ice2 || topCellType == CellType.Ice || topCellType == CellType.Spreader)
                {
                    cellTypes.Add(cellType);
                    return true;
                }

                if (topCellType == CellType.Rock1)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Rock3;
                    return true;
                }

                if (topCellType == CellType.Rock2)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Rock4;
                    return true;
                }

                break;
            }
            case CellType.Rock3:
            {
                if (topCellType == CellType.Ice2 || topCellType == CellType.Ice || topCellType == CellType.Spreader)
                {
                    cellTypes.Add(cellType);
                    return true;
                }

                if (topCellType == CellType.Rock1)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Rock4;
                    return true;
                }

                break;
            }
            case CellType.Rock4:
            {
                if (topCellType == CellType.Ice2 || topCellType == CellType.Ice || topCellType == CellType.Spreader)
                {
                    cellTypes.Add(cellType);
                    return true;
                }

                break;
            }
            // Honey merges like Rock but cannot sit on ice.
            case CellType.Honey1:
            {
                if (topCellType == CellType.Spreader)
                {
                    cellTypes.Add(cellType);
                    return true;
                }

                if (topCellType == CellType.Honey1)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Honey2;
                    return true;
                }

                if (topCellType == CellType.Honey2)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Honey3;
                    return true;
                }

                if (topCellType == CellType.Honey3)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Honey4;
                    return true;
                }

                break;
            }
            case CellType.Honey2:
            {
                if (topCellType == CellType.Spreader)
                {
                    cellTypes.Add(cellType);
                    return true;
                }

                if (topCellType == CellType.Honey1)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Honey3;
                    return true;
                }

                if (topCellType == CellType.Honey2)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Honey4;
                    return true;
                }

                break;
            }
            case CellType.Honey3:
            {
                if (topCellType == CellType.Spreader)
                {
                    cellTypes.Add(cellType);
                    return true;
                }

                if (topCellType == CellType.Honey1)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.Honey4;
                    return true;
                }

                break;
            }
            case CellType.Honey4:
            {
                if (topCellType == CellType.Spreader)
                {
                    cellTypes.Add(cellType);
                    return true;
                }

                break;
            }
            // White chocolate only merges from level one to two. BlackChocolate and
            // WhiteChocolate2 have no case, so they are accepted only on an empty stack.
            case CellType.WhiteChocolate1:
            {
                if (topCellType == CellType.WhiteChocolate1)
                {
                    cellTypes[cellTypes.Count - 1] = CellType.WhiteChocolate2;
                    return true;
                }

                break;
            }
            // Layers of any kind may lie under a cage, but two cages never stack directly.
            case CellType.Cage:
            {
                if (topCellType != CellType.Cage)
                {
                    cellTypes.Add(cellType);
                    return true;
                }

                break;
            }
        }

        return false;
    }
}
