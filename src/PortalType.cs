public enum PortalType
{
    Entry
}
