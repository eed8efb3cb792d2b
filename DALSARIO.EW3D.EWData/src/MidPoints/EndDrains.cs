namespace DALSARIO.EW3D.EWData.MidPoints
{
    /// <summary>An inlet at the end of a slope edge, in the older project format.</summary>
    public class EndDrainInlet : SlopeDrain
    {
        public Direction Direction { get; set; }
        public double DrainElevation { get; set; }
        public string InletMark { get; set; }
        public double ToBeDisplayedInletLength { get; set; }
        public bool IsCreated { get; set; }
        public bool IsUserDefineElevation { get; set; }
        public double MaxCutDepth { get; set; }
        public double MaxFillHeight { get; set; }
        public double SlopeInMaxHeight { get; set; }
        public double SlopeInRatio { get; set; }
        public double SlopeOutRatio { get; set; }
        public double SlopeOutMaxHeight { get; set; }
    }

    /// <summary>A trench or ditch at the end of a slope edge, in the older project format.</summary>
    public class EndDrainTrench : SlopeDrain
    {
        public Direction Direction { get; set; }
        public double StartElevation { get; set; }
        public double EndElevation { get; set; }
        public double Slope { get; set; }
        public bool IsCreated { get; set; }
        public bool IsFinished { get; set; }
        public string StartMark { get; set; }
        public string EndMark { get; set; }
        public double SlopeInMaxHeight { get; set; }
        public double SlopeInRatio { get; set; }
        public double SlopeOutRatio { get; set; }
        public double SlopeOutMaxHeight { get; set; }
    }
}
