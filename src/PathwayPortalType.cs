/// <summary>
/// Role of a pathway portal end.
/// </summary>
public enum PathwayPortalType
{
    In,
    Out,
    Entrance,
    Exit,
    Target
}
