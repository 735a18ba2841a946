/// <summary>
/// Up and Down, or None; the vertical sibling of HorizontalDirection.
/// </summary>
public enum VerticalDirection
{
    Up,
    Down,
    None
}
