public static class CellTypeExtensions
{
    /// <summary>
    /// MatchThreeGame.IsAffectedCellMatchable as an extension of the cell type.
    /// </summary>
    public static bool IsAffectedCellMatchable(this CellType cellType)
    {
        return MatchThreeGame.IsAffectedCellMatchable(cellType);
    }
}
