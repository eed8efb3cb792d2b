/*
 * Abstract base for one-variable interpolators: it keeps the caller's point list and a range
 * check, while subclasses supply evaluation of single values, arrays and evenly spaced extra
 * points.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.Geometry.Interpolation
{
    public abstract class Interpolator : IOneVariableFunction
    {
        protected List<PointD> points;

        public List<PointD> DefinedPoints { get => this.points; }

        public Interpolator(List<PointD> pts)
        {
            this.points = pts;
        }

        /// <summary>
        /// Check whether the x is in the defined x range
        /// </summary>
        /// <param name="xNumber"></param>
        protected void IsWithinRange(double xNumber)
        {
            // Uses the first and last points as the bounds, so the list must be sorted by X
            // ascending; a value equal to either endpoint passes.
            if (xNumber < points[0].X || xNumber > points[points.Count - 1].X)
                throw new ArgumentOutOfRangeException("Interpolator cannot handle values which are not in the defined range!");
        }

        public abstract double Value(double x);

        public abstract double[] GetValues(double[] xs);

        public abstract PointD[] EvenSpaceInterpolation(int nExPt);
    }
}
