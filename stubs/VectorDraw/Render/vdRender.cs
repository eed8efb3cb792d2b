// Stand-in for VectorDraw's renderer (VectorDraw.Render.vdRender and its helpers): it keeps the view
// settings, pen and matrix stacks that the code pushes and pops, and draws nothing. There is no
// screen: a pixel is a drawing unit. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Render
{
    /// <summary>A render that reports view properties.</summary>
    public interface IvdRenderViewProperties { }

    public partial class vdRender : IvdRenderViewProperties
    {
        public enum DrawStatus { Successed, Halted, Interupted }
        public enum Mode { Wire2d, Shade }
        public enum DisplayMode { Normal, SelectionMode }
        public enum RenderingQualityMode { HighQuality }
        public enum HighLightFilter { }
        public enum VdConstSnapStyle { Standard }
        public enum VdConstSnapIso { SnapIsoPlaneLeft }
        public enum VdConstPerspectiveMod { PerspectOFF, PerspectON }
        [Flags]
        public enum PolylineFlag { }

        private readonly Stack<Matrix> matrices = new Stack<Matrix>();
        private vdGdiPenStyle penStyle = new vdGdiPenStyle();

        /// <summary>The render actually drawing (this one).</summary>
        public vdRender ActiveRender => this;
        public DrawStatus StatusDraw { get; set; } = DrawStatus.Successed;
        public bool Started { get; private set; }
        public bool IsPrinting => false;
        public bool IsBlackAndWhite { get; set; }
        public bool IsWire2d => RenderMode == Mode.Wire2d;
        public bool SupportLights => false;
        public bool SupportSectionClips => false;
        public vdRenderGlobalProperties GlobalProperties { get; set; } = new vdRenderGlobalProperties();
        public FLAG_ELEMENT_EX ElementFlagEx { get; set; }
        public DisplayMode Display { get; set; }
        public Mode RenderMode { get; set; }
        public VdConstPerspectiveMod PerspectiveMod { get; set; }
        public VdConstSnapIso SnapIso { get; set; }
        public VdConstSnapStyle SnapStyle { get; set; }
        public double SnapAngle { get; set; }
        public bool ShowHidenEdges { get; set; }
        public bool ShowUCSAxis { get; set; }
        public double FocalLength { get; set; }
        public double LensAngle { get; set; }
        public double TwistAngle { get; set; }
        public double VportScale { get; set; } = 1.0;
        public int CurveResolution { get; set; } = 64;
        public double CurveResPixelSize => PixelSize;
        public Color BkColor { get; set; } = Color.White;
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// This stub always gives 96, whereas VectorDraw reads the resolution of the device it
        /// draws on.
        /// </summary>
        public float DpiY => 96f;
        public Point UpperLeft { get; set; }
        public Point OwnerGraphicsOffset { get; set; }
        public Rectangle IvalidateRect { get; set; }
        public Bitmap MemoryBitmap { get; set; }
        /// <summary>
        /// This stub always gives null here, whereas VectorDraw gives the Graphics the render draws
        /// on.
        /// </summary>
        public Graphics graphics => null;
        public Box DrawingExtents { get; set; } = new Box();
        public vdRender LayoutRender { get; set; }
        public ClipLineObj ClipBounds { get; } = new ClipLineObj();
        public ClipRegion ClippingRegion { get; } = new ClipRegion();
        public vdGdiPenStyles Palette { get; } = new vdGdiPenStyles();

        public gPoint ViewCenter { get; set; } = new gPoint();
        public Vector ViewDir { get; set; } = new Vector(0, 0, -1);
        public double ViewSize { get; set; } = 1.0;
        /// <summary>Drawing units per pixel.</summary>
        public double PixelSize => 1.0;
        public Matrix View2PixelMatrix => new Matrix();
        public Matrix Pixel2ViewMatrix => new Matrix();
        public Matrix World2ViewMatrix { get; set; } = new Matrix();
        public Matrix View2Worldmatrix => World2ViewMatrix.GetInvertion();
        public Matrix World2Pixelmatrix => World2ViewMatrix * View2PixelMatrix;
        /// <summary>The matrix on top of the stack (object to view), the world one when none is pushed.</summary>
        public Matrix CurrentMatrix => matrices.Count > 0 ? matrices.Peek() : World2ViewMatrix;

        public vdGdiPenStyle PenStyle => penStyle;
        public vdGdiPenStyle LockPenStyle { get; set; }
        public Stack<vdGdiPenStyle> PenStyleStack { get; } = new Stack<vdGdiPenStyle>();
        public Stack<object> DrawFigureList { get; } = new Stack<object>();
        public Stack<HighLightFilter> highLightFilterStack { get; } = new Stack<HighLightFilter>();
        public Color SystemPenColor => penStyle.color;

        public void Init() { }
        public void InitTimer(bool enable) { }
        public void StartDraw(bool update) => Started = true;
        public void EndDraw() => Started = false;
        public void Lock() { }
        public void UnLock() { }
        public void Clear(Color color) => BkColor = color;
        /// <summary>No user input is waiting here.</summary>
        public bool IsMessageQueEmpty() => true;

        public void PushMatrix(Matrix m) => matrices.Push(m * CurrentMatrix);
        public void PopMatrix() { if (matrices.Count > 0) matrices.Pop(); }
        public void SetCurrentMatrix(Matrix m) { matrices.Clear(); matrices.Push(m); }
        public void PushToViewMatrix() => matrices.Push(World2ViewMatrix);

        public void PushPenstyle(vdGdiPenStyle pen)
        {
            PenStyleStack.Push(penStyle);
            penStyle = pen;
        }
        public void PushPenstyle(Color color, double width) => PushPenstyle(new vdGdiPenStyle(color, color.A) { PenWidth = width });
        /// <summary>
        /// This stub ignores the line type and pushes the pen with colour and width only, whereas
        /// VectorDraw applies the given line type to the pushed pen.
        /// </summary>
        public void PushPenstyle(Color color, double width, LineType lineType) => PushPenstyle(color, width);
        public void PopPenstyle() { if (PenStyleStack.Count > 0) penStyle = PenStyleStack.Pop(); }

        public GDIDraw.drawingMode GetMixMode() => mixMode;
        public GDIDraw.drawingMode SetMixMode(GDIDraw.drawingMode mode) { var old = mixMode; mixMode = mode; return old; }
        private GDIDraw.drawingMode mixMode;

        public gPoint WorldToView(gPoint pt) => World2ViewMatrix.Transform(pt);
        public gPoint ViewToRealWorldPoint(gPoint pt) => View2Worldmatrix.Transform(pt);
        public gPoint Pixel2View(Point pt) => Pixel2ViewMatrix.Transform(new gPoint(pt.X, pt.Y));
        public gPoint View2PixelD(gPoint pt) => View2PixelMatrix.Transform(pt);

        /// <summary>The view size that shows the whole box.</summary>
        public double GetFittingViewSize(Box box) => box.IsEmpty ? ViewSize : Math.Max(box.Height, box.Width * (Height > 0 ? (double)Height / Math.Max(1, Width) : 1.0));

        public void SelectTexture(bool checkRenderMode) { }

        // Drawing: nothing is drawn.
        public void DrawLine(vdFigure figure, gPoint p1, gPoint p2) { }
        public void DrawPoint(vdFigure figure, gPoint p) { }
        public void DrawPLine(vdFigure figure, gPoints points, double thickness, PolylineFlag flag) { }
        public void DrawPolygon(vdFigure figure, gPoints points, Vector extrusion, bool solid) { }
        public void DrawSolidPolygon(vdFigure figure, gPoints points) { }
        public void DrawBoundBox(vdFigure figure, Box box) { }
        public void DrawSolidBoundBox(vdFigure figure, Box box) { }
        public void DrawString(vdFigure figure, grTextStyle style, grTextStyleExtra extra, string text, Box box) { }
        public void DrawImage(object sender, ImageBind image, double width, double height) { }
        public void PixelLineDraw(gPoint p1, gPoint p2) { }
    }

    /// <summary>The render used while picking figures: each figure drawn is pushed on its list.</summary>
    public class RenderSelect : vdRender
    {
        public enum SelectingMode { OnePoint, CrossingWindow, Polygon, AllInvisible, LastEntity }
    }

    /// <summary>Render-wide settings: sizes of the cursor, pick box and snap box, and selection colours.</summary>
    public partial class vdRenderGlobalProperties : dbGlobalProperties
    {
        public int AxisSize { get; set; } = 10;
        public int CrossSize { get; set; } = 10;
        public int PickSize { get; set; } = 10;
        public int OsnapSize { get; set; } = 10;
        public Color SelectingCrossColor { get; set; }
        public Color SelectingWindowColor { get; set; }
    }

    public class dbGlobalProperties
    {
        [Flags]
        public enum OpenglFontOutlinesMode { None = 0, SolidFill = 1 }

        public OpenglFontOutlinesMode OpenglUseFontOutLines { get; set; }
    }

    [Flags]
    public enum FLAG_ELEMENT_EX { NONE = 0, ELEMENT_EX_OPENGL_USEWIRE = 1 }

    /// <summary>Raster operations.</summary>
    public class GDIDraw
    {
        public enum drawingMode { }
    }

    public class ClipRegion { }
    public partial class ClipLineObj { }

    /// <summary>An image handed to the render.</summary>
    public class ImageBind : IDisposable
    {
        public Image Image { get; set; }
        public void Dispose() { }
    }

    /// <summary>A line pattern for a pen.</summary>
    public class LineType { }
}
