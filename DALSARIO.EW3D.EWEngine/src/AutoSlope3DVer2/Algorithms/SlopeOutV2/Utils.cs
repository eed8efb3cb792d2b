/*
 * Linear interpolation between a pair's Key at t = 0 and its Value at t = 1.
 */
using System.Collections.Generic;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    public static class Utils
    {
        /// <summary>
        /// Example: Key 10, Value 20 and t = 0.25 give 10 + 0.25 × 10 = 12.5. A t outside 0 to 1
        /// extrapolates.
        /// </summary>
        public static double GetEdgeZValue(this KeyValuePair<double, double> platformEdgeZValues, double t)
        {
            return platformEdgeZValues.Key +
                   t * (platformEdgeZValues.Value - platformEdgeZValues.Key);
        }
    }
}
