using Assets.Scripts.Gameplay;
using UnityEngine;

/// <summary>
/// Makes a new item for an emptied top cell of a column. The item starts at the generator's start
/// position and falls into the generating cell; until it has arrived the generator waits.
/// </summary>
public class Generator : MonoBehaviour
{
    [HideInInspector]
    public Item currentItem;

    private Position startPositionForItems;

    public Position GeneratingPoint { get; private set; }

    public bool Enabled { get; set; }

    public void InitGenerator(Position generatingPoint, bool enabled, Position startPositionForItems)
    {
        GeneratingPoint = generatingPoint;
        Enabled = enabled;
        this.startPositionForItems = startPositionForItems ?? generatingPoint;
    }

    public void EnableGenerator()
    {
        Enabled = true;
    }

    public void DisableGenerator()
    {
        Enabled = false;
    }

    public Cell CurCell()
    {
        return SingleScript<Board>.I.GetCell(GeneratingPoint);
    }

    /// <summary>
    /// A plain generator never makes a special item by itself; the board may ask for one.
    /// </summary>
    protected virtual SpecialItemType GetSpecialItemType()
    {
        return SpecialItemType.None;
    }

    public GenerateItemInfo Generate(ItemType itemType, SpecialItemType? overrideSpecialItemType, object specialItemTypeParam)
    {
        return new GenerateItemInfo
        {
            ItemInfoState = new ItemInfoState
            {
                Col = GeneratingPoint.Col,
                Row = GeneratingPoint.Row,
                Type = itemType,
                SpecialType = overrideSpecialItemType ?? GetSpecialItemType(),
                SpecialItemTypeParam = specialItemTypeParam
            },
            StartPosition = startPositionForItems
        };
    }

    /// <summary>
    /// The generator is free again once its item is gone, has stopped, or is no longer the one
    /// coming into the generating cell.
    /// </summary>
    private void Update()
    {
        if (currentItem == null)
        {
            return;
        }
        var cell = CurCell();
        if (!currentItem.IsMoving || cell == null || cell.IncomingItem != currentItem)
        {
            currentItem = null;
        }
    }
}
