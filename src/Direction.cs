/// <summary>
/// The four grid directions; Left is 0 and the default.
/// </summary>
public enum Direction
{
    Left,
    Right,
    Up,
    Down
}
