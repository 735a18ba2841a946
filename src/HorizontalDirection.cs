/// <summary>
/// Left, Right or None; None is last at 2, and Left is the default.
/// </summary>
public enum HorizontalDirection
{
    Left,
    Right,
    None
}
