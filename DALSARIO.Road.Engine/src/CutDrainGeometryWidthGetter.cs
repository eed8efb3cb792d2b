/*
 * Computes the outer width of one cut-drain geometry. It takes the total width inside the lane
 * from WidthHelper for the given side and chainage, then adds the running sum of the
 * CutDrainDimension X values up to the geometry chosen by GeometryIndex, which must be set before
 * GetWidth is called.
 */
using System;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Engine.Geometry;
using static DALSARIO.Road.Engine.Geometry.RoadGeometries;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;

namespace DALSARIO.Road.Engine
{
    /// <summary>
    /// Calculates the width each geometry will contain with the given parameters.
    /// </summary>
    public class CutDrainGeometryWidthGetter : IWidthGetter
    {
        private readonly WidthHelper _widthHelper;
        private readonly CutDrainDimension _cutDrain;


        public int GeometryIndex { get; set; }


        public CutDrainGeometryWidthGetter(CutDrainDimension cutDrain, WidthHelper widthHelper)
        {
            _cutDrain = cutDrain;
            _widthHelper = widthHelper;
        }

        public Width GetWidth(RoadOffsetsSide side, RoadOffsetItem lane, double ch)
        {
            Width widthInside = _widthHelper.TotalWidthInside(side, lane, ch);

            // Widths are cumulative, so with X0 1.0 and X1 0.5, geometry 1 adds Width(1.5) to the
            // inside width. Indexes outside 0 to 4 throw InvalidOperationException.
            switch (GeometryIndex)
            {
                case 0:
                    return widthInside.Add(new Width(_cutDrain.X0));
                case 1:
                    return widthInside.Add(new Width(_cutDrain.X0 + _cutDrain.X1));
                case 2:
                    return widthInside.Add(new Width(_cutDrain.X0 + _cutDrain.X1 + _cutDrain.X2));
                case 3:
                    return widthInside.Add(new Width(_cutDrain.X0 + _cutDrain.X1 + _cutDrain.X2 + _cutDrain.X3));
                case 4:
                    return widthInside.Add(new Width(_cutDrain.X0 + _cutDrain.X1 + _cutDrain.X2 + _cutDrain.X3 + _cutDrain.X4));
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
