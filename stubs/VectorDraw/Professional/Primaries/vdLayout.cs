// Stand-in for VectorDraw's layout (VectorDraw.Professional.vdPrimaries.vdLayout): model or paper
// space with its figures and view settings. The view keeps what is set; there is no screen, so a
// pixel is a drawing unit and zooming only moves the view centre and size.
// Own code written from the callers.
using System.Collections;
using System.Drawing;
using System.Linq;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.ActionUtility;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdPrimaries
{
    public partial class vdLayout : vdPrimary, INamedItem
    {
        public vdLayout()
        {
            Entities = new vdEntities { Owner = this };
            ActionUtility = new Utility(this);
        }

        public string Name { get; set; }
        public vdEntities Entities { get; }
        /// <summary>True for the document's model space.</summary>
        public bool IsModel => Document != null && ReferenceEquals(Document.Model, this);

        public Utility ActionUtility { get; }
        public Stack Actions { get; } = new Stack();
        public BaseAction ActiveAction { get; set; } = new BaseAction();
        public ActionWrapperRender ActiveActionRender { get; set; }
        public BaseAction OverAllActiveAction => ActiveAction;
        public Stack OverAllActiveActions => Actions;
        public bool FreezeActions { get; set; }
        public vdRender ActiveRender { get; set; } = new vdRender();
        public vdRender Render => ActiveRender;
        public vdViewport ActiveViewPort { get; set; }
        public vdPrint Printer { get; } = new vdPrint();
        public vdSectionClips Sections { get; } = new vdSectionClips();

        public Color BkColorEx { get; set; } = Color.White;
        public int CurveResolution { get; set; } = 64;
        public bool DisableShowPrinterPaper { get; set; }
        public int DisplayHeight { get; set; }
        public int DisplayWidth { get; set; }
        public Bitmap MemoryBitmap { get; set; }
        public Graphics MemoryGraphics { get; set; }
        public double FocalLength { get; set; }
        public double LensAngle { get; set; }
        public vdRender.VdConstPerspectiveMod PerspectiveMod { get; set; }
        public vdRender.Mode RenderMode { get; set; }
        public bool ShowHidenEdges { get; set; }
        public bool ShowUCSAxis { get; set; }
        public bool GridMode { get; set; }
        public double GridSpaceX { get; set; }
        public double GridSpaceY { get; set; }
        public bool OrthoMode { get; set; }
        public bool PolarTrack { get; set; }
        public double PolarTrackAngle { get; set; }
        public double SnapAngle { get; set; }
        public gPoint SnapBase { get; set; } = new gPoint();
        public vdRender.VdConstSnapIso SnapIso { get; set; }
        public bool SnapMode { get; set; }
        public double SnapSpaceX { get; set; }
        public double SnapSpaceY { get; set; }
        public vdRender.VdConstSnapStyle SnapStyle { get; set; }
        public VdConstSpaceMode SpaceMode { get; set; }
        public Box Limits { get; set; } = new Box();
        public double TwistAngle { get; set; }

        public gPoint ViewCenter { get; set; } = new gPoint();
        public Vector ViewDir { get; set; } = new Vector(0, 0, -1);
        public double ViewSize { get; set; } = 1.0;
        /// <summary>The size of a pixel in drawing units (one unit: there is no screen).</summary>
        public double PixelSize => 1.0;
        public Matrix World2ViewMatrix { get; set; } = new Matrix();
        public Matrix View2WorldMatrix => World2ViewMatrix.GetInvertion();
        public Matrix World2UserMatrix { get; set; } = new Matrix();
        public Matrix User2WorldMatrix => World2UserMatrix.GetInvertion();
        public Matrix Pixel2ViewMatrix => new Matrix();

        /// <summary>The box of the layout's visible figures.</summary>
        public Box GetExtents() => Entities.GetBoundingBox(true, false);

        /// <summary>The figures of the active viewport's model when one is active, else the layout's own.</summary>
        public vdEntities LayoutOrViewPortEntities() => ActiveViewPort != null && Document != null ? Document.Model.Entities : Entities;

        /// <summary>The snap points of the given modes that the layout's figures offer.</summary>
        public OsnapPoints GetOsnapPoints(Point pixel, int apertureSize, gPoint pickPoint, gPoint lastPoint, OsnapMode mode, vdRender render, bool onlyVisible)
        {
            var res = new OsnapPoints();
            var window = new Box(new gPoint(pixel.X - apertureSize, pixel.Y - apertureSize), new gPoint(pixel.X + apertureSize, pixel.Y + apertureSize));
            foreach (var fig in Entities.Where(f => !f.Deleted && (!onlyVisible || f.IsVisible())))
            {
                var box = fig.BoundingBox;
                if (box.IsEmpty || box.Left > window.Right || box.Right < window.Left || box.Bottom > window.Top || box.Top < window.Bottom) continue;
                fig.getOsnapPoints(World2ViewMatrix, mode, pickPoint, lastPoint, 8, res);
            }
            return res;
        }

        public void ZoomWindow(gPoint corner1, gPoint corner2)
        {
            var box = new Box(corner1, corner2);
            if (box.IsEmpty) return;
            ViewCenter = box.MidPoint;
            ViewSize = System.Math.Max(box.Height, box.Width);
        }

        public void ZoomExtents()
        {
            var box = GetExtents();
            if (!box.IsEmpty) ZoomWindow(box.Min, box.Max);
        }

        public void ZoomAll() => ZoomExtents();
        public void ZoomScale(double scale) { if (scale > 0) ViewSize /= scale; }
        /// <summary>
        /// This stub keeps no view history, so ZoomPrevious does nothing, whereas VectorDraw's
        /// ZoomPrevious goes back to the view before the last zoom.
        /// </summary>
        public void ZoomPrevious() { }
    }

    /// <summary>The settings that dimensions take.</summary>
    public class vdDimstyle : vdPrimary, INamedItem
    {
        public string Name { get; set; }
        public vdBlock ArrowBlock { get; set; }
        public double ArrowSize { get; set; } = 0.18;
        public short DecimalPrecision { get; set; } = 4;
        public string DiameterSymbol { get; set; } = "%%c";
        public short DimAdec { get; set; }
        public AUnits.AUnitType DimAunit { get; set; }
        public AUnits.AZeroSuppression DimaZin { get; set; }
        public LUnits.LZeroSuppression DimZin { get; set; }
        public LUnits.LUnitType DimLunit { get; set; }
        public vdColor DimLineColor { get; set; } = new vdColor();
        public vdColor ExtLineColor { get; set; } = new vdColor();
        public vdColor TextColor { get; set; } = new vdColor();
        public double DimTm { get; set; }
        public double DimTp { get; set; }
        public bool DimTol { get; set; }
        public double ExtLineDist1 { get; set; }
        public double ExtLineDist2 { get; set; }
        public bool ExtLineVisible { get; set; } = true;
        public bool LineIsInvisible { get; set; }
        public double LinearScaleFactor { get; set; } = 1.0;
        public string PostString { get; set; } = string.Empty;
        public double ScaleFactor { get; set; } = 1.0;
        public double TextDist { get; set; }
        public double TextHeight { get; set; } = 0.18;
        public VdConstDimTextHorRot TextHorRotation { get; set; }
        public VdConstDimTextMovement TextMovement { get; set; }
        public vdTextstyle TextStyle { get; set; }
        public VdConstDimTextVerJust TextVerJust { get; set; }
    }
}
