/// <summary>
/// Which check of GameInfoStateValidator a level failed; None when it passed them all.
/// </summary>
public enum ValidationType
{
    None,
    MapSize,
    Cells,
    Items,
    Pathways,
    Options,
    Goal
}
