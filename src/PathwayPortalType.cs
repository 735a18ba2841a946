/// <summary>
/// The two ends of a portal pair, written "PI" and "PO" in the pathway text: items go in at In and
/// come out at Out.
/// </summary>
public enum PathwayPortalType
{
    In,
    Out
}
