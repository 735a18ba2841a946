/*
 * Four diagonals come first, then four straight directions, so Left is 4 here, not 0 as in
 * Direction.
 */
using Assets.Scripts.Gameplay;

public enum ExtendedDirection
{
    LeftUp,
    RightUp,
    LeftDown,
    RightDown,
    Left,
    Right,
    Up,
    Down
}
