/*
 * Compares node pairs by the Mark of Key and then of Value, so (A,B) and (B,A) are unequal. The
 * XOR hash gives both orders the same code, which is allowed because Equals still tells them
 * apart.
 */
using System.Collections.Generic;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
    public class ListEqualityComparer<U> : IEqualityComparer<KeyValuePair<U, U>> where
        U : IGravityNode
    {
        public static ListEqualityComparer<U> Create()
        {
            return new ListEqualityComparer<U>();
        }

        public bool Equals(KeyValuePair<U, U> x, KeyValuePair<U, U> y)
        {
            if (x.Key.Mark == y.Key.Mark)
            {
                return x.Value.Mark == y.Value.Mark;
            }

            return false;
        }

        public int GetHashCode(KeyValuePair<U, U> obj)
        {
            return obj.Key.Mark.GetHashCode() ^ obj.Value.Mark.GetHashCode();
        }
    }
}
