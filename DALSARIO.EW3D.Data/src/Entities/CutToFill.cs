namespace DALSARIO.EW3D.Data.Entities
{
    /// <summary>Cut-to-fill bench, ditch and road-cut settings, as converted from an older project.</summary>
    public class CutToFill
    {
        /// <summary>
        /// Matches EWData.MidPoints.CutToFill member for member, names included; the values here
        /// are double where that class uses float. All default to 0 until set.
        /// </summary>
        public double BenchBenchDist { get; set; }
        public double BenchDepth { get; set; }
        public double BenchSlopeInLeftExtent { get; set; }
        public double BenchSlopeInLeftMaxHeight { get; set; }
        public double BenchSlopeInLeftSlopeRatio { get; set; }
        public double BenchSlopeInRightExtent { get; set; }
        public double BenchSlopeInRightMaxHeight { get; set; }
        public double BenchSlopeInRightSlopeRatio { get; set; }
        public double CutSlopePercent { get; set; }
        public double DitchDepth { get; set; }
        public double DitchWidth { get; set; }
        public double FillSlopePercent { get; set; }
        public double FlatSlopeLength { get; set; }
        public double HorzDitchToBench { get; set; }
        public bool IsOrthogDitch { get; set; }
        public double MaxCutLimit { get; set; }
        public double MaxCutSlopeHeigh { get; set; }
        public double MaxFillSlopeHeigh { get; set; }
        public double MinCutDepth { get; set; }
        public double RoadCutSlope { get; set; }
        public double RoadCutDepth { get; set; }
        public double RoadCutMaxHeight { get; set; }
        public double RoadCutSlopeLeft { get; set; }
        public double RoadCutDepthLeft { get; set; }
        public double RoadCutMaxHeightLeft { get; set; }
        public double RoadCutSlopeRight { get; set; }
        public double RoadCutDepthRight { get; set; }
        public double RoadCutMaxHeightRight { get; set; }
    }
}
