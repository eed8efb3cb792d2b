namespace DALSARIO.EW3D.EWData.MidPoints
{
    /// <summary>Cut-to-fill settings of an older-format project, kept in single precision.</summary>
    public class CutToFill
    {
        /// <summary>
        /// Single precision keeps about seven significant digits; widened to double, 0.1f reads as
        /// 0.100000001490116.
        /// </summary>
        public float BenchBenchDist { get; set; }
        public float BenchDepth { get; set; }
        public float BenchSlopeInLeftExtent { get; set; }
        public float BenchSlopeInLeftMaxHeight { get; set; }
        public float BenchSlopeInLeftSlopeRatio { get; set; }
        public float BenchSlopeInRightExtent { get; set; }
        public float BenchSlopeInRightMaxHeight { get; set; }
        public float BenchSlopeInRightSlopeRatio { get; set; }
        public float CutSlopePercent { get; set; }
        public float DitchDepth { get; set; }
        public float DitchWidth { get; set; }
        public float FillSlopePercent { get; set; }
        public float FlatSlopeLength { get; set; }
        public float HorzDitchToBench { get; set; }
        public bool IsOrthogDitch { get; set; }
        public float MaxCutLimit { get; set; }
        public float MaxCutSlopeHeigh { get; set; }
        public float MaxFillSlopeHeigh { get; set; }
        public float MinCutDepth { get; set; }
        public float RoadCutSlope { get; set; }
        public float RoadCutDepth { get; set; }
        public float RoadCutMaxHeight { get; set; }
        public float RoadCutSlopeLeft { get; set; }
        public float RoadCutDepthLeft { get; set; }
        public float RoadCutMaxHeightLeft { get; set; }
        public float RoadCutSlopeRight { get; set; }
        public float RoadCutDepthRight { get; set; }
        public float RoadCutMaxHeightRight { get; set; }
    }
}
