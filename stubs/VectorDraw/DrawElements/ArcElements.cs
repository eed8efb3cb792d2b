// Stand-ins for VectorDraw's drawing-element base (VectorDraw.DrawElements.grElement) and arc
// element (grArc), and the hatch's per-element clipping operations: they keep what the code sets;
// drawing them does nothing. Own code written from the callers.
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Geometry.GpcWrapper;

namespace VectorDraw.DrawElements
{
    /// <summary>An element of a hatch boundary.</summary>
    public abstract class grElement
    {
    }

    public partial class grPLine : grElement
    {
    }

    /// <summary>An arc by centre, radius and start and end angles in radians.</summary>
    public class grArc : grElement
    {
        public grArc(gPoint center, double radius, double startAngle, double endAngle)
        {
            Center = center;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public gPoint Center { get; }
        public double Radius { get; }
        public double StartAngle { get; }
        public double EndAngle { get; }
    }

    public partial class grHatch
    {
        /// <summary>How each element, in the same order as Elements, combines with those before it.</summary>
        public vdArray<ClippingOperation> operationFlag { get; } = new vdArray<ClippingOperation>();
    }
}
