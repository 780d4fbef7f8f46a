/*
 * Adds LINQ-style extensions that treat a null source as an empty sequence.
 */
namespace Utility.Linq
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using NetExtensions;
    using static NetExtensions.Contracts;

    public static class Enumerable
    {
        /// <summary>
        /// System.Linq.Enumerable is spelled out because inside this class the bare name Enumerable
        /// means this class.
        /// </summary>
        [Obsolete("Move to NetExtensions.dll after merging to 3.60 version.")]
        public static IEnumerable<TSource> WhereIsNotNull<TSource>(this IEnumerable<TSource> source)
            where TSource : class
            => source?.Where(item => item != null) ?? System.Linq.Enumerable.Empty<TSource>();

        /// <summary>
        /// Each element acts as its own sort key, compared by comparer; a null source yields an
        /// empty ordered sequence, so callers can still chain ThenBy.
        /// </summary>
        [Obsolete("Move to NetExtensions.dll after merging to 3.60 version.")]
        public static IOrderedEnumerable<TSource> OrderBy<TSource>(this IEnumerable<TSource> source, IComparer<TSource> comparer)
            => source != null
                ? System.Linq.Enumerable.OrderBy(source, item => item, comparer)
                : System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Empty<TSource>(), v => v);
    }
}
