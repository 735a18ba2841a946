/*
 * Picks the local, remote or merged value according to MergeType; BackendInteractor installs it on
 * SaveManager after login.
 */
using System;
using UnityEngine;

public class DataMerger
{
    DataMergeType mergeType;

    public DataMerger(DataMergeType mergeType, bool allowForceType = false)
    {
        MergeType = mergeType;
        this.allowForceType = allowForceType;
    }

    public bool allowForceType { get; private set; }

    public DataMergeType MergeType
    {
        get { return mergeType; }
        private set { mergeType = value; }
    }

    /// <summary>
    /// mergeFunc is called only for Merge; an unknown type logs an error and returns local.
    /// </summary>
    public T Merge<T>(T local, T remote, Func<T, T, T> mergeFunc)
    {
        switch (MergeType)
        {
            case DataMergeType.TakeLocal :
                return local;
            case DataMergeType.TakeRemote :
                return remote;
            case DataMergeType.Merge :
                return mergeFunc(local, remote);
            default:
                Debug.LogError("Unexpected merge type : " + MergeType);
                break;
        }

        return local;
    }

    /// <summary>
    /// Applies forcedType for this one call when allowForceType is set, then restores the default.
    /// If mergeFunc throws, the forced type stays set.
    /// </summary>
    public T TryMergeWithForcedType<T>(T local, T remote, Func<T, T, T> mergeFunc, DataMergeType forcedType)
    {
        DataMergeType defaultType = MergeType;
        if (allowForceType)
            MergeType = forcedType;

        T mergedResult = Merge(local, remote, mergeFunc);

        MergeType = defaultType;

        return mergedResult;
    }
}
