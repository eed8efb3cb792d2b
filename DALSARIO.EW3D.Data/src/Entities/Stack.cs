using System.Collections.Generic;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Entities
{
    /// <summary>A stacking of marked items, as converted from an older project.</summary>
    public class Stack
    {
        public List<StackItem> StackItems { get; } = new List<StackItem>();
    }

    public class StackItem
    {
        public string Mark { get; set; }
        public List<PointD> MarkPoints { get; set; }
        public double Percentage { get; set; }
        public string Type { get; set; }
    }
}
