/*
 * Empty slope shape: it draws no points, classifies the result as NA and never reports exceeding
 * terrain.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Report.CutSection.Slope
{
    public class NoSlope : ISlopeShape
    {
        public bool ExceedsTerrain => false;

        public Tuple<List<PointD>, SlopeType> DrawAutoSlope(PointD reference, bool leftSide)
        {
            return Tuple.Create(new List<PointD>(), SlopeType.NA);
        }
    }
}
