/*
 * Computes the elevation of the single fill-verge geometry at a chainage. It takes the inner
 * elevation from the road string engine for the lane and subtracts the product of the
 * FillVergeDimension R0 and X0.
 */
using System;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.Geometry;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;

namespace DALSARIO.Road.Engine
{
    /// <summary>
    /// Given the FillVergeDimension parameters, calculates the elevation each geometry will reside on
    /// </summary>
    public class FillVergeGeometryHeightGetter : IHeightGetter
    {
        private readonly FillVergeDimension _fillVerge;
        private readonly RoadStringEngine _rS;


        public int GeometryIndex { get; set; }


        public FillVergeGeometryHeightGetter(RoadStringEngine roadEngine, FillVergeDimension fillVerge)
        {
            _rS = roadEngine;
            _fillVerge = fillVerge;
        }

        public double GetHeight(double ch, RoadOffsetItem lane)
        {
            double cDL = _rS.GetInnerElevation(ch, lane);

            // Only geometry 0 exists, and any other GeometryIndex throws
            // InvalidOperationException. For example, cDL 50, R0 0.04 and X0 2 give 50 - 0.08 =
            // 49.92.
            switch (GeometryIndex)
            {
                case 0:
                    return cDL - _fillVerge.R0 * _fillVerge.X0;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
