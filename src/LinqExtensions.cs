using System;
using System.Collections.Generic;

public static class LinqExtensions
{
    /// <summary>
    /// True if some element matches predicate; stops at the first one.
    /// </summary>
    public static bool Any<T>(IEnumerable<T> source, Func<T, bool> predicate)
    {
        foreach (T element in source)
        {
            if (predicate(element))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The elements in order, keeping only the first of those that share a key.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
    {
        HashSet<TKey> seenKeys = new HashSet<TKey>();
        foreach (TSource element in source)
        {
            if (seenKeys.Add(keySelector(element)))
            {
                yield return element;
            }
        }
    }
}
