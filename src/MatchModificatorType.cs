/// <summary>
/// Kinds of IMatchModificator: what a match changes on the cells it passes.
/// </summary>
public enum MatchModificatorType
{
    Spreader
}
