using System.Collections.Generic;
using System.Reflection;
using DALSARIO.NodeBranchCompute.Iteration;
using Xunit;

namespace DALSARIO.NodeBranchCompute.Tests
{
    public class IterationTests
    {
        [Fact]
        public void IteratorStepsLikeAnOdometer()
        {
            // Position 0 counts 0, 1, 2; position 1 walks the pipe sizes 0.3, 0.45, 0.6.
            var iterator = new Iterator<double>(
                new List<IIterationRange<double>> { new IntIterationRange(3, 0, 1), new DoubleListIterationRange(0.3, 0.45, 0.6) },
                new List<double> { 0, 0.3 });

            // The last position turns fastest: 0.3 steps to 0.45.
            Assert.Equal(new[] { 0, 0.45 }, iterator.Iterate(new List<double> { 0, 0.3 }));
            // Position 1 wraps from 0.6 back to 0.3 and carries 1 into position 0.
            Assert.Equal(new[] { 1, 0.3 }, iterator.Iterate(new List<double> { 0, 0.6 }));
            Assert.True(iterator.CanContinue(new List<double> { 2, 0.45 }));
            // (2, 0.6) is the last combination, so nothing follows it.
            Assert.False(iterator.CanContinue(new List<double> { 2, 0.6 }));
            // At the last combination Iterate returns the values unchanged.
            Assert.Equal(new[] { 2, 0.6 }, iterator.Iterate(new List<double> { 2, 0.6 }));
            // The number of values must match the number of ranges.
            Assert.Throws<TargetParameterCountException>(() => iterator.Iterate(new List<double> { 0 }));
        }

        [Fact]
        public void RangesStopAtTheirBounds()
        {
            // The double range may reach Max; the int range stops short of it.
            Assert.True(new DoubleIterationRange(3, 0, 0.5).CanContinue(2.5));
            Assert.False(new DoubleIterationRange(3, 0, 0.5).CanContinue(3));
            // 6 + 2 = 8 stays below 10; 8 + 2 would reach it.
            Assert.True(new IntIterationRange(10, 0, 2).CanContinue(6));
            Assert.False(new IntIterationRange(10, 0, 2).CanContinue(8));
            // The index range walks positions of its list; the list range only values in it.
            var indices = new IndexListIterationRange(new List<int> { 7, 3, 9, 1 });
            // Position 2 can move to 3, the last of four positions; -1 is not a position.
            Assert.True(indices.CanContinue(2));
            Assert.False(indices.CanContinue(3));
            Assert.False(indices.CanContinue(-1));
            // 0.4 is not in the list.
            Assert.False(new DoubleListIterationRange(0.3, 0.6).CanContinue(0.4));
        }
    }
}
