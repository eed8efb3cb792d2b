// Stand-ins for VectorDraw (VectorDraw.Professional, VectorDraw.Geometry) that the report output
// part (028) calls: the dimension and text kinds as interfaces, the document's after-draw event, the point test
// of a box and the hatch pattern dialog. Own code written from the callers.
using System.Windows.Forms;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdFigures
{
    public partial interface IvdDimension
    {
        double ScaleFactor { get; set; }
        double LinearScaleFactor { get; set; }
        double Measurement { get; set; }
    }

    /// <summary>A single-line or multi-line text.</summary>
    public partial interface IvdTextCommon
    {
        VdConstHorJust HorJustify { get; set; }
        VdConstVerJust VerJustify { get; set; }
        Geometry.gPoint InsertionPoint { get; set; }
    }
}

namespace VectorDraw.Professional.vdObjects
{
    public partial class vdDocument
    {
        public delegate void DrawAfterEventHandler(object sender, vdRender render);

        /// <summary>Raised at the end of each drawing pass of the control showing the document.</summary>
        public event DrawAfterEventHandler OnDrawAfter;

        internal void RaiseDrawAfter(vdRender render) => OnDrawAfter?.Invoke(this, render);
    }
}

namespace VectorDraw.Geometry
{
    public partial class Box
    {
        /// <summary>True when the point lies inside the box or on its edge (in x and y).</summary>
        public bool PointInBox(gPoint point) =>
            point.x >= Left && point.x <= Right && point.y >= Bottom && point.y <= Top;
    }
}

namespace VectorDraw.Professional.Dialogs
{
    /// <summary>The hatch pattern picker; there is no screen, so it is cancelled.</summary>
    public partial class GetHatchPatternsDialog
    {
        /// <summary>The pattern picked, null when the dialog was cancelled.</summary>
        public vdHatchPattern finalSelected { get; private set; }

        public static GetHatchPatternsDialog Show(vdDocument document, IWin32Window owner, vdHatchPattern selected) => new GetHatchPatternsDialog();
    }
}
