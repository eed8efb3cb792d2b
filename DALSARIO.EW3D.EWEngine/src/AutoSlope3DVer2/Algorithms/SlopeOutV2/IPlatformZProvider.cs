/*
 * Declares two contracts. The first gives a Platform's z at a line parameter t, either plain or
 * with retaining walls. The second maps each 3D line to a sequence of doubles.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    internal interface ILineZValueProvider
    {
        [Obsolete("Should probably be GetZRetainingWall or just upgrade this method to include retaining wall, do it later")]
        double GetZ(double t);
        double GetZRetainingWall(double t);
        Platform Platform { get; }
    }

    public interface IReflectionPointProvider
    {
        IDictionary<Line3D, IEnumerable<double>> GetReflectionPoints(IEnumerable<Line3D> lines);
    }
}
