/*
 * Contract for drawing a side slope from a reference point, returning its points and cut or fill
 * type.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Report.CutSection.Slope
{
    public interface ISlopeShape
    {
        Tuple<List<PointD>, SlopeType> DrawAutoSlope(PointD reference, bool leftSide);
        bool ExceedsTerrain { get; }
    }
   
    public enum SlopeType
    {
        NA,
        Cut,
        Fill,
    }
}
