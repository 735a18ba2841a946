/// <summary>
/// The two ends of a portal pair, written "PI" and "PO" in the pathway text: items go in at In and
/// come out at Out. The pair's builder names them Entrance and Exit, the board's fall names the In
/// end Entry (PortalType), and the cell names the Out end Target: the same two values.
/// </summary>
public enum PathwayPortalType
{
    In,
    Out,
    Entrance = In,
    Entry = In,
    Exit = Out,
    Target = Out
}
