/*
 * Builds and edits the drawing contents of a VectorDraw block through one wrapper class. Most Add
 * methods follow the same path: inputs given as PointD, Point3D, shapes from the geometry library
 * or raw coordinates are turned into gPoint values by GeometryConvert.ToGPoint or the gPoint
 * constructor. A new native figure is bound to the block's document, gets that document's
 * defaults, receives the explicit values and is appended to the block's Entities. The figure is
 * then returned inside its matching V-wrapper. The only shared state is the wrapped block reached
 * through Me, together with its Document and Entities. Removal, reordering and swapping act on the
 * native figure held in a VGeometry's m_figure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Wraps a vdBlock. Each Add method creates a figure, binds it to the block's document without
    /// registering it, applies the document defaults and appends it to Entities. A failure is
    /// caught and returned as null (or false for bool results).
    /// </summary>
    public sealed class VBlock : VPrimary
    {

        /// <summary>
        /// Passes the block to the VPrimary base; Me reads it back by casting the base's primary
        /// field to vdBlock.
        /// </summary>
        public VBlock(vdBlock b) : base(b) { }
        /// <summary>
        /// Reads and writes the name of the wrapped block.
        /// </summary>
        public string Name
        {
            // Reads Me.Name directly, so if the primary is not a vdBlock, Me is null and this
            // getter throws a NullReferenceException that nothing here catches.
            get => Me.Name;
            // For example, a block named "A" set to "B" becomes "B", and setting "B" again makes
            // no call to the block. A block named "_Default" keeps that name whatever value is
            // assigned.
            set
            {
                // A block named "_Default" is never renamed. Setting the name it already has does
                // nothing.
                if (Me.Name != value && Me.Name != "_Default")
                {
                    Me.Name = value;
                }
            }
        }
        /// <summary>
        /// Hides the base member and returns the primary cast to vdBlock. The result is null if the
        /// primary is not a block.
        /// </summary>
        public new vdBlock Me
        {
            // The as cast yields null instead of throwing. Add methods that read Me inside a try
            // turn the resulting NullReferenceException into a null or false result, while Name,
            // Count, Entities and Origin let it reach the caller.
            get => primary as vdBlock;
        }
        /// <summary>
        /// Counts only the block's own entities.
        /// </summary>
        public int Count { get => Me.Entities.Count; }
        /// <summary>
        /// Wraps the figure at the given index in its matching geometry wrapper. An index outside
        /// 0..Count-1 is not caught here.
        /// </summary>
        public VGeometry this[int index]
        {
            get
            {
                // The index is passed straight to Entities, and VDrawConvert.FromVdFigure chooses
                // the wrapper type from the native figure found there.
                return VDrawConvert.FromVdFigure(Me.Entities[index]);
            }
        }
        /// <summary>
        /// Exposes the block's native collection, so callers can add or remove figures directly
        /// without the binding and defaults the Add helpers apply.
        /// </summary>
        public vdEntities Entities { get => Me.Entities; }
        /// <summary>
        /// Converts between the geometry library's point and the block's gPoint origin on every get
        /// and set.
        /// </summary>
        public Point3D Origin
        {
            get => GeometryConvert.FromValue(Me.Origin);
            // The incoming point is converted before assignment, and the getter converts back with
            // FromValue, so a set followed by a get passes through both conversions.
            set => Me.Origin = GeometryConvert.ToGPoint(value);
        }

        /// <summary>
        /// Reloads the block as an external reference through the block's own routine.
        /// </summary>
        public void XRefReload() => Me.XrefReLoad();
        #region 建立圖元
        /// <summary>
        /// The default extrusion is a tenth of the line length. A zero-length line gives an
        /// extrusion of 0.
        /// </summary>
        public VDimension AddDimAligned(LineD line) => AddDimAligned(line, line.Length / 10);
        /// <summary>
        /// Passes the line's start and end points to the two-point overload together with the
        /// caller's extrusion, so the default of a tenth of the length is skipped.
        /// </summary>
        public VDimension AddDimAligned(LineD line, double extrudeScale) => AddDimAligned(line.StartPoint, line.EndPoint, extrudeScale);
        /// <summary>
        /// The arc is appended to Entities before its centre, radius and angles are set, so it is
        /// already in the block while these change.
        /// </summary>
        public VArc AddArc(PointD Centre, double Radius, double StartAngle, double EndAngle)
        {
            try
            {
                // A fresh native arc is created on every call; nothing is shared between arcs
                // added by separate calls.
                vdArc a = new vdArc();
                // The block's document is attached first, so the defaults applied on the next line
                // come from this block's document.
                a.SetUnRegisterDocument(Me.Document);
                // Defaults go in before the explicit setters, so every value set below replaces
                // any default for the same property.
                a.setDocumentDefaults();
                Me.Entities.AddItem(a);
                // The 2D centre is converted by ToGPoint before being assigned to the native arc.
                a.Center = GeometryConvert.ToGPoint(Centre);
                a.Radius = Radius;
                // Start and end angles are passed through unchanged. No unit conversion or
                // normalisation happens in this method.
                a.StartAngle = StartAngle;
                a.EndAngle = EndAngle;
                // The returned wrapper holds the arc that is now in Entities, so later edits
                // through it change the figure inside the block.
                return new VArc(a);
            }
            catch (System.Exception) { }
            // Reached only after an exception. Because the arc joined Entities before its geometry
            // was set, a setter that throws can leave the partly set arc in the block while null
            // is returned.
            return null;
        }
        /// <summary>
        /// Same order of steps as the PointD overload: the arc joins the block before its geometry
        /// is set, with a Point3D centre converted by ToGPoint.
        /// </summary>
        public VArc AddArc(Point3D Centre, double Radius, double StartAngle, double EndAngle)
        {
            try
            {
                vdArc a = new vdArc();
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                Me.Entities.AddItem(a);
                a.Center = GeometryConvert.ToGPoint(Centre);
                a.Radius = Radius;
                a.StartAngle = StartAngle;
                a.EndAngle = EndAngle;
                return new VArc(a);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Builds the centre from the three coordinates with the gPoint constructor instead of
        /// GeometryConvert.
        /// </summary>
        public VArc AddArc(double X, double Y, double Z, double Radius, double StartAngle, double EndAngle)
        {
            try
            {
                vdArc a = new vdArc();
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                Me.Entities.AddItem(a);
                // With the arc already in Entities, a failure from here on leaves it in the block
                // and the method returns null.
                a.Center = new gPoint(X, Y, Z);
                a.Radius = Radius;
                a.StartAngle = StartAngle;
                a.EndAngle = EndAngle;
                return new VArc(a);
            }
            catch (System.Exception) { }
            return null;
        }

        /// <summary>
        /// The 2D overload places the centre at z = 0 through the two-argument gPoint.
        /// </summary>
        public VArc AddArc(double X, double Y, double Radius, double StartAngle, double EndAngle)
        {
            // Unlike the other arc overloads, this one assigns new hatch properties before the arc
            // is added.
            try
            {
                vdArc a = new vdArc();
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                // This is the only arc overload that replaces the hatch properties; the others
                // keep whatever setDocumentDefaults left.
                a.HatchProperties = new vdHatchProperties();
                Me.Entities.AddItem(a);
                a.Center = new gPoint(X, Y);
                a.Radius = Radius;
                a.StartAngle = StartAngle;
                a.EndAngle = EndAngle;
                return new VArc(a);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Forwards a height of 0, which the full overload treats as keeping the document's default
        /// height.
        /// </summary>
        public VAttrib AddAttrib(bool InVisibleMode, string Tag, string value, PointD InsPoint) => AddAttrib(InVisibleMode, Tag, value, InsPoint, 0);
        /// <summary>
        /// Height 0, as passed by the overloads without a height, keeps the document's default height. The attribute is
        /// already in the block before its tag, value and position are set.
        /// </summary>
        public VAttrib AddAttrib(bool InVisibleMode, string Tag, string value, PointD InsPoint, double Height)
        {
            try
            {
                // A new native attribute for each call, bound to this block's document on the next
                // line.
                vdAttrib a = new vdAttrib();
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                Me.Entities.AddItem(a);
                // The caller's visibility mode is copied unchanged onto the attribute.
                a.InVisibleMode = InVisibleMode;
                // Tag and value strings are stored as given. Nothing here checks for empty, null
                // or duplicate tags within the block.
                a.TagString = Tag;
                a.ValueString = value;
                a.InsertionPoint = GeometryConvert.ToGPoint(InsPoint);
                // For example, a Height of 2.5 replaces the default, while 0 skips the assignment.
                // A negative height is passed on as it is.
                if (Height != 0) a.Height = Height;
                return a == null ? null : new VAttrib(a);
            }
            catch (System.Exception) { }
            // Reached only after an exception; the attribute may already be in Entities, since it
            // was added before its tag, value and position were set.
            return null;
        }
        /// <summary>
        /// Point3D form of the default-height overload; it forwards a height of 0 so the document
        /// height stays.
        /// </summary>
        public VAttrib AddAttrib(bool InVisibleMode, string Tag, string value, Geometry.Point3D InsPoint) => AddAttrib(InVisibleMode, Tag, value, InsPoint, 0);
        /// <summary>
        /// Same steps as the PointD overload, with the insertion point converted from a Point3D.
        /// </summary>
        public VAttrib AddAttrib(bool InVisibleMode, string Tag, string value, Point3D InsPoint, double Height)
        {
            try
            {
                vdAttrib a = new vdAttrib();
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                Me.Entities.AddItem(a);
                a.InVisibleMode = InVisibleMode;
                a.TagString = Tag;
                a.ValueString = value;
                a.InsertionPoint = GeometryConvert.ToGPoint(InsPoint);
                if (Height != 0) a.Height = Height;
                return a == null ? null : new VAttrib(a);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Coordinate form of the default-height overload; it forwards 0 as the height.
        /// </summary>
        public VAttrib AddAttrib(bool InVisibleMode, string Tag, string value, double X, double Y, double Z) => AddAttrib(InVisibleMode, Tag, value, X, Y, Z, 0);
        /// <summary>
        /// Builds the insertion point from X, Y and Z with the gPoint constructor. The rest matches
        /// the point overloads, including the zero-height rule.
        /// </summary>
        public VAttrib AddAttrib(bool InVisibleMode, string Tag, string value, double X, double Y, double Z, double Height)
        {
            try
            {
                vdAttrib a = new vdAttrib();
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                Me.Entities.AddItem(a);
                a.InVisibleMode = InVisibleMode;
                a.TagString = Tag;
                a.ValueString = value;
                a.InsertionPoint = new gPoint(X, Y, Z);
                if (Height != 0) a.Height = Height;
                return a == null ? null : new VAttrib(a);

            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Unlike the arc and attribute methods, every property is set before the circle is
        /// appended. If a setter throws, nothing is added to the block.
        /// </summary>
        public VCircle AddCircle(Point3D Centre, double Radius)
        {
            {
                try
                {
                    // A new circle for each call, configured completely before it reaches the
                    // block.
                    vdCircle a = new vdCircle();
                    if (a == null) return null;
                    a.SetUnRegisterDocument(Me.Document);
                    a.setDocumentDefaults();
                    // Fresh hatch properties replace any the document defaults provided.
                    a.HatchProperties = new vdHatchProperties();
                    // Radius is assigned before the centre. Neither a zero nor a negative radius
                    // is rejected here.
                    a.Radius = Radius;
                    a.Center = GeometryConvert.ToGPoint(Centre);
                    // The circle is appended only after every setter has succeeded, so an
                    // exception above leaves Entities unchanged.
                    Me.Entities.AddItem(a);
                    return new VCircle(a);
                }
                catch (System.Exception) { return null; }
            }
        }
        /// <summary>
        /// Same steps as the Point3D overload, with a 2D centre converted by ToGPoint.
        /// </summary>
        public VCircle AddCircle(PointD Centre, double Radius)
        {
            try
            {
                vdCircle a = new vdCircle();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                a.HatchProperties = new vdHatchProperties();
                a.Radius = Radius;
                a.Center = GeometryConvert.ToGPoint(Centre);
                Me.Entities.AddItem(a);
                return new VCircle(a);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Coordinate overload; the centre is built directly as gPoint(X, Y, Z), and the circle is
        /// appended last as in the other circle methods.
        /// </summary>
        public VCircle AddCircle(double X, double Y, double Z, double Radius)
        {
            try
            {
                vdCircle a = new vdCircle();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                a.HatchProperties = new vdHatchProperties();
                a.Radius = Radius;
                a.Center = new gPoint(X, Y, Z);
                Me.Entities.AddItem(a);
                return new VCircle(a);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// All values are set before appending. If a setter throws, the block stays unchanged.
        /// </summary>
        public VEllipse AddEllipse(Point3D Centre, double MajorLength, double MinorLength)
        {
            try
            {
                vdEllipse a = new vdEllipse();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                // Fresh hatch properties replace the defaults before the geometry is set.
                a.HatchProperties = new vdHatchProperties();
                a.Center = GeometryConvert.ToGPoint(Centre);
                // Major and minor lengths are taken as given. Nothing checks that the major length
                // is the larger one or that either is positive.
                a.MajorLength = MajorLength;
                a.MinorLength = MinorLength;
                // Appended last, so a failure in any setter above returns null without touching
                // the block.
                Me.Entities.AddItem(a);
                return new VEllipse(a);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Same steps as the Point3D overload, with a 2D centre.
        /// </summary>
        public VEllipse AddEllipse(PointD Centre, double MajorLength, double MinorLength)
        {
            try
            {
                vdEllipse a = new vdEllipse();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                a.HatchProperties = new vdHatchProperties();
                a.Center = GeometryConvert.ToGPoint(Centre);
                a.MajorLength = MajorLength;
                a.MinorLength = MinorLength;
                Me.Entities.AddItem(a);
                return new VEllipse(a);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Builds the centre from three coordinates with the gPoint constructor; everything else
        /// matches the other ellipse overloads.
        /// </summary>
        public VEllipse AddEllipse(double X, double Y, double Z, double MajorLength, double MinorLength)
        {
            try
            {
                vdEllipse a = new vdEllipse();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                a.HatchProperties = new vdHatchProperties();
                a.Center = new gPoint(X, Y, Z);
                a.MajorLength = MajorLength;
                a.MinorLength = MinorLength;
                Me.Entities.AddItem(a);
                return new VEllipse(a);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// The image file name is written into the image's own definition before the image is added
        /// to the block.
        /// </summary>
        public VImage AddImage(string FileName, PointD InsPoint, double Scale)
        {
            try
            {
                vdImage i = new vdImage();
                if (i == null) return null;
                i.SetUnRegisterDocument(Me.Document);
                i.setDocumentDefaults();
                i.HatchProperties = new vdHatchProperties();
                // The insertion point is converted from the 2D point before the scale and file
                // name are set.
                i.InsertionPoint = GeometryConvert.ToGPoint(InsPoint);
                // The scale factor is stored unchanged. A zero or negative value is not rejected
                // here.
                i.ImageScale = Scale;
                i.ImageDefinition.FileName = FileName;
                // The image joins the block only after its definition has its file name, so a
                // failure above leaves the block unchanged.
                Me.Entities.AddItem(i);
                return new VImage(i);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Same steps as the PointD overload, with a Point3D insertion point.
        /// </summary>
        public VImage AddImage(string FileName, Point3D InsPoint, double Scale)
        {
            try
            {
                vdImage i = new vdImage();
                if (i == null) return null;
                i.SetUnRegisterDocument(Me.Document);
                i.setDocumentDefaults();
                i.HatchProperties = new vdHatchProperties();
                i.InsertionPoint = GeometryConvert.ToGPoint(InsPoint);
                i.ImageScale = Scale;
                i.ImageDefinition.FileName = FileName;
                Me.Entities.AddItem(i);
                return new VImage(i);
            }
            catch (System.Exception) { return null; }

        }
        /// <summary>
        /// Coordinate overload. It builds the insertion point with the gPoint constructor, sets the
        /// scale and file name, and appends the image last.
        /// </summary>
        public VImage AddImage(string FileName, double X, double Y, double Z, double Scale)
        {
            try
            {
                vdImage i = new vdImage();
                i.SetUnRegisterDocument(Me.Document);
                i.setDocumentDefaults();
                i.HatchProperties = new vdHatchProperties();
                i.InsertionPoint = new gPoint(X, Y, Z);
                i.ImageScale = Scale;
                i.ImageDefinition.FileName = FileName;
                Me.Entities.AddItem(i);
                return new VImage(i);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Passes the 2D line's two endpoints to the matching two-point overload.
        /// </summary>
        public VLine AddLine(LineD line) =>AddLine(line.StartPoint, line.EndPoint);
        /// <summary>
        /// Passes the 3D line's two endpoints to the Point3D overload.
        /// </summary>
        public VLine AddLine(Line3D line) => AddLine(line.StartPoint, line.EndPoint);
        /// <summary>
        /// The endpoints are converted and set before the line joins the block.
        /// </summary>
        public VLine AddLine(Point3D StaPoint, Point3D EndPoint)
        {
            try
            {
                vdLine l = new vdLine();
                if (l == null) return null;
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                // The start and end points are converted separately. Equal points are not
                // rejected, so a zero-length line can be added.
                l.StartPoint = GeometryConvert.ToGPoint(StaPoint);
                l.EndPoint = GeometryConvert.ToGPoint(EndPoint);
                // Appended only after both endpoints are set, so a failed conversion adds nothing.
                Me.Entities.AddItem(l);
                return new VLine(l);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Same as the Point3D overload but with 2D endpoints converted by ToGPoint.
        /// </summary>
        public VLine AddLine(PointD StaPoint, PointD EndPoint)
        {
            try
            {
                vdLine l = new vdLine();
                if (l == null) return null;
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                l.StartPoint = GeometryConvert.ToGPoint(StaPoint);
                l.EndPoint = GeometryConvert.ToGPoint(EndPoint);
                Me.Entities.AddItem(l);
                return new VLine(l);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// The 2D overload builds both endpoints with the two-argument gPoint.
        /// </summary>
        public VLine AddLine(double X1, double Y1, double X2, double Y2)
        {
            try
            {
                vdLine l = new vdLine();
                if (l == null) return null;
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                l.StartPoint = new gPoint(X1, Y1);
                l.EndPoint = new gPoint(X2, Y2);
                Me.Entities.AddItem(l);
                return new VLine(l);
            }
            catch (System.Exception) { }
            return null;
        }

        /// <summary>
        /// Creates a point figure at the given location.
        /// </summary>
        public VPoint AddPoint(Point3D Point)
        {
            try
            {
                vdPoint p = new vdPoint();
                if (p == null) return null;
                p.SetUnRegisterDocument(Me.Document);
                p.setDocumentDefaults();
                // The location is converted and assigned before the point joins the block.
                p.InsertionPoint = GeometryConvert.ToGPoint(Point);
                // Added last, so a failure while setting the location leaves Entities unchanged.
                Me.Entities.AddItem(p);
                return new VPoint(p);
            }
            catch (System.Exception) { return null; }
        }

        /// <summary>
        /// Same steps as the Point3D overload, with a 2D location.
        /// </summary>
        public VPoint AddPoint(PointD Point)
        {
            try
            {
                vdPoint p = new vdPoint();
                if (p == null) return null;
                p.SetUnRegisterDocument(Me.Document);
                p.setDocumentDefaults();
                p.InsertionPoint = GeometryConvert.ToGPoint(Point);
                Me.Entities.AddItem(p);
                return new VPoint(p);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Coordinate overload; the location is built directly as gPoint(X, Y, Z).
        /// </summary>
        public VPoint AddPoint(double X, double Y, double Z)
        {
            try
            {
                vdPoint p = new vdPoint();
                if (p == null) return null;
                p.SetUnRegisterDocument(Me.Document);
                p.setDocumentDefaults();
                p.InsertionPoint = new gPoint(X, Y, Z);
                Me.Entities.AddItem(p);
                return new VPoint(p);
            }
            catch (System.Exception) { return null; }
        }

        /// <summary>
        /// 建立封閉集合圖
        /// </summary>
        public VPolyline AddPolygon(List<PointD> ptlist)
        {
            // This check runs outside the try. An empty or one-point list returns null before any
            // figure is made, and a null list throws to the caller.
            if (ptlist.Count < 2) return null;
            try
            {
                vdPolyline l = new vdPolyline();
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                // Fresh hatch properties replace the defaults, as in the other polygon overloads.
                l.HatchProperties = new vdHatchProperties();
                foreach (PointD p in ptlist)
                {
                    // Points are appended in list order, so the vertex order follows the caller's
                    // list.
                    l.VertexList.Add(GeometryConvert.ToGPoint(p));
                }
                // This overload also appends the first point again at the end, so three input
                // points become four vertices.
                l.VertexList.Add(GeometryConvert.ToGPoint(ptlist.First()));
                // The close flag is set on top of the repeated first point. Closure therefore
                // comes both from the extra vertex and from the flag.
                l.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
                // Added only after all vertices and the flag are set, so a failing conversion
                // leaves the block unchanged.
                Me.Entities.AddItem(l);
                return new VPolyline(l);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// 建立封閉集合圖
        /// </summary>
        public VPolyline AddPolygon(List<Point3D> ptlist)
        {
            // Fewer than two points returns null before any figure is created. A null list throws
            // here, outside the try.
            if (ptlist.Count < 2) return null;
            try
            {
                vdPolyline l = new vdPolyline();
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                l.HatchProperties = new vdHatchProperties();
                foreach (Point3D p in ptlist)
                {
                    // Unlike the PointD list overload, the first point is not repeated. For
                    // example, three input points give three vertices, and closure comes only from
                    // the flag.
                    l.VertexList.Add(GeometryConvert.ToGPoint(p));
                }
                l.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
                Me.Entities.AddItem(l);
                return new VPolyline(l);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// 建立封閉集合圖
        /// </summary>
        public VPolyline AddPolygon(PolygonD poly)
        {
            // Has no minimum-count check, so a polygon with one point or none still produces a
            // closed polyline. A null polygon throws inside the try and gives null.
            try
            {
                vdPolyline l = new vdPolyline();
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                l.HatchProperties = new vdHatchProperties();
                // Reads the polygon's PointList in order and converts each point; the first point
                // is not appended again.
                foreach (PointD p in poly.PointList)
                {
                    l.VertexList.Add(GeometryConvert.ToGPoint(p));
                }
                l.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
                Me.Entities.AddItem(l);
                return new VPolyline(l);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// 建立封閉集合圖
        /// </summary>
        public VPolyline AddPolygon(Polygon3D poly)
        {
            // Same as the PolygonD overload, but it reads the 3D polygon's PtList.
            try
            {
                vdPolyline l = new vdPolyline();
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                l.HatchProperties = new vdHatchProperties();
                foreach (Point3D p in poly.PtList)
                {
                    l.VertexList.Add(GeometryConvert.ToGPoint(p));
                }
                l.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
                Me.Entities.AddItem(l);
                return new VPolyline(l);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// 建立封閉集合圖
        /// </summary>
        public VPolyline AddPolygon(params PointD[] h)
        {
            // Called with no arguments, the params array is empty and the result is null. An
            // explicit null array throws here, outside the try.
            if (h.Length < 2) return null;
            try
            {
                vdPolyline l = new vdPolyline();
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                l.HatchProperties = new vdHatchProperties();
                foreach (PointD p in h)
                {
                    // Each point is converted in argument order. No extra closing vertex is added;
                    // the flag below closes the shape.
                    l.VertexList.Add(GeometryConvert.ToGPoint(p));
                }
                l.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
                Me.Entities.AddItem(l);
                return new VPolyline(l);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// 建立封閉集合圖
        /// </summary>
        public VPolyline AddPolygon(params Point3D[] h)
        {
            // Same as the PointD params overload, for 3D points: at least two points, no repeated
            // first vertex, closed by the flag.
            if (h.Length < 2) return null;
            try
            {
                vdPolyline l = new vdPolyline();
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                l.HatchProperties = new vdHatchProperties();
                foreach (Point3D p in h)
                {
                    l.VertexList.Add(GeometryConvert.ToGPoint(p));
                }
                l.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
                Me.Entities.AddItem(l);
                return new VPolyline(l);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Creates an open polyline, so no closing flag is set and the first point is not repeated.
        /// Fewer than two points returns null.
        /// </summary>
        public VPolyline AddPolyline(List<PointD> ptlist)
        {
            // The count check runs before the try, so a null list throws to the caller instead of
            // returning null.
            if (ptlist.Count < 2) return null;
            try
            {
                vdPolyline l = new vdPolyline();
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                l.HatchProperties = new vdHatchProperties();
                foreach (PointD p in ptlist)
                {
                    l.VertexList.Add(GeometryConvert.ToGPoint(p));
                }
                // With no close flag set, the result stays open. For example, three points give a
                // two-segment polyline.
                Me.Entities.AddItem(l);
                return new VPolyline(l);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Same as the PointD list overload, for Point3D values: at least two points, open,
        /// vertices in list order.
        /// </summary>
        public VPolyline AddPolyline(List<Point3D> ptlist)
        {
            if (ptlist.Count < 2) return null;
            try
            {
                vdPolyline l = new vdPolyline();
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                l.HatchProperties = new vdHatchProperties();
                foreach (Point3D p in ptlist)
                {
                    l.VertexList.Add(GeometryConvert.ToGPoint(p));
                }
                Me.Entities.AddItem(l);
                return new VPolyline(l);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Has no minimum-count check, so every point of the polygon is copied and left open.
        /// </summary>
        public VPolyline AddPolyline(PolygonD poly)
        {
            try
            {
                vdPolyline l = new vdPolyline();
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                l.HatchProperties = new vdHatchProperties();
                // Copies the polygon's PointList in order. Unlike AddPolygon(PolygonD), no close
                // flag is set.
                foreach (PointD p in poly.PointList)
                {
                    l.VertexList.Add(GeometryConvert.ToGPoint(p));
                }
                Me.Entities.AddItem(l);
                return new VPolyline(l);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// For example, AddPolyline(a, b) gives a single open segment, while AddPolyline(a) and
        /// AddPolyline() both return null.
        /// </summary>
        public VPolyline AddPolyline(params PointD[] h)
        {
            if (h.Length < 2) return null;
            try
            {
                vdPolyline l = new vdPolyline();
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                l.HatchProperties = new vdHatchProperties();
                foreach (PointD p in h)
                {
                    l.VertexList.Add(GeometryConvert.ToGPoint(p));
                }
                Me.Entities.AddItem(l);
                return new VPolyline(l);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Same as the PointD params overload, for 3D points.
        /// </summary>
        public VPolyline AddPolyline(params Point3D[] h)
        {
            if (h.Length < 2) return null;
            try
            {
                vdPolyline l = new vdPolyline();
                l.SetUnRegisterDocument(Me.Document);
                l.setDocumentDefaults();
                l.HatchProperties = new vdHatchProperties();
                foreach (Point3D p in h)
                {
                    l.VertexList.Add(GeometryConvert.ToGPoint(p));
                }
                Me.Entities.AddItem(l);
                return new VPolyline(l);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// The rectangle is anchored at (rc.X, rc.Y) with z = 0, with width and height taken
        /// straight from rc.
        /// </summary>
        public VRectangle AddRect(RectangleD rc)
        {
            try
            {
                vdRect r = new vdRect();
                if (r == null) return null;
                r.SetUnRegisterDocument(Me.Document);
                r.setDocumentDefaults();
                r.HatchProperties = new vdHatchProperties();
                r.InsertionPoint = new gPoint(rc.X, rc.Y);
                // Width and height are copied from the rectangle unchanged. Negative or zero sizes
                // are not checked here.
                r.Width = rc.Width;
                r.Height = rc.Height;
                // The rectangle is appended only after all its values are set, so a failure above
                // adds nothing.
                Me.Entities.AddItem(r);
                return new VRectangle(r);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Only X and Y of the insertion point are used, so the rectangle lies at z = 0.
        /// </summary>
        public VRectangle AddRect(PointD InsPoint, double Width, double Height)
        {
            try
            {
                vdRect r = new vdRect();
                if (r == null) return null;
                r.SetUnRegisterDocument(Me.Document);
                r.setDocumentDefaults();
                r.HatchProperties = new vdHatchProperties();
                r.InsertionPoint = new gPoint(InsPoint.X, InsPoint.Y);
                r.Width = Width;
                r.Height = Height;
                Me.Entities.AddItem(r);
                return new VRectangle(r);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Unlike the PointD overload, this one keeps the Z of the insertion point.
        /// </summary>
        public VRectangle AddRect(Point3D InsPoint, double Width, double Height)
        {
            try
            {
                vdRect r = new vdRect();
                if (r == null) return null;
                r.SetUnRegisterDocument(Me.Document);
                r.setDocumentDefaults();
                r.HatchProperties = new vdHatchProperties();
                // For example, an insertion point (1,2,3) places the rectangle's corner at z = 3.
                r.InsertionPoint = new gPoint(InsPoint.X, InsPoint.Y, InsPoint.Z);
                r.Width = Width;
                r.Height = Height;
                Me.Entities.AddItem(r);
                return new VRectangle(r);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Coordinate overload; the shorter X, Y overload forwards here with Z = 0.
        /// </summary>
        public VRectangle AddRect(double X, double Y, double Z, double Width, double Height)
        {
            try
            {
                vdRect r = new vdRect();
                if (r == null) return null;
                r.SetUnRegisterDocument(Me.Document);
                r.setDocumentDefaults();
                r.HatchProperties = new vdHatchProperties();
                r.InsertionPoint = new gPoint(X, Y, Z);
                r.Width = Width;
                r.Height = Height;
                Me.Entities.AddItem(r);
                return new VRectangle(r);
            }
            catch (System.Exception) { return null; }
        }

        /// <summary>
        /// Forwards with z = 0.
        /// </summary>
        public VRectangle AddRect(double X, double Y, double Width, double Height) => AddRect(X, Y, 0, Width, Height);
        /// <summary>
        /// Without a height argument, the text keeps the document's default height.
        /// </summary>
        public VText AddText(string Text, PointD InsPoint)
        {
            try
            {
                vdText t = new vdText();
                t.SetUnRegisterDocument(Me.Document);
                t.setDocumentDefaults();
                // The string is stored as given, and an empty string is not rejected.
                t.TextString = Text;
                t.InsertionPoint = GeometryConvert.ToGPoint(InsPoint);
                // The text joins the block only after its string and position are set, so a
                // failing conversion adds nothing.
                Me.Entities.AddItem(t);
                return new VText(t);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Same as the default-height overload, plus an explicit height assigned after the
        /// defaults.
        /// </summary>
        public VText AddText(string Text, PointD InsPoint, double Height)
        {
            try
            {
                vdText t = new vdText();
                t.SetUnRegisterDocument(Me.Document);
                t.setDocumentDefaults();
                t.TextString = Text;
                t.InsertionPoint = GeometryConvert.ToGPoint(InsPoint);
                // Overrides the document's default height. A value of 0 is still assigned here,
                // unlike AddAttrib, which skips 0.
                t.Height = Height;
                Me.Entities.AddItem(t);
                return new VText(t);
            }
            catch (System.Exception) { }
            return null;
        }

        /// <summary>
        /// Point3D form of the default-height text overload.
        /// </summary>
        public VText AddText(string Text, Point3D InsPoint)
        {
            try
            {
                vdText t = new vdText();
                t.SetUnRegisterDocument(Me.Document);
                t.setDocumentDefaults();
                t.TextString = Text;
                t.InsertionPoint = GeometryConvert.ToGPoint(InsPoint);
                Me.Entities.AddItem(t);
                return new VText(t);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Point3D form with an explicit height, which replaces the document default.
        /// </summary>
        public VText AddText(string Text, Point3D InsPoint, double Height)
        {
            try
            {
                vdText t = new vdText();
                t.SetUnRegisterDocument(Me.Document);
                t.setDocumentDefaults();
                t.TextString = Text;
                t.InsertionPoint = GeometryConvert.ToGPoint(InsPoint);
                t.Height = Height;
                Me.Entities.AddItem(t);
                return new VText(t);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Unlike the other text overloads, this one has no try block, so any exception during
        /// creation or adding reaches the caller instead of becoming null.
        /// </summary>
        public VText AddText(string Text, double X, double Y, double Z)
        {
            vdText t = new vdText();
            t.SetUnRegisterDocument(Me.Document);
            t.setDocumentDefaults();
            t.TextString = Text;
            // The insertion point is built directly from the three coordinates; the height stays
            // at the document default.
            t.InsertionPoint = new gPoint(X, Y, Z);
            Me.Entities.AddItem(t);
            return new VText(t);
        }


        /// <summary>
        /// Sets an explicit text height after the document defaults, overriding them.
        /// </summary>
        public VText AddText(string Text, double X, double Y, double Z, double Height)
        {
            try
            {
                vdText t = new vdText();
                t.SetUnRegisterDocument(Me.Document);
                t.setDocumentDefaults();
                t.TextString = Text;
                t.InsertionPoint = new gPoint(X, Y, Z);
                // The explicit height is assigned just before the text is appended.
                t.Height = Height;
                Me.Entities.AddItem(t);
                return new VText(t);
            }
            catch (System.Exception) { }
            return null;
        }

        /// <summary>
        /// The polyface joins the block first. Vertices are then appended in order, and the face
        /// indices are copied one by one into FaceList in the given order.
        /// </summary>
        public VPolyface AddPolyface(Point3D[] vl, int[] fl)
        {
            try
            {
                vdPolyface p = new vdPolyface();
                if (p == null) return null;
                p.SetUnRegisterDocument(Me.Document);
                p.setDocumentDefaults();
                // Because the polyface is added before its vertices, an exception while filling it
                // returns null but can leave a partly filled polyface in the block.
                Me.Entities.AddItem(p);
                // Vertices keep the array order, so index k in the face list refers to the k-th
                // point given here.
                foreach (Point3D pt in vl)
                {
                    p.VertexList.Add(GeometryConvert.ToGPoint(pt));
                }
                for (int i = 0; i < fl.Length; i++)
                {
                    // Indices are copied unchanged. Nothing here checks that they fall inside the
                    // vertex list or form complete faces.
                    p.FaceList.AddItem(fl[i]);
                }
                // The wrapper holds the polyface already placed in the block.
                return new VPolyface(p);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Creates an empty polyface that is already in the block, to be filled by the caller.
        /// </summary>
        public VPolyface AddPolyface()
        {
            try
            {
                vdPolyface p = new vdPolyface();
                if (p == null) return null;
                p.SetUnRegisterDocument(Me.Document);
                p.setDocumentDefaults();
                Me.Entities.AddItem(p);
                // The caller fills vertices and faces through the returned wrapper; until then the
                // block holds an empty polyface.
                return new VPolyface(p);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Each face adds four vertex indices and a colour index through AddFaceItem.
        /// </summary>
        public VPolyface AddPolyface(List<Point3D> vl, VFaces fl)
        {
            try
            {
                vdPolyface p = new vdPolyface();
                if (p == null) return null;
                p.SetUnRegisterDocument(Me.Document);
                p.setDocumentDefaults();
                Me.Entities.AddItem(p);
                foreach (Point3D pt in vl)
                {
                    // Vertex order follows the list, so the face entries below refer to positions
                    // in this list.
                    p.VertexList.Add(GeometryConvert.ToGPoint(pt));
                }
                for (int i = 0; i < fl.Count; i++)
                {
                    // Each face is passed as four vertex indices and a colour index. For example,
                    // a VFaces with two faces makes two AddFaceItem calls.
                    p.AddFaceItem(fl[i].VertexIndex1, fl[i].VertexIndex2, fl[i].VertexIndex3, fl[i].VertexIndex4, fl[i].ColorIndex);
                }
                return new VPolyface(p);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Same as the Point3D array overload but takes a list: the polyface joins the block first,
        /// then vertices and raw face indices are copied in order.
        /// </summary>
        public VPolyface AddPolyface(List<Point3D> vl, int[] fl)
        {
            try
            {
                vdPolyface p = new vdPolyface();
                p.SetUnRegisterDocument(Me.Document);
                p.setDocumentDefaults();
                Me.Entities.AddItem(p);
                foreach (Point3D pt in vl)
                {
                    p.VertexList.Add(GeometryConvert.ToGPoint(pt));
                }
                for (int i = 0; i < fl.Length; i++)
                {
                    p.FaceList.AddItem(fl[i]);
                }
                return new VPolyface(p);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// 2D vertex version; each PointD is converted by ToGPoint and the face indices are copied
        /// unchanged.
        /// </summary>
        public VPolyface AddPolyface(PointD[] vl, int[] fl)
        {
            try
            {
                vdPolyface p = new vdPolyface();
                if (p == null) return null;
                p.SetUnRegisterDocument(Me.Document);
                p.setDocumentDefaults();
                Me.Entities.AddItem(p);
                foreach (PointD pt in vl)
                {
                    p.VertexList.Add(GeometryConvert.ToGPoint(pt));
                }
                for (int i = 0; i < fl.Length; i++)
                {
                    p.FaceList.AddItem(fl[i]);
                }
                return new VPolyface(p);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Same as the PointD array overload, with the vertices taken from a list.
        /// </summary>
        public VPolyface AddPolyface(List<PointD> vl, int[] fl)
        {
            try
            {
                vdPolyface p = new vdPolyface();
                if (p == null) return null;
                p.SetUnRegisterDocument(Me.Document);
                p.setDocumentDefaults();
                Me.Entities.AddItem(p);
                foreach (PointD pt in vl)
                {
                    p.VertexList.Add(GeometryConvert.ToGPoint(pt));
                }
                for (int i = 0; i < fl.Length; i++)
                {
                    p.FaceList.AddItem(fl[i]);
                }
                return new VPolyface(p);
            }
            catch (System.Exception) { return null; }
        }

        /// <summary>
        /// The vertex list is emptied first so that only the given points form the face.
        /// </summary>
        public V3DFace Add3Dface(List<Point3D> plist)
        {
            try
            {
                // Unlike most Add methods, the face is not bound to the block's document and gets
                // no document defaults before it is added.
                vd3DFace t = new vd3DFace();
                if (t == null) return null;
                t.VertexList.RemoveAll();
                foreach (Point3D p in plist)
                {
                    // Each point is appended in order. For example, a list of four points gives
                    // exactly four vertices, since the list was emptied just before.
                    t.VertexList.Add(GeometryConvert.ToGPoint(p));
                }
                // Added only after all vertices are set, so a failing conversion adds nothing.
                Me.Entities.AddItem(t);
                return new V3DFace(t);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Array overload with the same steps: empty the vertex list, append the points in order,
        /// then add the face to the block.
        /// </summary>
        public V3DFace Add3Dface(Point3D[] plist)
        {
            {
                try
                {
                    vd3DFace t = new vd3DFace();
                    if (t == null) return null;
                    t.VertexList.RemoveAll();
                    foreach (Point3D p in plist)
                    {
                        t.VertexList.Add(GeometryConvert.ToGPoint(p));
                    }
                    Me.Entities.AddItem(t);
                    return new V3DFace(t);
                }
                catch (System.Exception) { }
            }
            // Reached only after an exception; the face is not in the block, since adding was the
            // last step.
            return null;
        }
        /// <summary>
        /// Creates an empty polyhatch with fresh hatch properties, already added to the block.
        /// </summary>
        public VPolyhatch AddPolyhatch()
        {
            try
            {
                vdPolyhatch p = new vdPolyhatch();
                p.SetUnRegisterDocument(Me.Document);
                p.setDocumentDefaults();
                // Fresh hatch properties replace the defaults before the polyhatch joins the
                // block.
                p.HatchProperties = new vdHatchProperties();
                Me.Entities.AddItem(p);
                return new VPolyhatch(p);
            }
            catch (System.Exception) { }
            // Reached after an exception; the exception is discarded and no wrapper is returned.
            return null;
        }
        /// <summary>
        /// The exterior ring forms a union curve set. Each interior ring is added as its own
        /// intersection curve set after it. The hatch is placed in the block before any curve set
        /// is attached.
        /// </summary>
        public VPolyhatch AddPolyhatch(PolyHoles poly)
        {
            // This method has no try block, so exceptions from building the curves or from the
            // polyhatch wrapper reach the caller.
            vdCurves cv = new vdCurves();
            cv.Operation = VectorDraw.Geometry.GpcWrapper.ClippingOperation.Union;
            // The ring polylines are new native objects made here without document binding or
            // defaults; they exist only as members of the curve sets.
            var exteriorRing = new VPolyline(new vdPolyline());
            // Copies the exterior ring's points into the polyline through the wrapper's
            // AppendVertices.
            exteriorRing.AppendVertices(poly.Exterior.PointList);
            cv.AddItem(exteriorRing.Me);
            // Creates the hatch through the parameterless overload, which binds it to the
            // document, applies defaults and adds it to the block.
            var p = AddPolyhatch();
            p.PolyCurves.AddItem(cv);
            // With no interior rings only the union set is added. For example, an exterior with
            // two holes gives three curve sets in all.
            foreach (var ip in poly.Interiors)
            {
                cv = new vdCurves();
                cv.Operation = VectorDraw.Geometry.GpcWrapper.ClippingOperation.Intersection;
                var interiorRing = new VPolyline(new vdPolyline());
                interiorRing.AppendVertices(ip.PointList);
                cv.AddItem(interiorRing.Me);
                p.PolyCurves.AddItem(cv);
            }
            return p;
        }
        /// <summary>
        /// Inserts the given block at the empty point.
        /// </summary>
        public VInsert AddInsert(VBlock blockName)
        {
            // Forwards PointD.Empty as the location, with scales 1 and rotation 0 added by the
            // next overload in the chain.
            return AddInsert(blockName, PointD.Empty);
        }

        /// <summary>
        /// The block is looked up by name among the document's blocks. The block is updated, and
        /// then the reference is added, so a name that is not found adds nothing.
        /// </summary>
        public VInsert AddInsert(string blockName, Point3D location, double xScale, double yScale, double rotation)
        {
            try
            {
                vdInsert i = new vdInsert();
                i.SetUnRegisterDocument(Me.Document);
                i.setDocumentDefaults();
                // The name is looked up only among the blocks of this block's own document.
                i.Block = Me.Document.Blocks.FindName(blockName);
                i.InsertionPoint = GeometryConvert.ToGPoint(location);
                // X and Y scales and the rotation are copied as given. A zero scale is not
                // rejected here.
                i.Xscale = xScale;
                i.Yscale = yScale;
                i.Rotation = rotation;
                i.Block.Update();
                // The reference joins this block only after the inserted block has been updated.
                Me.Entities.AddItem(i);
                return new VInsert(i);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Here the block is updated before the reference gets its position, scales and rotation,
        /// and before it joins Entities.
        /// </summary>
        public VInsert AddInsert(VBlock blockName, PointD location, double xScale, double yScale, double rotation)
        {
            try
            {
                vdInsert i = new vdInsert();
                i.SetUnRegisterDocument(Me.Document);
                i.setDocumentDefaults();
                // Uses the wrapper's native block directly, so no name lookup takes place. A null
                // argument throws here and gives null.
                i.Block = blockName.Me;
                i.Block.Update();
                i.InsertionPoint = GeometryConvert.ToGPoint(location);
                i.Xscale = xScale;
                i.Yscale = yScale;
                i.Rotation = rotation;
                // Added last, after the block update and every setter, so a failure above leaves
                // Entities unchanged.
                Me.Entities.AddItem(i);
                return new VInsert(i);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Inserts at the given location with unit scales and no rotation.
        /// </summary>
        public VInsert AddInsert(string blockName, Point3D location) => AddInsert(blockName, location, 1, 1, 0);

        /// <summary>
        /// Inserts at the given location with unit scales and no rotation.
        /// </summary>
        public VInsert AddInsert(VBlock blockName, PointD location) => AddInsert(blockName, location, 1, 1, 0);

        /// <summary>
        /// Adds the wrapped figure as it is, with no document binding or defaults. Returns false if
        /// adding throws.
        /// </summary>
        public bool AddGeometry(VGeometry g)
        {
            try
            {
                // The figure goes in without a call to SetUnRegisterDocument or
                // setDocumentDefaults, so it keeps whatever document and properties it already
                // has.
                Me.Entities.AddItem(g.m_figure);
                // True means only that AddItem returned without throwing.
                return true;
            }
            catch (System.Exception) { return false; }
        }


        /// <summary>
        /// 交換顯示順序
        /// </summary>
        public bool swap(VGeometry source, VGeometry dest) => Me.Entities.swap(source.m_figure, dest.m_figure);
        /// <summary>
        /// The default extrusion is a tenth of the measured length. For example, points (0,0) and
        /// (30,40) are 50 apart, giving an extrusion of 5.
        /// </summary>
        public VDimension AddDimAligned(PointD Point1, PointD Point2) => AddDimAligned(Point1, Point2, new LineD(Point1, Point2).Length / 10);
        /// <summary>
        /// Builds an aligned dimension between two 2D points. The dimension line and the text both
        /// sit at the midpoint. For example, (0,0) and (10,4) put both at (5,2).
        /// </summary>
        public VDimension AddDimAligned(PointD Point1, PointD Point2, double extrudeScale)
        {
            try
            {
                vdDimension a = new vdDimension();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                // Marks the dimension as aligned; the rotated overloads use dimRotated with an
                // explicit Rotation instead.
                a.dimType = VectorDraw.Professional.Constants.VdConstDimType.dimAligned;
                a.DefPoint1 = GeometryConvert.ToGPoint(Point1);
                a.DefPoint2 = GeometryConvert.ToGPoint(Point2);
                var mp = (Point1 + Point2) / 2;
                a.LinePosition = GeometryConvert.ToGPoint(mp);
                a.TextPosition = GeometryConvert.ToGPoint(mp);
                // Added before the wrapper sets the extension-line distances, so those values are
                // applied to a figure already in the block.
                Me.Entities.AddItem(a);
                // Extension line 1 is pushed out by extrudeScale and line 2 by its negative, so
                // the two stay symmetric about the measured segment.
                return new VDimension(a) { ExtLineDist1 = extrudeScale, ExtLineDist2 = -extrudeScale };
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Places the dimension line at the first point and uses a tenth of the length as the
        /// extrusion. For example, points 100 apart give an extrusion of 10.
        /// </summary>
        public VDimension AddDimAligned(Point3D Point1, Point3D Point2) => AddDimAligned(Point1, Point2, Point1, new Line3D(Point1, Point2).Length / 10);
        /// <summary>
        /// Places the dimension line and the text at the midpoint of the two points.
        /// </summary>
        public VDimension AddDimAligned(Point3D Point1, Point3D Point2, double extrudeScale) => AddDimAligned(Point1, Point2, (Point1 + Point2) / 2, extrudeScale);
        /// <summary>
        /// Builds a dimension of type dimAligned. Arrow
        /// size is a tenth of the distance between the two points, and text height copies it. For
        /// example, points 20 apart give arrows and text 2 high.
        /// </summary>
        public VDimension AddDimAligned(Point3D Point1, Point3D Point2, Point3D LinePos, double extrudeScale)
        {
            try
            {
                vdDimension a = new vdDimension();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                a.dimType = VectorDraw.Professional.Constants.VdConstDimType.dimAligned;
                a.DefPoint1 = GeometryConvert.ToGPoint(Point1);
                a.DefPoint2 = GeometryConvert.ToGPoint(Point2);
                // The same point is used for both the dimension line and the text.
                a.LinePosition = GeometryConvert.ToGPoint(LinePos);
                a.TextPosition = GeometryConvert.ToGPoint(LinePos);
                Me.Entities.AddItem(a);
                // The extension-line distances are set on the wrapper only after the native
                // dimension is in the block, as mirrored values. For example, an extrudeScale of 3
                // gives +3 and -3.
                var b = new VDimension(a) { ExtLineDist1 = extrudeScale, ExtLineDist2 = -extrudeScale, ArrowSize = new Line3D(Point1, Point2).Length / 10 };
                // Read back from the wrapper after the initializer ran, so the text height equals
                // whatever ArrowSize returns.
                b.TextHeight = b.ArrowSize;
                return b;
            }
            catch (System.Exception) { }
            // Reached after an exception. The dimension may already be in the block, because the
            // wrapper properties are set after AddItem.
            return null;
        }
        /// <summary>
        /// The first definition point is the centre and the second lies on the curve.
        /// </summary>
        public VDimension AddDimRadial(PointD Centre, PointD Point2)
        {
            try
            {
                vdDimension a = new vdDimension();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                // Only the type and two definition points are set; the line and text positions
                // keep their defaults.
                a.dimType = VectorDraw.Professional.Constants.VdConstDimType.dimRadial;
                a.DefPoint1 = GeometryConvert.ToGPoint(Centre);
                a.DefPoint2 = GeometryConvert.ToGPoint(Point2);
                Me.Entities.AddItem(a);
                return new VDimension(a);
            }
            catch (System.Exception) { return null; }
        }
        /// <summary>
        /// Point3D form of the radial dimension: the centre is the first definition point and the
        /// curve point the second.
        /// </summary>
        public VDimension AddDimRadial(Point3D Centre, Point3D Point2)
        {
            try
            {
                vdDimension a = new vdDimension();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                a.dimType = VectorDraw.Professional.Constants.VdConstDimType.dimRadial;
                a.DefPoint1 = GeometryConvert.ToGPoint(Centre);
                a.DefPoint2 = GeometryConvert.ToGPoint(Point2);
                Me.Entities.AddItem(a);
                return new VDimension(a);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Places the dimension line at Point1.
        /// </summary>
        public VDimension AddDimAngular(PointD AngleVertex, PointD Point1, PointD Point2) => AddDimAngular(AngleVertex, Point1, Point2, Point1);
        /// <summary>
        /// Angular dimension from three points: the vertex is the third definition point, Point1
        /// and Point2 the first two. The line and text sit at LinePos.
        /// </summary>
        public VDimension AddDimAngular(PointD AngleVertex, PointD Point1, PointD Point2, PointD LinePos)
        {
            try
            {
                vdDimension a = new vdDimension();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                // The three-point angular type reads the vertex from DefPoint3, which is why it is
                // assigned separately from the two arm points.
                a.dimType = VectorDraw.Professional.Constants.VdConstDimType.dimAngular3P;
                a.DefPoint3 = GeometryConvert.ToGPoint(AngleVertex);
                a.DefPoint1 = GeometryConvert.ToGPoint(Point1);
                a.DefPoint2 = GeometryConvert.ToGPoint(Point2);
                a.LinePosition = GeometryConvert.ToGPoint(LinePos);
                a.TextPosition = GeometryConvert.ToGPoint(LinePos);
                Me.Entities.AddItem(a);
                return new VDimension(a);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Uses Point1 as the dimension line position.
        /// </summary>
        public VDimension AddDimAngular(Point3D AngleVertex, Point3D Point1, Point3D Point2) => AddDimAngular(AngleVertex, Point1, Point2, Point1);

        /// <summary>
        /// Point3D form of the angular dimension; the vertex goes to DefPoint3 and line and text
        /// share LinePos.
        /// </summary>
        public VDimension AddDimAngular(Point3D AngleVertex, Point3D Point1, Point3D Point2, Point3D LinePos)
        {
            try
            {
                vdDimension a = new vdDimension();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                a.dimType = VectorDraw.Professional.Constants.VdConstDimType.dimAngular3P;
                a.DefPoint3 = GeometryConvert.ToGPoint(AngleVertex);
                a.DefPoint1 = GeometryConvert.ToGPoint(Point1);
                a.DefPoint2 = GeometryConvert.ToGPoint(Point2);
                a.LinePosition = GeometryConvert.ToGPoint(LinePos);
                a.TextPosition = GeometryConvert.ToGPoint(LinePos);
                Me.Entities.AddItem(a);
                return new VDimension(a);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Diameter dimension between the two given definition points.
        /// </summary>
        public VDimension AddDimDiameter(PointD Point1, PointD Point2)
        {
            try
            {
                vdDimension a = new vdDimension();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                // Only the type and the two points are set; line and text positions are left to
                // the defaults.
                a.dimType = VectorDraw.Professional.Constants.VdConstDimType.dimDiameter;
                a.DefPoint1 = GeometryConvert.ToGPoint(Point1);
                a.DefPoint2 = GeometryConvert.ToGPoint(Point2);
                Me.Entities.AddItem(a);
                return new VDimension(a);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Point3D form of the diameter dimension.
        /// </summary>
        public VDimension AddDimDiameter(Point3D Point1, Point3D Point2)
        {
            try
            {
                vdDimension a = new vdDimension();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                a.dimType = VectorDraw.Professional.Constants.VdConstDimType.dimDiameter;
                a.DefPoint1 = GeometryConvert.ToGPoint(Point1);
                a.DefPoint2 = GeometryConvert.ToGPoint(Point2);
                Me.Entities.AddItem(a);
                return new VDimension(a);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Places the dimension line at Point1.
        /// </summary>
        public VDimension AddDimRotated(PointD Point1, PointD Point2, double RotAngle) => AddDimRotated(Point1, Point2, Point1, RotAngle);
        /// <summary>
        /// The rotation angle is applied to the dimension itself, and the line and text are placed
        /// at LinePos.
        /// </summary>
        public VDimension AddDimRotated(PointD Point1, PointD Point2, PointD LinePos, double RotAngle)
        {
            try
            {
                vdDimension a = new vdDimension();
                if (a == null) return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                a.dimType = VectorDraw.Professional.Constants.VdConstDimType.dimRotated;
                a.DefPoint1 = GeometryConvert.ToGPoint(Point1);
                a.DefPoint2 = GeometryConvert.ToGPoint(Point2);
                a.LinePosition = GeometryConvert.ToGPoint(LinePos);
                a.TextPosition = GeometryConvert.ToGPoint(LinePos);
                // The rotation angle is passed unchanged; no unit conversion happens here.
                a.Rotation = RotAngle;
                Me.Entities.AddItem(a);
                return new VDimension(a);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Uses Point1 as the line position, as the 2D overload does.
        /// </summary>
        public VDimension AddDimRotated(Point3D Point1, Point3D Point2, double RotAngle) => AddDimRotated(Point1, Point2, Point1, RotAngle);
        /// <summary>
        /// Point3D form of the rotated dimension. Line and text share LinePos, and the rotation is
        /// set before the dimension is appended.
        /// </summary>
        public VDimension AddDimRotated(Point3D Point1, Point3D Point2, Point3D LinePos, double RotAngle)
        {
            try
            {
                vdDimension a = new vdDimension();
                if (a == null)
                    return null;
                a.SetUnRegisterDocument(Me.Document);
                a.setDocumentDefaults();
                a.dimType = VectorDraw.Professional.Constants.VdConstDimType.dimRotated;
                a.DefPoint1 = GeometryConvert.ToGPoint(Point1);
                a.DefPoint2 = GeometryConvert.ToGPoint(Point2);
                a.LinePosition = GeometryConvert.ToGPoint(LinePos);
                a.TextPosition = GeometryConvert.ToGPoint(LinePos);
                a.Rotation = RotAngle;
                Me.Entities.AddItem(a);
                return new VDimension(a);
            }
            catch (System.Exception) { }
            return null;
        }
        /// <summary>
        /// Z軸順序移動
        /// </summary>
        public void ChangeOrder(VGeometry obj, bool ToBack)
        {
            try
            {
                // ToBack is passed straight to the collection. Any exception is discarded and the
                // caller gets no result to check.
                Me.Entities.ChangeOrder(obj.m_figure, ToBack);
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// 移除圖元
        /// </summary>
        /// <param name="index">物件索引</param>
        public bool RemoveItem(int index)
        {
            try
            {
                // The index is first resolved to a figure, which is then removed. An exception in
                // either step gives false.
                return Me.Entities.RemoveItem(Me.Entities[index]);
            }
            catch (System.Exception) { return false; }
        }
        /// <summary>
        /// 移除圖元
        /// </summary>
        public bool RemoveItem(vdFigure fig)
        {
            try
            {
                // Removes the native figure directly from this block's collection and returns the
                // collection's own result.
                return Me.Entities.RemoveItem(fig);
            }
            catch (System.Exception) { return false; }
        }
        /// <summary>
        /// 移除圖元
        /// </summary>
        public bool RemoveItem(VGeometry fig)
        {
            try
            {
                // Removes the figure held in the wrapper's m_figure; a null wrapper throws inside
                // the try and gives false.
                return Me.Entities.RemoveItem(fig.m_figure);
            }
            catch (System.Exception) { return false; }
        }
        #endregion    
        /// <summary>
        /// Clones the block into the same document and wraps the clone.
        /// </summary>
        public override VPrimary Copy()
        {
            // Clones into the block's own document.
            var r = Me.Clone(Me.Document) as vdBlock;
            // The result is a new wrapper around the clone; the original block and its wrapper are
            // untouched.
            return new VBlock(r);
        }
    }
}
