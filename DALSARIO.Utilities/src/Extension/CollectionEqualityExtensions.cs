using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Utilities.Extension
{
    /// <summary>
    /// Equality and hash helpers for classes that are compared by the items they hold.
    /// </summary>
    public static class CollectionEqualityExtensions
    {
        /// <summary>
        /// Whether both sequences hold the same items, each as often, in any order.
        /// </summary>
        public static bool AllItemSameWith<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            var rest = other.ToList();
            foreach (var item in source)
            {
                if (!rest.Remove(item))
                {
                    return false;
                }
            }

            return rest.Count == 0;
        }

        /// <summary>
        /// A hash of the items in their order: the same items in another order usually hash differently.
        /// </summary>
        public static int GetHashCodeOrderImportant<T>(this IEnumerable<T> source)
        {
            unchecked
            {
                var hash = 17;
                foreach (var item in source)
                {
                    hash = hash * 31 + EqualityComparer<T>.Default.GetHashCode(item);
                }

                return hash;
            }
        }

        /// <summary>
        /// A hash of the items in any order, matching AllItemSameWith: the same items in another
        /// order hash alike.
        /// </summary>
        public static int GetHashCodeOrderNotImportant<T>(this IEnumerable<T> source)
        {
            unchecked
            {
                var hash = 17;
                foreach (var item in source)
                {
                    hash += EqualityComparer<T>.Default.GetHashCode(item);
                }

                return hash;
            }
        }
    }
}
