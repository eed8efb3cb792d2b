using DALSARIO.Utilities.Ranges;
using Xunit;

namespace DALSARIO.Utilities.Tests
{
    public class RangeTests
    {
        [Fact]
        public void AddedRangesMergeAndStaySorted()
        {
            // Input order does not matter. [0,2] and [1,3] merge to [0,3], so the length is 3 + 3
            // = 6.
            var ranges = new DoubleRanges(new DoubleRange(5, 8), new DoubleRange(0, 2), new DoubleRange(1, 3));
            Assert.Equal("[0 - 3] [5 - 8]", ranges.ToString());
            Assert.Equal(6, ranges.Length);
            Assert.Equal(0, ranges.Start);
            Assert.Equal(8, ranges.End);
        }

        [Fact]
        public void RemovingCutsOpenEnds()
        {
            var ranges = new DoubleRanges(new DoubleRange(0, 10));
            ranges.Remove(new DoubleRange(2, 4));
            // "[" next to a value marks it included, and a bracket facing away marks it excluded.
            // The removed bounds 2 and 4 become open ends.
            Assert.Equal("[0 - 2[ ]4 - 10]", ranges.ToString());

            var except = (DoubleRanges)new DoubleRanges(new DoubleRange(0, 10)).ExceptRange(new DoubleRanges(new DoubleRange(-1, 3)));
            // Removing [-1,3] cuts away everything up to and including 3.
            Assert.Equal("]3 - 10]", except.ToString());
        }

        [Fact]
        public void IntersectsUnionAndOverlaps()
        {
            var a = new DoubleRanges(new DoubleRange(0, 4), new DoubleRange(6, 9));
            var b = new DoubleRanges(new DoubleRange(3, 7));
            Assert.Equal("[3 - 4] [6 - 7]", a.Intersects(b).ToString());
            Assert.Equal("[0 - 9]", a.Union(b).ToString());
            Assert.True(a.Overlaps(b));
            // The shared point 1 is excluded from the first range, so there is no overlap. When
            // both ranges are closed they overlap.
            Assert.False(new DoubleRange(0, 1, true, false).Overlaps(new DoubleRange(1, 2)));
            Assert.True(new DoubleRange(0, 1).Overlaps(new DoubleRange(1, 2)));
        }

        [Fact]
        public void TouchingRangesMergeOnlyThroughAnIncludedBound()
        {
            Assert.True(new DoubleRange(0, 1, true, false).CanMerge(new DoubleRange(1, 2)));
            // Both ranges exclude 1, so a single-point gap remains and they cannot merge.
            Assert.False(new DoubleRange(0, 1, true, false).CanMerge(new DoubleRange(1, 2, false, true)));
            // Integer ranges 3 and 4 are adjacent with no gap, so they merge.
            Assert.Equal("[1 - 6]", new IntRanges(new IntRange(1, 3), new IntRange(4, 6)).ToString());
            // For integers, removing 3..9 from 1..5 leaves 1..2.
            Assert.Equal(new[] { new IntRange(1, 2) }, new IntRange(1, 5).Except(new IntRange(3, 9)));
        }

        [Fact]
        public void EmptyAndReversedRanges()
        {
            // Equal bounds with one end excluded are empty. With both ends included, the range
            // holds the single point.
            Assert.True(new DoubleRange(1, 1, true, false).IsEmpty);
            Assert.False(new DoubleRange(1, 1).IsEmpty);
            // Reversed bounds still contain values between them. The end is excluded unless the
            // second argument is true.
            Assert.True(new DoubleRange(3, 1).Contains(2));
            Assert.False(new DoubleRange(1, 3).Contains(3));
            Assert.True(new DoubleRange(1, 3).Contains(3, true));
        }

        [Fact]
        public void GroupedRangesSplitWhereRangesDoNotJoin()
        {
            // The first two ranges cannot merge but touch at 1, so they form one group of 2. The
            // gap before 5 starts a new group.
            var ranges = new DoubleRanges(new DoubleRange(0, 1, true, false), new DoubleRange(1, 2, false, true), new DoubleRange(5, 6));
            Assert.Collection(ranges.GroupedRanges(),
                g => Assert.Equal(2, g.Data.Count),
                g => Assert.Equal("[5 - 6]", g.ToString()));
        }
    }
}
