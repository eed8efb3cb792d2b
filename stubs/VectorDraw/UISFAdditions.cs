// Stand-in additions for VectorDraw that the WPF user interface (part 040) calls: the document
// interface (IvdDocument) and the reference-point action. Plain: an action waits for nothing and
// ends without a point.
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdObjects
{
    public interface IvdDocument
    {
        vdLayers Layers { get; }
        vdLayout Model { get; }
        void Redraw(bool doItNow);
    }

    public partial class vdDocument : IvdDocument
    {
        /// <summary>Drawing units, numbered as the INSUNITS header variable.</summary>
        public enum InsUnitsEnum { Undefined = 0, Inches = 1, Feet = 2, Miles = 3, Millimeters = 4, Centimeters = 5, Meters = 6, Kilometers = 7 }
    }
}

namespace VectorDraw.Actions
{
    public enum ValuePointCoordinateSystem { World, User, View }

    /// <summary>Asks the user for a point relative to a reference point.</summary>
    public class ActionGetRefPoint : BaseAction
    {
        public virtual bool HideRubberLine => false;
        public gPoint ReferencePoint { get; set; }
        public ValuePointCoordinateSystem ValuePointCS { get; set; }

        /// <summary>The picked point; null until one is picked.</summary>
        public object Value { get; protected set; }

        /// <summary>With no user to pick, the action ends at once without a point.</summary>
        public StatusCode WaitToFinish() => Value == null ? StatusCode.Failed : StatusCode.Succeeded;
    }
}
