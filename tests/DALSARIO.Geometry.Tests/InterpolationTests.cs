using System;
using System.Collections.Generic;
using DALSARIO.Geometry.Interpolation;
using Xunit;

namespace DALSARIO.Geometry.Tests
{
    public class InterpolationTests
    {
        private static List<PointD> Quadratic()
        {
            // y = x² + 1 at x = 0, 1, 2.
            return new List<PointD> { new PointD(0, 1), new PointD(1, 2), new PointD(2, 5) };
        }

        [Fact]
        public void PolynomialInterpolatorsThroughThreePointsOfAParabolaGiveItsValue()
        {
            // 1.5² + 1 = 3.25, by every form of the interpolating polynomial.
            Assert.Equal(3.25, new LagrangeInterpolator(Quadratic()).Value(1.5), 9);
            Assert.Equal(3.25, new NevilleInterpolator(Quadratic()).Value(1.5), 9);
            Assert.Equal(3.25, new NewtonInterpolator(Quadratic()).Value(1.5), 9);
        }

        [Fact]
        public void InterpolatorsRefuseValuesOutsideTheirPoints()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new LagrangeInterpolator(Quadratic()).Value(2.5));
            Assert.Throws<ArgumentOutOfRangeException>(() => new SplineInterpolator(Quadratic()).Value(-0.1));
        }

        [Fact]
        public void NaturalSplineMatchesTheHandSolvedCurve()
        {
            // (0,0), (1,1), (2,0): the natural spline has second derivatives 0, -3, 0, so at 0.5
            // it gives 0.5 + 0.5 * (0.25 - 1) * -3 / 6 = 0.6875.
            var spline = new SplineInterpolator(new List<PointD> { new PointD(0, 0), new PointD(1, 1), new PointD(2, 0) });

            Assert.Equal(0.6875, spline.Value(0.5), 9);
            Assert.Equal(1, spline.Value(1), 9);
        }

        [Fact]
        public void RepeatedXValuesSplitIntoSplinesThatAnswerEvenForASinglePoint()
        {
            // X 0,0,1,1,1,2,3,3 splits into runs [0], [0,1], [1], [1,2,3], [3]; x = 0 falls in the
            // single point (0, 2), and x = 2 in the spline through (1, 8), (2, 3), (3, -1).
            var spline = new SplineRepeatedValueInterpolators(new List<PointD> { new PointD(0, 2), new PointD(0, 4), new PointD(1, 2),
                new PointD(1, 4), new PointD(1, 8), new PointD(2, 3), new PointD(3, -1), new PointD(3, 2) });

            Assert.Equal(2, spline.Value(0), 9);
            Assert.Equal(3, spline.Value(2), 9);
        }

        [Fact]
        public void TableLookupInterpolatesRoundsAndClamps()
        {
            var table = new List<Tuple<double, double>> { Tuple.Create(0.0, 10.0), Tuple.Create(2.0, 20.0), Tuple.Create(4.0, 40.0) };

            Assert.Equal(15, new LinearInterpolation(table, LinearInterpolation.InterpolationScheme.Interpolate).GetValue(1));
            Assert.Equal(30, new LinearInterpolation(table, LinearInterpolation.InterpolationScheme.Interpolate).GetValue(3));
            Assert.Equal(10, new LinearInterpolation(table, LinearInterpolation.InterpolationScheme.RoundDown).GetValue(1));
            Assert.Equal(20, new LinearInterpolation(table, LinearInterpolation.InterpolationScheme.RoundUp).GetValue(1));
            // Below the first key and past the last one the end values hold.
            Assert.Equal(10, new LinearInterpolation(table, LinearInterpolation.InterpolationScheme.Interpolate).GetValue(-5));
            Assert.Equal(40, new LinearInterpolation(table, LinearInterpolation.InterpolationScheme.Interpolate).GetValue(9));

            // A descending table: key 3 lies halfway between (4, 40) and (2, 20).
            table.Reverse();
            Assert.Equal(30, new LinearInterpolation(table, LinearInterpolation.InterpolationScheme.Interpolate).GetValue(3));
        }

        [Fact]
        public void LogarithmicInterpolationIsLinearOnLogScales()
        {
            // log x 0..2 maps to log y 1..3, so x = 10 gives 10^2 = 100.
            Assert.Equal(100, LogarithmicInterpolation.Interpolate(10, new List<double> { 1, 100 }, new List<double> { 10, 1000 }), 9);
        }

        [Fact]
        public void BilinearInterpolationBlendsTheFourCornersAndClampsToTheGrid()
        {
            // Value[row, col]: along a row +10 per 10 columns, down a column +20 per 10 rows. At
            // column 2, row 7: 20 * 0.7 + 10 * 0.2 = 16.
            var grid = new BilinearInterpolation(new double[] { 0, 10 }, new double[] { 0, 10 }, new double[,] { { 0, 10 }, { 20, 30 } });

            Assert.Equal(16, grid.Interpolate(2, 7), 9);
            // Column 25 clamps to 10 and row -3 to 0: Value[0, 1].
            Assert.Equal(10, grid.Interpolate(25, -3), 9);
        }
    }
}
