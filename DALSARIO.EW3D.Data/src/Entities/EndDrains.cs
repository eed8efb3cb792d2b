using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.Data.Entities
{
    /// <summary>An inlet at the end of a slope edge. It sits at the edge's end and adds no width across the slope.</summary>
    public class InletDrain : SlopeDrainBase
    {
        public override double TotalXLength => 0;

        public Direction Direction { get; set; }
        public double Elevation { get; set; }
        public string InletMark { get; set; }
        public double InletLength { get; set; }
        public bool IsCreated { get; set; }
        public bool IsUserDefineElevation { get; set; }
        public double MaxCutDepth { get; set; }
        public double MaxFillHeight { get; set; }
        public double SlopeInMaxHeight { get; set; }
        public double SlopeInRatio { get; set; }
        public double SlopeOutRatio { get; set; }
        public double SlopeOutMaxHeight { get; set; }
    }

    /// <summary>A trench or ditch at the end of a slope edge. It adds no width across the slope.</summary>
    public class TrenchDrain : SlopeDrainBase
    {
        public override double TotalXLength => 0;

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
