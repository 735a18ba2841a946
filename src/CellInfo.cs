/// <summary>
/// One enabled board cell of a level: its place and its layer letters as the level text writes them
/// (for example "CI", "RR", "IX"), which ActionableCellFactory turns into a cell stack.
/// </summary>
public class CellInfo
{
    public int Col { get; set; }
    public int Row { get; set; }
    public string Type { get; set; }
}
