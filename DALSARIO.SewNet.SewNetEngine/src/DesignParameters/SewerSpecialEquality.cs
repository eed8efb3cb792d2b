/*
 * Compares sewers by their start and end node marks rather than by reference; the design
 * parameters use it to key their original-value dictionaries.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.SewNet.SewNetEngine.DesignParameters
{
    [Obsolete]
    class SewerSpecialEquality : IEqualityComparer<Sewer>
    {
        public static SewerSpecialEquality Create()
        {
            return new SewerSpecialEquality();
        }

        public bool Equals(Sewer x, Sewer y)
        {
            if (x.StartNode.Mark != y.StartNode.Mark)
                return false;
            return x.EndNode.Mark == y.EndNode.Mark;
        }

        public int GetHashCode(Sewer obj)
        {
            // XOR gives a sewer from A to B the same hash as one from B to A, but Equals still
            // tells them apart by direction. Marks must be non-null here.
            return obj.StartNode.Mark.GetHashCode() ^ obj.EndNode.Mark.GetHashCode();
        }
    }
}
