/// <summary>
/// Six popup positions: the bottom row is 0 to 2 and the top row 3 to 5.
/// </summary>
public enum GameCirclePopupLocation {
    BOTTOM_LEFT = 0,
    BOTTOM_CENTER = 1,
    BOTTOM_RIGHT = 2,
    TOP_LEFT = 3,
    TOP_CENTER = 4,
    TOP_RIGHT = 5
}
