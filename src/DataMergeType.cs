/// <summary>
/// How local and remote data combine: take one side, merge, or MaxPriority.
/// </summary>
public enum DataMergeType
{
    TakeLocal,    
    TakeRemote,    
    Merge,
    MaxPriority
}
