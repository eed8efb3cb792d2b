/*
 * Copies every cut-to-fill setting from the MidPoints CutToFill record into a new CutToFill
 * entity, field by field under the same names, casting each numeric value to double; IsOrthogDitch
 * is the only field copied without a cast.
 */
using System;

namespace DALSARIO.EW3D.Data.Compatibility
{
    public class CutToFillConverter
    {
        /// <summary>
        /// A null cutToFill throws NullReferenceException at the first property read.
        /// </summary>
        public Data.Entities.CutToFill Convert(DALSARIO.EW3D.EWData.MidPoints.CutToFill cutToFill)
        {
            // The entity comes from its parameterless constructor, so any property not assigned
            // below keeps whatever default that constructor gives it.
            Data.Entities.CutToFill retVal = new Data.Entities.CutToFill();
            retVal.BenchBenchDist = (double)cutToFill.BenchBenchDist;
            retVal.BenchDepth = (double)cutToFill.BenchDepth;
            retVal.BenchSlopeInLeftExtent = (double)cutToFill.BenchSlopeInLeftExtent;
            retVal.BenchSlopeInLeftMaxHeight = (double)cutToFill.BenchSlopeInLeftMaxHeight;
            retVal.BenchSlopeInLeftSlopeRatio = (double)cutToFill.BenchSlopeInLeftSlopeRatio;
            retVal.BenchSlopeInRightExtent = (double)cutToFill.BenchSlopeInRightExtent;
            retVal.BenchSlopeInRightMaxHeight = (double)cutToFill.BenchSlopeInRightMaxHeight;
            retVal.BenchSlopeInRightSlopeRatio = (double)cutToFill.BenchSlopeInRightSlopeRatio;
            retVal.CutSlopePercent = (double)cutToFill.CutSlopePercent;
            retVal.DitchDepth = (double)cutToFill.DitchDepth;
            retVal.DitchWidth = (double)cutToFill.DitchWidth;
            retVal.FillSlopePercent = (double)cutToFill.FillSlopePercent;
            retVal.FlatSlopeLength = (double)cutToFill.FlatSlopeLength;
            retVal.HorzDitchToBench = (double)cutToFill.HorzDitchToBench;
            retVal.IsOrthogDitch = cutToFill.IsOrthogDitch;
            retVal.MaxCutLimit = (double)cutToFill.MaxCutLimit;
            // The Heigh spelling is part of both the source and target property names, so renaming
            // either side breaks this copy.
            retVal.MaxCutSlopeHeigh = (double)cutToFill.MaxCutSlopeHeigh;
            retVal.MaxFillSlopeHeigh = (double)cutToFill.MaxFillSlopeHeigh;
            retVal.MinCutDepth = (double)cutToFill.MinCutDepth;
            // Road cut values come in three sets, one without a side and a Left and a Right set,
            // each copied on its own; no side value is derived from the unsided ones.
            retVal.RoadCutSlope = (double)cutToFill.RoadCutSlope;
            retVal.RoadCutDepth = (double)cutToFill.RoadCutDepth;
            retVal.RoadCutMaxHeight = (double)cutToFill.RoadCutMaxHeight;
            retVal.RoadCutSlopeLeft = (double)cutToFill.RoadCutSlopeLeft;
            retVal.RoadCutDepthLeft = (double)cutToFill.RoadCutDepthLeft;
            retVal.RoadCutMaxHeightLeft = (double)cutToFill.RoadCutMaxHeightLeft;
            retVal.RoadCutSlopeRight = (double)cutToFill.RoadCutSlopeRight;
            retVal.RoadCutDepthRight = (double)cutToFill.RoadCutDepthRight;
            retVal.RoadCutMaxHeightRight = (double)cutToFill.RoadCutMaxHeightRight;
            return retVal;
        }
    }
}
