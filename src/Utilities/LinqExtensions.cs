using System;
using System.Collections.Generic;
using System.Linq;

namespace Aldevel.DynamicsPlugins.Utilities
{
    /// <summary>
    /// Defines extensions to the system linq class.
    /// </summary>
    public static class LinqExtensions
    {
        /// <summary>
        /// Determines whether the range of <paramref name="p_Source"/> items does not exist or none of the items of the sequence pass the test in the specified <paramref name="p_Predicate"/>.
        /// </summary>
        /// <typeparam name="TSource">The type of the source enumerable.</typeparam>
        /// <param name="p_Source">An enumerable to check for elements.</param>
        /// <param name="p_Predicate">A function to test each element for a condition.</param>
        /// <returns>true if no element of the sequence exists or none passes the test in the specified <paramref name="p_Predicate"/>; otherwise, false.</returns>
        public static bool None<TSource>(this IEnumerable<TSource> p_Source, Func<TSource, bool> p_Predicate)
        {
            // On an empty sequence Any returns false, so None returns true; a null source throws
            // from Any.
            return !p_Source.Any(p_Predicate);
        }
    }
}
