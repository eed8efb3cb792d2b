using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry.Interpolation
{
    public class LagrangeInterpolator : Interpolator
    {
        /// <summary>
        /// Construct a Lagrange interpolator with given point list.
        /// </summary>
        /// <param name="pts">Already sorted point list.</param>
        public LagrangeInterpolator(List<PointD> pts) : base(pts)
        {
            //1. Sort the points first
            //2. Test whether there are problematic points with x too close. If x is too close, it can be treat as the same point.
            ISortPoint sp = new ISortPoint();
            // Sorts the caller's list in place. The base class holds the same list, and
            // IsWithinRange relies on ascending X.
            pts.Sort(sp);

            for (int i = 0; i < pts.Count - 1; i++)
                if (Math.Abs(pts[i].X - pts[i + 1].X) < 1E-8)
                    throw new ArgumentException("Two points' x must not be too close!");
        }


        /// <summary>
        /// Based on Lagrange interpolation.  https://en.wikipedia.org/wiki/Lagrange_polynomial
        /// </summary>
        /// <param name="aNumber"></param>
        /// <returns></returns>
        public override double Value(double aNumber)
        {
            //1. Test whether x is within the points defined x[0]-x[N-1] 
            //2. Assignment variables dif and sumY which temporily store number.
            //3. Test whether argument number equals to any defined x assigned in a PointD somewhere. E.g. p.X=x and then argument=x
            IsWithinRange(aNumber);

            // Computes the product of (x - xi) times the sum of yi / (wi·(x - xi)), where wi is
            // the product of (xi - xj) for j ≠ i. For (0,0), (1,1), (2,4) at x = 0.5: 0.375 × (2 -
            // 4/3) = 0.25.
            double diff = 1;
            int count = points.Count;
            double[] diffN = new double[count];
            double xDi, sumY;

            for (int i = 0; i < count; i++) diffN[i] = 1;

            for (int i = 0; i < count; i++)
            {
                xDi = aNumber - points[i].X;
                // An exact match returns the stored y, which also avoids dividing by zero in the
                // sum below.
                if (xDi == 0) return points[i].Y;

                diff *= xDi;
                for (int j = 0; j < count; j++)
                {
                    if (i != j)
                        diffN[j] *= (points[j].X - points[i].X);
                }
            }

            sumY = 0;
            for (int i = 0; i < count; i++)
                sumY += points[i].Y / (diffN[i] * (aNumber - points[i].X));

            return diff * sumY;
        }

        /// <summary>
        /// Evaluate a set of values
        /// </summary>
        /// <param name="xs"></param>
        /// <returns></returns>
        public override double[] GetValues(double[] xs)
        {
            double[] y = new double[xs.Length];
            for (int i = 0; i < xs.Length; i++)
            {
                y[i] = Value(xs[i]);
            }
            return y;
        }

        /// <summary>
        /// nExPt is the number of points inserted in each interval, and 0 returns just the defined
        /// points. Six points with nExPt 3 give 5·4 + 1 = 21 points. Fewer than two points give an
        /// empty array.
        /// </summary>
        public override PointD[] EvenSpaceInterpolation(int nExPt)
        {
            if (nExPt < 0)
                throw new ArgumentOutOfRangeException("The segment must be more or less than 0!");
            /*
             * defPts:A-----B-----C-----D-----E-----F
             * extPts:A--x--x--x--B--x--x--x--C--x--x--x--D--x--x--x--E--x--x--x--F
             */

            List<PointD> intPts = new List<PointD>();

            for (int i = 0; i < points.Count - 1; i++)
            {
                double diff = (points[i + 1].X - points[i].X) / (nExPt + 1);
                // j stops at nExPt, so the end of each interval is added only once, as the start
                // of the next one.
                for (int j = 0; j <= nExPt; j++)
                {
                    double yVal = Value(points[i].X + j * diff);
                    intPts.Add(new PointD(points[i].X + j * diff, yVal));
                }

                if (i == points.Count - 2)
                    intPts.Add(points[points.Count - 1]);
            }
            return intPts.ToArray();
        }
    }
}
