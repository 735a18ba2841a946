/// <summary>
/// What a cell step led to: an item activated, nothing, or an explosion.
/// </summary>
public enum EvolveCellResult
{
    ActivateItem,
    None,
    CellExploded
}
