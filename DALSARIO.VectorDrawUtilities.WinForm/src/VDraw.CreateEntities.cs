/*
 * Builds VectorDraw figures, dimensions, styles, layers and matrices, and returns each one inside
 * its matching V* wrapper type. Every parameterless factory constructs the raw vd object, attaches
 * it to Doc with SetUnRegisterDocument, then calls setDocumentDefaults; layers and matrices are
 * the exceptions and skip both steps. Each overload that takes coordinates, sizes or text first
 * calls its parameterless sibling and only then sets geometry through the wrapper, so attachment
 * and defaults always come before the caller's values. Nothing here adds the result to a layout,
 * block or collection; the caller must do that.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.Interface;
using System.Collections.Generic;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;


namespace DALSARIO.VectorDrawUtilities.WinForm
{
    public partial class VDraw : System.Windows.Forms.UserControl, IVDraw
    {
        /// <summary>
        /// Every figure factory keeps the same order: attach to Doc first, then
        /// setDocumentDefaults, which takes its defaults from that document. Swapping the two calls
        /// would read defaults before any document is set.
        /// </summary>
        public V3DFace Create3DFace() { V3DFace r = new V3DFace(new vd3DFace()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); return r; }
        public VArc CreateArc() { VArc r = new VArc(new vdArc()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); return r; }
        /// <summary>
        /// The arc overloads differ only in how the centre is given; the angles and radius pass
        /// through unchanged. The PointD overload below places the centre at z = 0.
        /// </summary>
        public VArc CreateArc(Point3D centre, double radi, double sa, double ea) { VArc r = this.CreateArc(); r.Center = centre; r.Radius = radi; r.StartAngle = sa; r.EndAngle = ea; return r; }
        public VArc CreateArc(PointD centre, double radi, double sa, double ea) { VArc r = this.CreateArc(); r.Center = new Point3D(centre.X, centre.Y, 0); r.Radius = radi; r.StartAngle = sa; r.EndAngle = ea; return r; }
        public VArc CreateArc(double cx, double cy, double cz, double radi, double sa, double ea) { VArc r = this.CreateArc(); r.Center = new Point3D(cx, cy, cz); r.Radius = radi; r.StartAngle = sa; r.EndAngle = ea; return r; }
        public VAttrib CreateAttrib() { VAttrib r = new VAttrib(new vdAttrib()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); return r; }
        public VBlock CreateBlock() { VBlock r = new VBlock(new vdBlock()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); return r; }
        /// <summary>
        /// The block is only named and positioned here; it is not registered in the document's
        /// block collection.
        /// </summary>
        public VBlock CreateBlock(string nama, Point3D orig) { VBlock r = CreateBlock(); r.Name = nama; r.Origin = orig; return r; }
        /// <summary>
        /// Closed shapes such as circles, ellipses, rectangles and polylines each get their own new
        /// vdHatchProperties, so fill settings can be set on the returned object straight away.
        /// </summary>
        public VCircle CreateCircle() { VCircle r = new VCircle(new vdCircle()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); r.Me.HatchProperties = new vdHatchProperties(); return r; }
        public VCircle CreateCircle(Point3D centerpt, double radi) { VCircle r = this.CreateCircle(); r.CentrePoint = centerpt; r.Radius = radi; return r; }
        public VCircle CreateCircle(PointD centerpt, double radi) { VCircle r = this.CreateCircle(); r.Center = new Point3D(centerpt.X, centerpt.Y, 0); r.Radius = radi; return r; }
        public VCircle CreateCircle(double cx, double cy, double cz, double radi) { VCircle r = this.CreateCircle(); r.CentrePoint = new Point3D(cx, cy, cz); r.Radius = radi; return r; }
        /// <summary>
        /// Derives the extension line distance from the segment: a line of length 50 gives 50 / 10
        /// = 5.
        /// </summary>
        public VDimension CreateDimAligned(LineD l1)
        {
            return this.CreateDimAligned(l1, l1.Length / 10);
        }
        public VDimension CreateDimAligned(LineD l1, double excludeScale)
        {
            // The midpoint is used as both line position and text position, so the dimension line
            // sits on the measured segment itself rather than offset from it.
            return this.CreateDimAligned(l1.StartPoint, l1.EndPoint, l1.MidPoint, excludeScale);
        }
        /// <summary>
        /// Returns a bare attached dimension with no type or points set; only the overloads below
        /// call it, and each of them fills those in.
        /// </summary>
        private VDimension CreateDimAligned()
        {
            VDimension r = new VDimension(new vdDimension());
            r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults();
            return r;
        }
        /// <summary>
        /// Arrow size and text height are both one tenth of the distance between the two points.
        /// For example, (0,0) to (30,40) gives a length of 50, so both become 5. Coincident points
        /// give 0 for both. The extrudeScale argument goes unchanged into ExtLineDist1.
        /// </summary>
        public VDimension CreateDimAligned(PointD Point1, PointD Point2, PointD LinePos, double extrudeScale)
        {
            VDimension dim = this.CreateDimAligned();
            dim.Me.dimType = VdConstDimType.dimAligned;
            dim.Me.DefPoint1 = GeometryConvert.ToGPoint(Point1);
            dim.Me.DefPoint2 = GeometryConvert.ToGPoint(Point2);
            dim.Me.LinePosition = GeometryConvert.ToGPoint(LinePos);
            dim.Me.TextPosition = GeometryConvert.ToGPoint(LinePos);
            dim.ExtLineDist1 = extrudeScale;
            dim.ArrowSize = new LineD(Point1, Point2).Length / 10;
            dim.TextHeight = dim.ArrowSize;
            return dim;
        }
        /// <summary>
        /// Same steps as the PointD version, but the Line3D length includes the z difference. For
        /// example, (0,0,0) to (0,0,10) gives an arrow size and text height of 1.
        /// </summary>
        public VDimension CreateDimAligned(Point3D Point1, Point3D Point2, Point3D LinePos, double extrudeScale)
        {
            VDimension dim = this.CreateDimAligned();
            dim.Me.dimType = VdConstDimType.dimAligned;
            dim.Me.DefPoint1 = GeometryConvert.ToGPoint(Point1);
            dim.Me.DefPoint2 = GeometryConvert.ToGPoint(Point2);
            dim.Me.LinePosition = GeometryConvert.ToGPoint(LinePos);
            dim.Me.TextPosition = GeometryConvert.ToGPoint(LinePos);
            dim.ExtLineDist1 = extrudeScale;
            dim.ArrowSize = new Line3D(Point1, Point2).Length / 10;
            dim.TextHeight = dim.ArrowSize;
            return dim;
        }
        public VDimStyle CreateDimStyle() { VDimStyle r = new VDimStyle(new vdDimstyle()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); return r; }
        public VEllipse CreateEllipse() { VEllipse r = new VEllipse(new vdEllipse()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); r.Me.HatchProperties = new vdHatchProperties(); return r; }
        /// <summary>
        /// The minor axis comes before the major axis in every ellipse overload. The overloads
        /// without an angle pass a MajorAngle of 0.
        /// </summary>
        public VEllipse CreateEllipse(PointD pt, double min, double maj, double angle) { VEllipse r = this.CreateEllipse(); r.Center = new Point3D(pt.X, pt.Y, 0); r.MinorAxis = min; r.MajorAxis = maj; r.MajorAngle = angle; return r; }
        public VEllipse CreateEllipse(PointD pt, double min, double maj) { return this.CreateEllipse(pt, min, maj, 0); }
        public VEllipse CreateEllipse(Point3D pt, double min, double maj, double angle) { VEllipse r = this.CreateEllipse(); r.Center = pt; r.MinorAxis = min; r.MajorAxis = maj; r.MajorAngle = angle; return r; }
        public VEllipse CreateEllipse(Point3D pt, double min, double maj) { return this.CreateEllipse(pt, min, maj, 0); }
        public VEllipse CreateEllipse(double x, double y, double z, double min, double maj) { return this.CreateEllipse(x, y, z, min, maj, 0); }
        public VEllipse CreateEllipse(double x, double y, double z, double min, double maj, double angle) { VEllipse r = this.CreateEllipse(); r.Center = new Point3D(x, y, z); r.MinorAxis = min; r.MajorAxis = maj; r.MajorAngle = angle; return r; }
        /// <summary>
        /// The cast to vdRect is how HatchProperties is reached on the image object.
        /// </summary>
        public VImage CreateImage() { VImage r = new VImage(new vdImage()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); ((vdRect)r.Me).HatchProperties = new vdHatchProperties(); return r; }
        /// <summary>
        /// The location becomes Center, so the image is positioned by its centre. The file name is
        /// stored on the image's definition rather than on the image itself.
        /// </summary>
        public VImage CreateImage(PointD location, double w, double h, string filename) { VImage r = this.CreateImage(); r.Center = new Point3D(location.X, location.Y, 0); r.Width = w; r.Height = h; r.ImageDefinition.FileName = filename; return r; }
        public VImage CreateImage(Point3D location, double w, double h, string filename) { VImage r = this.CreateImage(); r.Center = location; r.Width = w; r.Height = h; r.ImageDefinition.FileName = filename; return r; }
        public VInsert CreateInsert() { VInsert r = new VInsert(new vdInsert()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); return r; }
        /// <summary>
        /// BlockName is set first, and then Block.Update is called, so the insert works with the
        /// block that name resolves to.
        /// </summary>
        public VInsert CreateInsert(string blockname) { VInsert r = this.CreateInsert(); r.BlockName = blockname; r.Block.Update(); return r; }
        /// <summary>
        /// Unlike the figure factories, a layer is neither attached to Doc nor given document
        /// defaults here.
        /// </summary>
        public VLayer CreateLayer() { return new VLayer(new vdLayer()); }
        public VLayer CreateLayer(string nama) { VLayer r = this.CreateLayer(); r.Name = nama; return r; }
        public VLine CreateLine() { VLine r = new VLine(new vdLine()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); return r; }
        /// <summary>
        /// Reuses the Point3D or PointD overload that matches the line's endpoint type, so the z
        /// handling follows that overload.
        /// </summary>
        public VLine CreateLine(LineD line)
        {
            return this.CreateLine(line.StartPoint, line.EndPoint);
        }
        public VLine CreateLine(Point3D startpt, Point3D endpt) { VLine r = this.CreateLine(); r.StartPoint = startpt; r.EndPoint = endpt; return r; }
        public VLine CreateLine(PointD startpt, PointD endpt) { VLine r = this.CreateLine(); r.StartPoint = new Point3D(startpt.X, startpt.Y, 0); r.EndPoint = new Point3D(endpt.X, endpt.Y, 0); return r; }
        public VLine CreateLine(double sx, double sy, double sz, double ex, double ey, double ez) { VLine r = this.CreateLine(); r.StartPoint = new Point3D(sx, sy, sz); r.EndPoint = new Point3D(ex, ey, ez); return r; }
        /// <summary>
        /// This four-argument overload is the two-dimensional form: both ends get z = 0.
        /// </summary>
        public VLine CreateLine(double sx, double sy, double ex, double ey) { VLine r = this.CreateLine(); r.StartPoint = new Point3D(sx, sy, 0); r.EndPoint = new Point3D(ex, ey, 0); return r; }
        /// <summary>
        /// Wraps a new Matrix; no document is involved.
        /// </summary>
        public VMatrix CreateMatrix() { return new VMatrix(new Matrix()); }
        public VPoint CreatePoint() { VPoint r = new VPoint(new vdPoint()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); return r; }
        public VPointCloud CreatePointCloud() { VPointCloud r = new VPointCloud(new vdPointCloud()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); return r; }
        public VPoint CreatePoint(PointD point) { VPoint r = this.CreatePoint(); r.Center = new Point3D(point.X, point.Y, 0); return r; }
        /// <summary>
        /// The list is converted to gPoints and replaces the cloud's point collection as a whole;
        /// the cloud is not appended to.
        /// </summary>
        public VPointCloud CreatePointCloud(List<Point3D> pts) { VPointCloud r = this.CreatePointCloud(); r.Me.points = pts.ToGPoints(); return r; }
        public VPoint CreatePoint(Point3D point) { VPoint r = this.CreatePoint(); r.Center = point; return r; }
        public VPoint CreatePoint(double x, double y, double z) { VPoint r = this.CreatePoint(); r.Center = new Point3D(x, y, z); return r; }
        public VPoint CreatePoint(double x, double y) { return this.CreatePoint(x, y, 0); }
        public VPolyface CreatePolyface() { VPolyface r = new VPolyface(new vdPolyface()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); return r; }
        /// <summary>
        /// The parameterless hatch is filled solid. The vertex-based overloads below use a default
        /// vdHatchProperties instead.
        /// </summary>
        public VPolyhatch CreatePolyhatch() { VPolyhatch r = new VPolyhatch(new vdPolyhatch()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); r.Me.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid); return r; }
        /// <summary>
        /// Builds a single hatched polyline from the vertices, so only PolyCurves[0] exists to
        /// receive the combine mode. The mode is cast numerically to ClippingOperation, so each
        /// ClippingMode value must match the GpcWrapper value at the same number.
        /// </summary>
        public VPolyhatch CreatePolyhatch(ClippingMode CombineMode, PointD[] VertexArray)
        {
            VPolyhatch r = new VPolyhatch(vdPolyhatch.CreateHatchedPolyline(VertexArray.ToVertex())); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults();
            r.Me.HatchProperties = new vdHatchProperties();
            r.PolyCurves[0].Operation = (VectorDraw.Geometry.GpcWrapper.ClippingOperation)CombineMode;
            return r;
        }
        public VPolyhatch CreatePolyhatch(ClippingMode CombineMode, Point3D[] VertexArray)
        {
            VPolyhatch r = new VPolyhatch(vdPolyhatch.CreateHatchedPolyline(VertexArray.ToVertex())); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults();
            r.Me.HatchProperties = new vdHatchProperties();
            r.PolyCurves[0].Operation = (VectorDraw.Geometry.GpcWrapper.ClippingOperation)CombineMode;
            return r;
        }
        /// <summary>
        /// The int overloads cast any integer straight to ClippingOperation with no range check.
        /// </summary>
        public VPolyhatch CreatePolyhatch(int CombineMode, List<PointD> VertexArray)
        {
            VPolyhatch r = new VPolyhatch(vdPolyhatch.CreateHatchedPolyline(VertexArray.ToVertex())); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults();
            r.Me.HatchProperties = new vdHatchProperties();
            r.PolyCurves[0].Operation = (VectorDraw.Geometry.GpcWrapper.ClippingOperation)CombineMode;
            return r;
        }
        public VPolyhatch CreatePolyhatch(int CombineMode, List<Point3D> VertexArray)
        {
            VPolyhatch r = new VPolyhatch(vdPolyhatch.CreateHatchedPolyline(VertexArray.ToVertex())); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults();
            r.Me.HatchProperties = new vdHatchProperties();
            r.PolyCurves[0].Operation = (VectorDraw.Geometry.GpcWrapper.ClippingOperation)CombineMode;
            return r;
        }
        /// <summary>
        /// The polygon's vertices are read from its PointList.
        /// </summary>
        public VPolyhatch CreatePolyhatch(int CombineMode, PolygonD VertexArray)
        {
            VPolyhatch r = new VPolyhatch(vdPolyhatch.CreateHatchedPolyline(VertexArray.PointList.ToVertex())); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults();
            r.Me.HatchProperties = new vdHatchProperties();
            r.PolyCurves[0].Operation = (VectorDraw.Geometry.GpcWrapper.ClippingOperation)CombineMode;
            return r;
        }
        public VPolyline CreatePolyline() { VPolyline r = new VPolyline(new vdPolyline()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); r.Me.HatchProperties = new vdHatchProperties(); return r; }
        /// <summary>
        /// Sets the spline type and then the open or closed flag on a polyline that is otherwise
        /// empty; vertices are added by the caller.
        /// </summary>
        public VPolyline CreatePolyline(PolylineFlagType polygon, PolylineSplineType spline)
        {
            VPolyline r = this.CreatePolyline();
            r.Spline = spline;
            r.Flag = polygon;
            return r;
        }
        /// <summary>
        /// True maps to Closed and false to Open.
        /// </summary>
        public VPolyline CreatePolyline(bool polygon, PolylineSplineType spline)
        {
            return CreatePolyline(polygon ? PolylineFlagType.Closed : PolylineFlagType.Open, spline);
        }
        public VRectangle CreateRect() { VRectangle r = new VRectangle(new vdRect()); r.Me.SetUnRegisterDocument(Doc); r.Me.setDocumentDefaults(); r.Me.HatchProperties = new vdHatchProperties(); return r; }
        public VRectangle CreateRect(Point3D location, double w, double h, double rot) { VRectangle r = this.CreateRect(); r.Center = location; r.Width = w; r.Height = h; r.Rotation = rot; return r; }
        /// <summary>
        /// The PointD location reaches Center through an explicit conversion to Point3D.
        /// </summary>
        public VRectangle CreateRect(PointD location, double w, double h, double rot) { VRectangle r = this.CreateRect(); r.Center = (Point3D)location; r.Width = w; r.Height = h; r.Rotation = rot; return r; }
        /// <summary>
        /// Here, and in CreateText below, the vd object is attached and given defaults before it is
        /// wrapped, unlike the other factories, which wrap first and then configure through Me.
        /// </summary>
        public VMText CreateMText() { vdMText r = new vdMText(); r.SetUnRegisterDocument(Doc); r.setDocumentDefaults(); return new VMText(r); }
        public VText CreateText() { vdText r = new vdText(); r.SetUnRegisterDocument(Doc); r.setDocumentDefaults(); return new VText(r); }
        /// <summary>
        /// Text placed without an explicit height gets height 1 at z = 0.
        /// </summary>
        public VText CreateText(string TextString, double x, double y)
        {
            return this.CreateText(TextString, x, y, 1);
        }
        /// <summary>
        /// The position is written to Center, then the string, then the height, all on an already
        /// attached text object.
        /// </summary>
        public VText CreateText(string TextString, double x, double y, double height)
        {
            VText r = this.CreateText();
            r.Center = new Point3D(x, y, 0);
            r.Text = TextString;
            r.Height = height;
            return r;
        }
        /// <summary>
        /// Falls back to a height of 1, the same default as the coordinate overload.
        /// </summary>
        public VText CreateText(string TextString, PointD pt)
        {
            return this.CreateText(TextString, pt, 1);
        }
        /// <summary>
        /// The PointD position reaches Center through the same explicit conversion to Point3D used
        /// for rectangles.
        /// </summary>
        public VText CreateText(string TextString, PointD pt, double height)
        {
            VText r = this.CreateText();
            r.Center = (Point3D)pt;
            r.Text = TextString;
            r.Height = height;
            return r;
        }
        /// <summary>
        /// Falls back to a height of 1; the z coordinate of pt is kept.
        /// </summary>
        public VText CreateText(string TextString, Point3D pt)
        {
            return this.CreateText(TextString, pt, 1);

        }
        public VText CreateText(string TextString, Point3D pt, double height)
        {
            VText r = this.CreateText();
            r.Center = pt;
            r.Text = TextString;
            r.Height = height;
            return r;
        }
        /// <summary>
        /// Both PointD overloads lift the point to z = 0 and forward it to the Point3D version.
        /// This one passes a height of 1.
        /// </summary>
        public VMText CreateMText(string txtString, PointD pt)
        {
            return this.CreateMText(txtString, new Point3D(pt.X, pt.Y, 0), 1);
        }
        public VMText CreateMText(string txtString, PointD pt, double height)
        {
            return this.CreateMText(txtString, new Point3D(pt.X, pt.Y, 0), height);
        }
        /// <summary>
        /// Sets the centre, the text and the height on a freshly attached and defaulted MText, in
        /// that order.
        /// </summary>
        public VMText CreateMText(string txtString, Point3D pt, double height)
        {
            VMText r = this.CreateMText();
            r.Center = pt;
            r.Text = txtString;
            r.Height = height;
            return r;
        }

    }
}
