using System.Collections;
using System.Collections.Generic;

namespace DALSARIO.Utilities.Ranges
{
    /// <summary>
    /// R must derive from Range&lt;T, R&gt;, passing itself as the second argument. T must be
    /// IComparable so that range bounds can be ordered.
    /// </summary>
    public interface IReadOnlyRanges<T, R> : IEnumerable<R>
        where T: System.IComparable
        where R: Range<T, R>
    {
        IReadOnlyRanges<T, R> Clone();
        /// <summary>
        /// Get raw list which extend by ranges object
        /// </summary>
        List<R> Data { get; }

        T Start { get; }

        T End { get; }

        /// <summary>
        /// 判斷是否有區間重疊
        /// </summary>
        bool Overlaps(IEnumerable<R> otherRanges);

        /// <summary>
        /// Union and Intersects return an IReadOnlyRanges rather than changing this set in place.
        /// </summary>
        IReadOnlyRanges<T, R> Union(IReadOnlyRanges<T, R> other);

        IReadOnlyRanges<T, R> Intersects(IReadOnlyRanges<T, R> others);

        IEnumerable<IReadOnlyRanges<T, R>> GroupedRanges();

        /// <summary>
        /// 傳入之<paramref name="others"/>中有切穿到原本的Ranges的話先將Overlaps部分切掉，
        /// 再回傳<paramref name="others"/>中剩餘的Ranges
        /// </summary>
        IReadOnlyRanges<T, R> ExceptRange(IReadOnlyRanges<T, R> others);
    }
}
