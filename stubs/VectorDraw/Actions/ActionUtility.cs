// Stand-in for VectorDraw's user-input helper of a document (VectorDraw.Professional.Actions
// ActionUtility): there is no user to pick points, type values or select figures, so every request
// fails and gives back nothing. Own code written from the callers.
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.Actions
{
    /// <summary>
    /// Every request here fails at once and gives back nothing, whereas VectorDraw's ActionUtility
    /// waits for the user to pick, type or select.
    /// </summary>
    public class ActionUtility : global::VectorDraw.Professional.ActionUtility.Utility
    {
        public ActionUtility(vdLayout layout) : base(layout) { }

        public StatusCode getUserPoint(out gPoint point) { point = null; return StatusCode.Failed; }
        public object getUserPoint() => null;
        public StatusCode getUserPointDCS(out gPoint point) { point = null; return StatusCode.Failed; }
        public StatusCode getUserRefPoint(gPoint reference, out gPoint point) { point = null; return StatusCode.Failed; }
        public object getUserRefPoint(gPoint reference) => null;
        public object getUserRefPointLine(gPoint reference) => null;
        public StatusCode getUserInt(out int value) { value = 0; return StatusCode.Failed; }
        public StatusCode getUserDouble(out double value) { value = 0; return StatusCode.Failed; }
        public string getUserString() => null;
        public object getUserAngle(gPoint reference) => null;
        public object getUserDist(gPoint reference) => null;
        public StatusCode getUserDynamicRot() => StatusCode.Failed;
        public StatusCode getUserEntity(out vdFigure figure, out gPoint point) { figure = null; point = null; return StatusCode.Failed; }
        public StatusCode getUserEntityIgnoreLockLayers(out vdFigure figure, out gPoint point) => getUserEntity(out figure, out point);
        public void getUserPan() { }
        public object getUserRect(gPoint corner) => null;
        public object getUserRect(gPoint corner, vdGdiPenStyle penStyle) => null;
        public StatusCode getUserRectViewCS(gPoint corner, out Box box) { box = null; return StatusCode.Failed; }
        public vdSelection getUserSelection() => null;
        public vdSelection getUserSelection(vdSelection selection) => null;
    }
}
