using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Interface;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using vdPolyline = VectorDraw.Professional.vdFigures.vdPolyline;
using vdFigure = VectorDraw.Professional.vdPrimaries.vdFigure;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Polyline wrapper; most hatch members give a default when HatchProperties is null, but
    /// HatchBlock, HatchScale, SolidFillTransparency and GetHatchPattern read it directly.
    /// </summary>
    public class VPolyline : VCurve, IEntityFill
    {
        public vdPolyline Me { get { return primary as vdPolyline; } }
        /// <summary>
        /// A polyline has no single center in this wrapper, so both get and set throw.
        /// </summary>
        public override Point3D Center
        {
            get { throw new System.NotSupportedException(); }
            set { throw new System.NotSupportedException(); }
        }

        #region Hatch pattern

        /// <summary>
        /// Gets the current hatch pattern associated with this entity
        /// </summary>
        /// <returns>current hatch pattern</returns>
        public VHatchPattern GetHatchPattern() { return new VHatchPattern(Me.HatchProperties.HatchPattern); }

        /// <summary>
        /// Gets the background color for this hatch.
        /// </summary>
        public vdColor BackColor { get { return (Me.HatchProperties == null) ? new vdColor(System.Drawing.Color.White) : Me.HatchProperties.FillBkColor; } }
        /// <summary>
        /// Gets or sets the background color for this hatch.
        /// </summary>
        public System.Drawing.Color BackSystemColor { get { return BackColor.SystemColor; } set { BackColor.FromSystemColor(value); } }

        /// <summary>
        /// Gets or sets the hatch rotation angle.
        /// </summary>
        public double HatchAngle
        {
            // Reads as 0 and ignores writes when there are no hatch properties.
            get { return (Me.HatchProperties == null) ? 0 : Me.HatchProperties.HatchAngle; }
            set { if (Me.HatchProperties != null) Me.HatchProperties.HatchAngle = value; }
        }

        /// <summary>
        /// Gets or sets the hatch color
        /// </summary>
        public System.Drawing.Color FillSystemColor { get { return FillColor.SystemColor; } set { FillColor.FromSystemColor(value); } }

        /// <summary>
        ///  Gets or sets the color index of the hatch.
        /// </summary>
        private int FillColorIndex { get { return (Me.HatchProperties == null) ? 0 : Me.HatchProperties.FillColor.OldColorIndex; } set { if (Me.HatchProperties != null) Me.HatchProperties.FillColor.OldColorIndex = (short)value; } }
        /// <summary>
        /// Gets or sets the color index of the hatch background.
        /// </summary>
        private int BackColorIndex { get { return (Me.HatchProperties == null) ? 0 : Me.HatchProperties.FillBkColor.OldColorIndex; } set { if (Me.HatchProperties != null) Me.HatchProperties.FillBkColor.OldColorIndex = (short)value; } }

        /// <summary>
        /// Gets or sets the hatch block name.
        /// </summary>
        public string HatchBlock { get { return Me.HatchProperties.HatchBlock.Name; } set { if (Me.HatchProperties != null) Me.HatchProperties.HatchBlock = Me.Document.Blocks.FindName(value); } }

        /// <summary>
        /// Gets or sets the scale of the hatch.
        /// </summary>
        public double HatchScale { get { return Me.HatchProperties.HatchScale; } set { if (Me.HatchProperties != null) Me.HatchProperties.HatchScale = value; } }

        /// <summary>
        /// Gets or sets the filling mode of the polyline or curve
        /// </summary>
        public FillModeConstant FillMode { get { return (Me.HatchProperties == null) ? FillModeConstant.None : (FillModeConstant)Me.HatchProperties.FillMode; } set { if (Me.HatchProperties != null) Me.HatchProperties.FillMode = (VectorDraw.Professional.Constants.VdConstFill)value; } }

        /// <summary>
        /// Storage of hatch color
        /// </summary>
        public vdColor FillColor { get { return (Me.HatchProperties != null) ? Me.HatchProperties.FillColor : new vdColor(); } }

        /// <summary>
        /// Gets or sets the transparency of the solid fill.
        /// </summary>
        public int SolidFillTransparency { get { return Me.HatchProperties.Solid2dTransparency; } set { if (Me.HatchProperties != null) Me.HatchProperties.Solid2dTransparency = (byte)value; } }

        #endregion

        /// <summary>
        /// The curve line end tangent (X.Y.Z).
        /// </summary>
        public Point3D EndTangent { get { return GeometryConvert.FromValue(Me.EndTangent); } set { Me.EndTangent = value.ToVector(); } }

        /// <summary>
        /// The curve line start tangent (X.Y.Z).
        /// </summary>
        public Point3D StartTangent { get { return GeometryConvert.FromValue(Me.StartTangent); } set { Me.StartTangent = value.ToVector(); } }

        /// <summary>
        /// Gets the vertexts of this polyline.
        /// </summary>
        public Vertexes VertexList { get { return Me.VertexList; } }
        /// <summary>
        /// Gets the weighted values for non uniform bsplines and nurbs.
        /// </summary>
        public DoubleArray Weights { get { return Me.Weights; } }
        public int VertexCount { get { return Me.VertexList.Count; } }
        /// <summary>
        /// The setter inserts a new vertex at idx instead of replacing the one there, so the vertex
        /// count grows by one.
        /// </summary>
        public Point3D this[int idx] { get { return GetPoint3DAt(idx); } set { InsertVertex(idx, value); } }

        /// <summary>
        /// Tests if current polyline has constant elevation or not.
        /// </summary>
        public bool Is2D { get { return Me.Is2D(); } }

        public vdEntities JoinEntities(vdSelection ent, double equality) { return Me.JoinEntities(ent, equality); }
        public bool JoinEntities(vdCurve ent, double equality) { return Me.JoinEntity(ent, equality); }

        public bool Clockwise { get { return Me.IsClockwise(); } }
        /// <summary>
        /// The flag is converted through int and short before the enum cast; flag values above the
        /// short range would be cut off.
        /// </summary>
        public PolylineFlagType Flag { get { return (PolylineFlagType)(short)(int)Me.Flag; } set { Me.Flag = (VectorDraw.Professional.Constants.VdConstPlineFlag)value; } }

        public PolylineSplineType Spline { get { return (PolylineSplineType)Me.SPlineFlag; } set { Me.SPlineFlag = (VectorDraw.Professional.Constants.VdConstSplineFlag)value; } }

        /// <summary>
        /// Reading gives a converted copy, so editing the list does nothing until it is assigned
        /// back, which replaces the whole vertex list.
        /// </summary>
        public List<Point3D> PointList { get { return Me.VertexList.ToPoint3D(); } set { Me.VertexList = value.ToValue(); } }

        
        public Point3D GetPoint3DAt(int idx) { return GeometryConvert.FromValue(Me.VertexList[idx]); }
        /// <summary>
        /// A 2D point is inserted with Z set to 0.
        /// </summary>
        public void InsertVertex(int idx, PointD vtx) { Me.InsertVertex(idx, new Vertex(vtx.X, vtx.Y, 0)); }
        public void SetHatchPattern(VHatchPattern pattern) { Me.HatchProperties.HatchPattern = pattern.Me; }

        public bool BulgeAtParam(double param, out double bulge, out double prevBulge) { return Me.BulgeAtParam(param, out bulge, out prevBulge); }
        public bool HasBulges { get { return Me.HasBulges(); } }
        public bool InsertPointAtParam(double param) { return Me.InsertPointAtParam(param); }
        public bool AppendVertex(PointD vtx) { return Me.AppendVertex(new Vertex(vtx.X, vtx.Y, 0)); }
        public bool AppendVertex(Point3D vtx) { return Me.AppendVertex(new Vertex(vtx.X, vtx.Y, vtx.Z)); }
        public void AppendVertices(List<Point3D> vtx)
        {
            // The engine's success result for each vertex is ignored, so a vertex it refuses is
            // skipped without notice.
            foreach (var vt in vtx)
                Me.AppendVertex(new Vertex(vt.X, vt.Y, vt.Z));
        }
        /// <summary>
        /// 2D points are raised to Z = 0 and appended through the Point3D overload.
        /// </summary>
        public void AppendVertices(List<PointD> vtx) { AppendVertices(vtx.Select(vt => new Point3D(vt.X, vt.Y, 0)).ToList()); }
        public void InsertVertex(int idx, Point3D vtx) { Me.InsertVertex(idx, new Vertex(vtx.X, vtx.Y, vtx.Z)); }
        public void FilletRadius(double radius) { Me.FilletRadius(radius); }
        public void FilletRadiusAtIndex(double radius, int idx) { Me.FilletRadiusAtIndex(radius, idx); }
        
        /// <summary>
        /// Gets the segment Index paired with a 2D point (X,Y).
        /// </summary>
        /// <param name="pt">point must be on segment and must have (x,y) values</param>
        /// <param name="equality">equality distance between curve and pt. Set -1 to have a default value.</param>
        /// <returns>-1 if failed other wise an integer value >= 0</returns>
        public int SegmentIndexFromPoint(Point3D pt, double equality) { return Me.SegmentIndexFromPoint(pt.ToGPoint(), equality); }
        public int SegmentIndexFromParam(double param) { return Me.SegmentIndexFromParam(param); }
        public void Reverse() { Me.Reverse(); }
        public bool Union(vdFigure polyline) { return Me.Union(polyline); }
        /// <summary>
        /// Builds a new wrapper on each call.
        /// </summary>
        public VHatchProperties HatchProperties { get { return new VHatchProperties(Me.HatchProperties); } }

        public VPolyline(vdPolyline m) : base(m) { }
    }
}
