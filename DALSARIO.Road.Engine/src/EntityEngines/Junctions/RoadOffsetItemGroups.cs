/*
 * Pairs inner and outer road offset items and holds an ordered sequence of such pairs as an
 * immutable singly linked chain. The chain ends in an empty sentinel Entry. The constructor builds
 * it by prepending in reverse, so First holds the first group, and every Entry enumerates itself
 * followed by all later entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Road.Data.Entities.RoadWidth;

namespace DALSARIO.Road.Engine.EntityEngines.Junctions
{
    public class RoadOffsetItemGroup
    {
        public RoadOffsetItem Inner { get; private set; }
        public RoadOffsetItem Outer { get; private set; }

        /// <summary>
        /// A single item serves as both inner and outer.
        /// </summary>
        public RoadOffsetItemGroup(RoadOffsetItem item):this(item, item)
        {
        }

        public RoadOffsetItemGroup(RoadOffsetItem inner, RoadOffsetItem outer)
        {
            Inner = inner;
            Outer = outer;
        }
    }

    public class RoadOffsetItemGroups
    {
        public Entry First { get; }

        public RoadOffsetItemGroups(IEnumerable<RoadOffsetItemGroup> groups)
        {
            First = new Entry();
            // Prepending reverses order, so the input is walked backwards. For example, A, B gives
            // B then empty, then A then B then empty.
            foreach (var group in groups.Reverse())
            {
                First = new Entry(group, First);
            }
        }

        public class Entry : IEnumerable<RoadOffsetItemGroup>
        {
            public bool IsEmpty { get; }
            public RoadOffsetItemGroup Current { get; }
            public Entry Next { get; }

            /// <summary>
            /// The sentinel leaves Current and Next null; IsEmpty is what marks it.
            /// </summary>
            public Entry()
            {
                IsEmpty = true;
            }

            public Entry(RoadOffsetItemGroup current, Entry next)
            {
                Current = current; Next = next;
            }

            public IEnumerator<RoadOffsetItemGroup> GetEnumerator()
            {
                // Stops at the sentinel, whose null Next must not be enumerated; every chain
                // therefore has to end in an empty Entry rather than null.
                if (IsEmpty) yield break;
                yield return Current;
                foreach (var entry in Next)
                    yield return entry;
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
