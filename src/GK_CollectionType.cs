/// <summary>
/// FRIENDS is 0 here, whereas GPCollectionType numbers GLOBAL as 0.
/// </summary>
public enum GK_CollectionType
{
    FRIENDS,
    GLOBAL
}
