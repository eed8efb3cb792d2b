/*
 * Slides a four-label window (Previous, Current, Next, BeyondNext) over text labels and decides,
 * for each window, whether Current may become a point on its own or joined with Next.
 * CombineTextGroups hands out a fresh Enumerator for each foreach. That enumerator groups the
 * labels by exact angle, sorts each group into rows, and on every MoveNext shifts the window one
 * place and pulls in the next label, feeding null once the input is spent. Reset primes the window
 * with the first two labels, so the first MoveNext makes the first label Current, and enumeration
 * ends once Current becomes null. ShouldHandle reads only the four window slots and uses
 * CombineTextUnit's clash tests.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.CombinedText
{
    /// <summary>
    /// Immutable window value in which any slot may be null near either end of the sequence; the
    /// default value has all four slots null.
    /// </summary>
    public struct CombineTextGroup
    {
        public CombineTextUnit Previous { get; }
        public CombineTextUnit Current { get; }
        public CombineTextUnit Next { get; }
        public CombineTextUnit BeyondNext { get; }

        public CombineTextGroup(CombineTextUnit prev, CombineTextUnit cur, CombineTextUnit next, CombineTextUnit next2)
        {
            Previous = prev;
            Current = cur;
            Next = next;
            BeyondNext = next2;
        }

        /// <summary>
        /// Accepts null on either side, because Clash returns false whenever either unit is null.
        /// </summary>
        private bool TextsClash(CombineTextUnit one, CombineTextUnit other, double distance)
        {
            return CombineTextUnit.Clash(one, other, distance);
        }

        /// <summary>
        /// Returns false when Current is ambiguous or a duplicate, and true when the importer may
        /// parse Current alone or join it with Next. A dotless label that clashes with Previous is
        /// rejected first. Example: "123" then "456" on one row within distance, with no clash
        /// against BeyondNext, pass every test and return true, so the importer joins them.
        /// </summary>
        public bool ShouldHandle(double distance)
        {
            /*
             * For example here are 6 texts:
             * 
             * "123" "456" ";" "123" "456" ";"
             * 
             * Notice the first TEXT entities are not contains dot.
             * It is impossible to determine which is elevation or northing.
             * If there is two "arrows" hits "123" and "456", and there are
             * 4 texts clashes each other. Then we know all 4 texts should  be
             * discard eventhough can combined into: "123.456","123.456";
             * Because the first 2 are clashed with "123" "456";
             */

            /* consider:
             * "testLabelBlockt8" with "testLabelBlockt./t8", 
             * "testLabelBlock9" with "testLabelBlock././9"
             *      0        1        2        3
             *      012345678901234567890123456789 
             * "testLabelBlock9t./8././9t./8././9" order matters;
             */
            if (TextsClash(Previous, Current, distance) && !Current.ContainsDot)
                return false;

            if (Next != null)
            {
                // same Row, along the labels' common angle;
                if (CombineTextUnit.CanClash(Current, Next))
                {
                    var clash = TextsClash(Current, Next, distance);

                    // A label that already holds a dot is a complete number, so a close neighbour
                    // on its row makes it ambiguous.
                    if (clash && Current.ContainsDot)
                        return false;
                    // A dotless label with no close neighbour has nothing to join. It is rejected
                    // here, but the importer can still parse it alone later if it clashes with
                    // neither side.
                    if (!clash && !Current.ContainsDot)
                        return false;
                    // When three labels in a row are all close together, they cannot be paired
                    // unambiguously.
                    if (clash && TextsClash(Next, BeyondNext, distance))
                        return false;
                }
                if (Current.Point == Next.Point) // double text;
                    return false;
            }
            // A label at the same point as its predecessor is treated like the double text above.
            if (Previous != null && Previous.Point == Current.Point)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Each GetEnumerator creates a new Enumerator, so every foreach regroups and resorts the units
    /// from scratch.
    /// </summary>
    public class CombineTextGroups : IEnumerable<CombineTextGroup>
    {
        private readonly IEnumerable<CombineTextUnit> _units;

        public CombineTextGroups(IEnumerable<CombineTextUnit> units)
        {
            _units = units;
        }

        public IEnumerator<CombineTextGroup> GetEnumerator()
        {
            return new Enumerator(_units);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private class Enumerator : IEnumerator<CombineTextGroup>
        {
            private readonly IEnumerable<CombineTextUnit> _units;
            private IEnumerator<CombineTextUnit> _inner;

            public Enumerator(IEnumerable<CombineTextUnit> units)
            {

                // GroupBy keys on exact double angles and keeps the groups in first-appearance
                // order. SelectMany flattens them, so a window can span two groups, but CanClash
                // is false across different angles. The query is lazy and runs again each time
                // Reset calls GetEnumerator.
                _units = units
                    .GroupBy(s => s.Angle)
                    .SelectMany(OrderUnits);
                Reset();
            }

            private IEnumerable<CombineTextUnit> OrderUnits(IEnumerable<CombineTextUnit> group)
            {
                // Sorts rows first, by Y after rotating by the group's angle. ThenBy only breaks
                // exact ties in that Y, ordering those units by their position along the first
                // unit's line.
                return group.OrderBy(u => YOrdering(u.Point, u.Angle))
                    .ThenBy(u => group.First().Line.MapPointToLinePos(u.Point));
            }

            private double YOrdering(PointD point, double angle)
            {
                var matrix6 = new MatrixD();
                // Angle is stored in radians, while Rotate is given degrees.
                matrix6.Rotate(XMath.Rad2Deg(angle));
                return matrix6.TransformPoint(point).Y;
            }

            public CombineTextGroup Current { get; set; }

            object IEnumerator.Current => Current;

            public void Dispose()
            {
                // nothing to dispose!
            }

            /// <summary>
            /// Shifts the window left by one: the old Current becomes Previous and the candidate
            /// fills BeyondNext. Example with labels a, b, c: Reset gives (null, null, a, b) and
            /// the first call gives (null, a, b, c). Once the input ends, nulls move forward until
            /// Current is null and false stops the loop.
            /// </summary>
            public bool MoveNext()
            {
                var candiate = _inner.MoveNext() ? _inner.Current : null;
                Current = new CombineTextGroup(Current.Current, Current.Next, Current.BeyondNext, candiate);
                return Current.Current != null;
            }

            /// <summary>
            /// The constructor calls this. Calling it again restarts from the first label.
            /// </summary>
            public void Reset()
            {
                _inner = _units.GetEnumerator();
                var curr = _inner.MoveNext() ? _inner.Current : null;
                var peek = _inner.MoveNext() ? _inner.Current : null;
                Current = new CombineTextGroup(null, null, curr, peek);
            }
        }
    }
}
