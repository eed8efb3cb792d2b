using System.Collections.Generic;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWData.MidPoints
{
    /// <summary>The stacking of an older-format project: its items in order.</summary>
    public class Stacking
    {
        public List<StackingItem> StackItems { get; } = new List<StackingItem>();
    }

    public class StackingItem
    {
        public string Mark { get; set; }
        public List<PointD> MarkPoints { get; set; }
        public double Percentage { get; set; }
        public string Type { get; set; }
    }
}
