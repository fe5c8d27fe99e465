// Stand-in for the KGFramework utility class: ToDynList.
using System.Collections.Generic;

public static class KGFUtility
{
    /// <summary>Copies a sequence into a new List.</summary>
    public static List<T> ToDynList<T>(this IEnumerable<T> source) { return new List<T>(source); }
}
