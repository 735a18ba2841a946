using System;
using Assets.Scripts.Gameplay;

/// <summary>
/// Makes the command of a tool. Item takes an ItemType? (null: random colour, None: remove),
/// SpecialItem a SpecialItemType, CellType a CellType (None empties the stack), Direction a
/// Direction? and Generator a BaseGeneratorInfo. Goal, Rope, Generator and CameraCorner put the
/// mark on a cell without it and take it off a cell that has it, so a second pass undoes the first.
/// </summary>
public static class LDCommandsFactory
{
    public static LDCommand CreateCommand(LDCommandType commandType, object param)
    {
        switch (commandType)
        {
            case LDCommandType.EnableCell:
                return new LDCommand(commandType, cell => cell.IsEnabled = true);
            case LDCommandType.DisableCell:
                return new LDCommand(commandType, cell => cell.IsEnabled = false);
            case LDCommandType.Item:
                return new LDCommand(commandType, cell => cell.SetItemType((ItemType?) param));
            case LDCommandType.SpecialItem:
                return new LDCommand(commandType, cell => cell.SetItemSpecialType((SpecialItemType) param));
            case LDCommandType.CellType:
                return new LDCommand(commandType, cell => cell.AddCellType((CellType) param));
            case LDCommandType.Direction:
                return new LDCommand(commandType, cell => cell.PathwayDirection = (Direction?) param);
            case LDCommandType.Goal:
                return new LDCommand(commandType, cell => cell.IsGoal = !cell.IsGoal);
            case LDCommandType.Rope:
                return new LDCommand(commandType, cell => cell.HasRope = !cell.HasRope);
            case LDCommandType.Generator:
                return new LDCommand(commandType,
                    cell => cell.GeneratorInfo = cell.GeneratorInfo == null ? (BaseGeneratorInfo) param : null);
            case LDCommandType.CameraCorner:
                return new LDCommand(commandType, cell =>
                {
                    if (cell.CameraCornerNumber == null)
                    {
                        SingleScript<LDField>.I.AddCameraCorner(cell);
                    }
                    else
                    {
                        SingleScript<LDField>.I.RemoveCameraCorner(cell);
                    }
                });
        }

        throw new ArgumentOutOfRangeException("commandType", commandType, null);
    }
}
