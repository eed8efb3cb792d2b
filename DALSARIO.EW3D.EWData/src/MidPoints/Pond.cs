using System.Collections.Generic;

namespace DALSARIO.EW3D.EWData.MidPoints
{
    /// <summary>A pond in the older project format: its settings and the slope of each boundary edge.</summary>
    public class Pond
    {
        public double PavementThickness { get; set; }
        public string Mark { get; set; }
        public bool GenerateExtras { get; set; }
        public string XProperties { get; set; }
        public bool FixHeight { get; set; }
        public string PondPrjName { get; set; }
        public List<PondBoundary> Boundaries { get; } = new List<PondBoundary>();
    }

    /// <summary>One boundary edge of an older-format pond; a null Slope means no slope.</summary>
    public class PondBoundary
    {
        public SlopeProperty Slope { get; set; }
    }

    /// <summary>The slope of an older-format pond edge, with its end drain if any.</summary>
    public class SlopeProperty
    {
        /// <summary>The slope direction's number: 0 none, 1 in, 2 out.</summary>
        public int Direction { get; set; }
        public double MaxSlopeHeight { get; set; }
        public double SlopeRatio { get; set; }
        public double BermLength { get; set; }
        public SlopeDrain SlopeDrain { get; set; }
    }
}
