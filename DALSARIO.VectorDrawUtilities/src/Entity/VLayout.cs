/*
 * Wraps a vdLayout held by the VPrimary base and exposes its view, grid, snap, rendering and
 * action state through forwarding properties and zoom methods. Members read or write the
 * underlying layout directly, so the wrapper keeps no state of its own and any change lands on the
 * vdLayout itself. Points cross the boundary through GeometryConvert, turning this project's
 * Point3D into the library's gPoint or vector types and back. Library objects such as renders,
 * matrices, entities and action stacks are handed out unwrapped.
 */
using System.Drawing;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.ActionUtility;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;
using static VectorDraw.Professional.Constants.VdConstSpaceMode;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public sealed class VLayout : VPrimary
    {
        public VLayout(vdLayout l) : base(l) { }
        /// <summary>
        /// The as-cast yields null when the wrapped primary is not a vdLayout, so every member that
        /// goes through Me would then throw NullReferenceException.
        /// </summary>
        public vdLayout Me => primary as vdLayout;

        #region Property

        /// <summary>
        /// These action members are read-only here and pass the layout's values through without
        /// wrapping them.
        /// </summary>
        public System.Collections.Stack Actions => Me.Actions;
        public Utility ActionUtility => Me.ActionUtility;
        public BaseAction ActiveAction => Me.ActiveAction;
        public ActionWrapperRender ActiveActionRender => Me.ActiveActionRender;
        public vdRender ActiveRender => Me.ActiveRender;
        public vdViewport ActiveViewPort { get => Me.ActiveViewPort; set => Me.ActiveViewPort = value; }
        /// <summary>
        /// Read-only, and forwards to the library member BkColorEx under a longer name.
        /// </summary>
        public Color BackColorEx => Me.BkColorEx;
        public int CurveResolution { get => Me.CurveResolution; set => Me.CurveResolution = value; }
        public bool DisableShowPrinterPaper { get => Me.DisableShowPrinterPaper; set => Me.DisableShowPrinterPaper = value; }
        public int DisplayHeight => Me.DisplayHeight;
        public int DisplayWidth => Me.DisplayWidth;
        /// <summary>
        /// Taken from the base primary rather than through Me, so it does not depend on the as-cast
        /// succeeding.
        /// </summary>
        public vdDocument Document { get => primary.Document; }
        public vdEntities Entities => Me.Entities;
        public double FocalLength { get => Me.FocalLength; set => Me.FocalLength = value; }
        public bool FreezeActions => Me.FreezeActions;
        public bool GridMode { get => Me.GridMode; set => Me.GridMode = value; }
        public double GridSpaceX { get => Me.GridSpaceX; set => Me.GridSpaceX = value; }
        public double GridSpaceY { get => Me.GridSpaceY; set => Me.GridSpaceY = value; }
        public bool IsModel => Me.IsModel;
        public double LensAngle { get => Me.LensAngle; set => Me.LensAngle = value; }
        /// <summary>
        /// The Box comes straight from the library, unlike the Point3D properties, which are
        /// converted.
        /// </summary>
        public Box Limits => Me.Limits;
        public Bitmap MemoryBitmap => Me.MemoryBitmap;
        public Graphics MemoryGraphics => Me.MemoryGraphics;
        public string Name { get => Me.Name; set { Me.Name = value; } }
        public bool OrthoMode { get => Me.OrthoMode; set => Me.OrthoMode = value; }

        public BaseAction OverAllActiveAction => Me.OverAllActiveAction;
        public System.Collections.Stack OverAllActiveActions => Me.OverAllActiveActions;
        /// <summary>
        /// Forwards to the library member PerspectiveMod; the wrapper only renames it.
        /// </summary>
        public vdRender.VdConstPerspectiveMod PerspectiveMode { get => Me.PerspectiveMod; set => Me.PerspectiveMod = value; }
        /// <summary>
        /// Only World2UserMatrix and World2ViewMatrix below can be set; this and the other matrix
        /// properties are read-only in the wrapper.
        /// </summary>
        public Matrix Pixel2ViewMatrix => Me.Pixel2ViewMatrix;
        public double PixelSize => Me.PixelSize;

        public bool PolarTrack { get => Me.PolarTrack; set => Me.PolarTrack = value; }
        public double PolarTrackAngle { get => Me.PolarTrackAngle; set => Me.PolarTrackAngle = value; }
        public vdRender Render => Me.Render;
        public vdRender.Mode RenderMode { get => Me.RenderMode; set => Me.RenderMode = value; }
        public vdPrint Printer => Me.Printer;
        public vdSectionClips Sections => Me.Sections;
        public bool ShowHidenEdges { get => Me.ShowHidenEdges; set => Me.ShowHidenEdges = value; }
        public bool ShowUCSAxis { get => Me.ShowUCSAxis; set => Me.ShowUCSAxis = value; }
        public double SnapAngle { get => Me.SnapAngle; set => Me.SnapAngle = value; }
        /// <summary>
        /// Both directions go through GeometryConvert: from gPoint on read and to gPoint on write.
        /// </summary>
        public Point3D SnapBase { get => GeometryConvert.FromValue(Me.SnapBase); set => Me.SnapBase = GeometryConvert.ToGPoint(value); }
        public vdRender.VdConstSnapIso SnapIso { get => Me.SnapIso; set => Me.SnapIso = value; }
        public bool SnapMode { get => Me.SnapMode; set => Me.SnapMode = value; }
        public double SnapSpaceX { get => Me.SnapSpaceX; set => Me.SnapSpaceX = value; }
        public double SnapSpaceY { get => Me.SnapSpaceY; set => Me.SnapSpaceY = value; }
        public vdRender.VdConstSnapStyle SnapStyle { get => Me.SnapStyle; set => Me.SnapStyle = value; }
        public VectorDraw.Professional.Constants.VdConstSpaceMode SpaceMode { get => Me.SpaceMode; set => Me.SpaceMode = value; }
        public double TwistAngle => Me.TwistAngle;
        public Matrix User2WorldMatrix => Me.User2WorldMatrix;
        public Matrix View2WorldMatrix => Me.View2WorldMatrix;

        /// <summary>
        /// Gets or sets ViewCenter
        /// </summary>
        public Point3D ViewCenter { get => GeometryConvert.FromValue(Me.ViewCenter); set => Me.ViewCenter = GeometryConvert.ToGPoint(value); }

        /// <summary>
        /// Read-only here, like TwistAngle; the direction is converted to Point3D on every read.
        /// </summary>
        public Point3D ViewDir => GeometryConvert.FromValue(Me.ViewDir);
        public double ViewSize { get => Me.ViewSize; set => Me.ViewSize = value; }
        public Matrix World2UserMatrix { get => Me.World2UserMatrix; set => Me.World2UserMatrix = value; }
        public Matrix World2ViewMatrix { get => Me.World2ViewMatrix; set => Me.World2ViewMatrix = value; }

        #endregion

        #region Method

        /// <summary>
        /// Performs a ZoomAll() this method can by used also by  <see cref="ZoomScale( double )"/> ( scalefactor == 0.0)
        /// </summary>
        public void ZoomAll()
        {
            Me.ZoomAll();
        }

        /// <summary>
        /// Performs a ZoomExtents() 
        /// </summary>
        public void ZoomExtents()
        {
            Me.ZoomExtents();
        }

        /// <summary>
        /// Performs a ZoomPrevious() 
        /// </summary>
        public void ZoomPrevious()
        {
            // Takes no argument, so whatever earlier view it returns to is kept by the layout, not
            // by this wrapper.
            Me.ZoomPrevious();
        }


        /// <summary>
        /// Performs a ZoomScale ( double scalefactor ) if scalefactor is 0.0 it performs a ZoomAll()
        /// </summary>
        /// <param name="scalefactor">Scale factor of the zoom</param>
        public void ZoomScale(double scalefactor)
        {
            // The factor is passed unchanged; no range check is made here, so 0.0 and negative
            // values reach the layout as given.
            Me.ZoomScale(scalefactor);
        }

        /// <summary>
        /// Performs a ZoomWindow ( gPoint w1, gPoint w2 ), and if p1=p2=gPoint.origin performs a ZoomAll(). 
        /// </summary>
        /// <param name="w1">In WCS </param>
        /// <param name="w2">In WCS </param>
        public void ZoomWindow(Point3D w1, Point3D w2)
        {
            // Both WCS corners are converted to gPoint before forwarding, so the origin case named
            // above is judged on the converted values.
            Me.ZoomWindow(GeometryConvert.ToGPoint(w1), GeometryConvert.ToGPoint(w2));
        }
        #endregion
    }
}
