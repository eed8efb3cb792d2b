using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.DraNet.Data
{
    /// <summary>
    /// Marked entities (drains, nodes) are equal when their marks are equal.
    /// </summary>
    public class MarkEqualityComparer<U> : IEqualityComparer<U> where U : IMarkedEntity
    {
        public bool Equals(U x, U y) => Equals(x.Mark, y.Mark);

        public int GetHashCode(U obj) => obj.Mark?.GetHashCode() ?? 0;
    }
}
