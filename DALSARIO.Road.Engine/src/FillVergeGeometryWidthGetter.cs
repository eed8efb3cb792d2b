/*
 * Computes the outer width of the single fill-verge geometry by adding a Width built from the
 * FillVergeDimension X0 to the total width inside the lane that WidthHelper reports for the side
 * and chainage.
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
    public class FillVergeGeometryWidthGetter : IWidthGetter
    {
        private readonly WidthHelper _widthHelper;
        private readonly FillVergeDimension _fillVerge;


        public int GeometryIndex { get; set; }


        public FillVergeGeometryWidthGetter(FillVergeDimension fillVerge, WidthHelper widthHelper)
        {
            _fillVerge = fillVerge;
            _widthHelper = widthHelper;
        }

        public Width GetWidth(RoadOffsetsSide side, RoadOffsetItem lane, double ch)
        {
            Width widthInside = _widthHelper.TotalWidthInside(side, lane, ch);

            // Only geometry 0 is handled, so with X0 of 1.2 the inside width is extended by
            // Width(1.2). Any other GeometryIndex throws InvalidOperationException.
            switch (GeometryIndex)
            {
                case 0:
                    return widthInside.Add(new Width(_fillVerge.X0));
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
