using System.Collections.Generic;

namespace DALSARIO.Utilities.Extension
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds every item, in order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            // Items are added one by one. If Add throws, the items added before it stay in the
            // collection.
            foreach (var item in items)
                collection.Add(item);
        }
    }
}
