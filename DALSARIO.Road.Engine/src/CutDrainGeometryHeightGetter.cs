/*
 * Computes the elevation of one cut-drain geometry at a chainage. It starts from the inner
 * elevation that the road string engine gives for the lane, then steps down or up by products of
 * the CutDrainDimension R and X pairs, accumulated up to the geometry chosen by GeometryIndex,
 * which must be set before GetHeight is called.
 */
using System;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.Geometry;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;

namespace DALSARIO.Road.Engine
{
    /// <summary>
    /// Given the CutDrainDimension parameters, calculates the elevation each geometry will reside on
    /// </summary>
    public class CutDrainGeometryHeightGetter : IHeightGetter
    {
        private readonly CutDrainDimension _cutDrain;
        private readonly RoadStringEngine _rS;


        public int GeometryIndex { get; set; }


        public CutDrainGeometryHeightGetter(RoadStringEngine roadEngine, CutDrainDimension cutDrain)
        {
            _rS = roadEngine;
            _cutDrain = cutDrain;
        }

        public double GetHeight(double ch, RoadOffsetItem lane)
        {
            double cDL = _rS.GetInnerElevation(ch, lane);

            // Each case builds on the one before. Geometry 2 has the same height as geometry 1,
            // and from geometry 3 on, the R3·X3 and R4·X4 terms are added instead of subtracted.
            // Any index outside 0 to 4 throws InvalidOperationException.
            switch (GeometryIndex)
            {
                case 0:
                    // For example, cDL 100, R0 0.02 and X0 1.5 give 100 - 0.03 = 99.97.
                    return cDL - _cutDrain.R0 * _cutDrain.X0;
                case 1:
                    return cDL - _cutDrain.R0 * _cutDrain.X0 - _cutDrain.R1 * _cutDrain.X1;
                case 2:
                    return cDL - _cutDrain.R0 * _cutDrain.X0 - _cutDrain.R1 * _cutDrain.X1;
                case 3:
                    return cDL - _cutDrain.R0 * _cutDrain.X0 - _cutDrain.R1 * _cutDrain.X1 + _cutDrain.R3 * _cutDrain.X3;
                case 4:
                    return cDL - _cutDrain.R0 * _cutDrain.X0 - _cutDrain.R1 * _cutDrain.X1 + _cutDrain.R3 * _cutDrain.X3 + _cutDrain.R4 * _cutDrain.X4;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
