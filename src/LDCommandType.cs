/// <summary>
/// Level designer tools; each runs on every cell it is applied to (see LDCommandsFactory for what
/// param each one takes).
/// </summary>
public enum LDCommandType
{
    EnableCell,
    DisableCell,
    Item,
    SpecialItem,
    CellType,
    Direction,
    Goal,
    Rope,
    Generator,
    CameraCorner
}
