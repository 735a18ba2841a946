/// <summary>
/// Screen shape. ScreenController gives Vertical, SquareVertical, SquareHorizontal or Horizontal
/// from the height/width ratio; Square is never given by it.
/// </summary>
public enum ScreenType
{
    Vertical,
    Horizontal,
    Square,
    SquareVertical,
    SquareHorizontal
}
