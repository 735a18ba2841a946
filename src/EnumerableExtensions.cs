using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Helpers over collections used across the game. Random picks use UnityEngine.Random, so they
/// follow the engine's seed.
/// </summary>
public static class EnumerableExtensions
{
    /// <summary>
    /// Calls action for each element, in order.
    /// </summary>
    public static void Do<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T element in source)
        {
            action(element);
        }
    }

    /// <summary>
    /// The same as Do: calls action for each element, in order.
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T element in source)
        {
            action(element);
        }
    }

    /// <summary>
    /// A random element, or the type's default (null for classes) when there is none.
    /// </summary>
    public static T RandomElement<T>(this IEnumerable<T> source)
    {
        List<T> list = source.ToList();
        if (list.Count == 0)
        {
            return default(T);
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates) and returns it.
    /// </summary>
    public static List<T> Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
        return list;
    }

    /// <summary>
    /// Inserts item at a random index, the end included.
    /// </summary>
    public static void AddToRandomIndex<T>(this List<T> list, T item)
    {
        list.Insert(UnityEngine.Random.Range(0, list.Count + 1), item);
    }

    /// <summary>
    /// Index of the first element that matches predicate, or -1.
    /// </summary>
    public static int IndexOf<T>(this IList<T> list, Func<T, bool> predicate)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (predicate(list[i]))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Stable sort where isBefore(a, b) tells whether a goes before b.
    /// </summary>
    public static IEnumerable<T> SortBy<T>(this IEnumerable<T> source, Func<T, T, bool> isBefore)
    {
        return source.OrderBy(a => a, Comparer<T>.Create((a, b) => isBefore(a, b) ? -1 : isBefore(b, a) ? 1 : 0));
    }

    /// <summary>
    /// The element with the smallest key; the first one on ties. These element-returning Min and
    /// Max are found before System.Linq's, which return the key.
    /// </summary>
    public static T Min<T>(this IEnumerable<T> source, Func<T, int> key)
    {
        return Best(source, (a, b) => key(a) < key(b));
    }

    public static T Max<T>(this IEnumerable<T> source, Func<T, int> key)
    {
        return Best(source, (a, b) => key(a) > key(b));
    }

    public static T Min<T>(this IEnumerable<T> source, Func<T, float> key)
    {
        return Best(source, (a, b) => key(a) < key(b));
    }

    public static T Max<T>(this IEnumerable<T> source, Func<T, float> key)
    {
        return Best(source, (a, b) => key(a) > key(b));
    }

    public static bool IsEven(this int number)
    {
        return Calc.IsEven(number);
    }

    /// <summary>
    /// The first element that no later one beats; throws on an empty sequence, as LINQ does.
    /// </summary>
    private static T Best<T>(IEnumerable<T> source, Func<T, T, bool> beats)
    {
        using (IEnumerator<T> e = source.GetEnumerator())
        {
            if (!e.MoveNext())
            {
                throw new InvalidOperationException("Sequence contains no elements");
            }
            T best = e.Current;
            while (e.MoveNext())
            {
                if (beats(e.Current, best))
                {
                    best = e.Current;
                }
            }
            return best;
        }
    }
}
