/// <summary>
/// Package type, RELIABLE 0 or UNRELIABLE 1.
/// </summary>
public enum GP_RTM_PackageType
{
    RELIABLE = 0,
    UNRELIABLE = 1
}
