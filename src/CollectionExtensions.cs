using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Helpers on arrays and lists.
/// </summary>
public static class CollectionExtensions
{
    /// <summary>
    /// A random element; default when there is none.
    /// </summary>
    public static T PeekRandom<T>(this IList<T> list) =>
        list == null || list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];

    public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection) => collection == null || !collection.Any();
}
