/*
 * IsEmpty treats a null sequence as empty and otherwise calls Any, which starts enumerating the
 * source.
 */
using System.Collections.Generic;
using System.Linq;

namespace Reactor.Common.Extensions
{
    public static class LinqExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            if (source == null)
                return true;
            return !source.Any();
        }
    }
}
