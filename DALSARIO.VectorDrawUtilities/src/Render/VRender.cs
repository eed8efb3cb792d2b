using System;
using System.Collections.Generic;
using System.Drawing;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;              

namespace DALSARIO.VectorDrawUtilities.Render
{
    /// <summary>
    /// Class wrapping the vdRender class to suppress all VectorDraw requirements from calling assemblies, eg: gPoint
    /// </summary>
    public sealed class VRender : IDisposable
    {
        #region Public fields

        /// <summary>
        /// Public instance of the native VectorDraw vdRender session 
        /// </summary>
        public vdRender vd;

        #endregion

        #region Private Fields

        /// <summary>
        /// Set only when the constructor had to start the render itself, so Dispose ends drawing
        /// only on a session this instance began and leaves a caller's started session running.
        /// </summary>
        private bool _stopOnDispose;

        internal Interface.IVDraw eDraw;
        private Entity.VText gText;
        /// <summary>
        /// Zero until assigned.
        /// </summary>
        private int activeColorIndex = 0;

        /// <summary>
        /// Starts as default(Color), which has zero red, green and blue, until Select_Pen is
        /// called.
        /// </summary>
        private Color activeColor;
        /// <summary>
        /// Starts at zero until Select_Pen is called; the Line, Polygon and Polyline overloads
        /// without a width argument use this value.
        /// </summary>
        private double activePenWidth;
        private Constants.PenStyleConstant activePenStyle;
        /// <summary>
        /// Current pen position for LineTo; it starts at the origin, so a LineTo before any MoveTo
        /// draws from (0,0).
        /// </summary>
        private Geometry.PointD lastPoint = new Geometry.PointD(0, 0);
        /// <summary>
        /// Line type scale factor in pixels. It is multiplied by vd.PixelSize so dash patterns keep
        /// the same on-screen size at any zoom. For example, 0.1 * 0.02 world units per pixel gives
        /// a scale of 0.002.
        /// </summary>
        private double lineTypeVariable = 0.1;

        #endregion

        #region Constructor routines

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inst">VectorDraw vdRender instance</param>
        /// <param name="d">VectorDraw Interface pointer</param>
        public VRender(vdRender inst, Interface.IVDraw d)
        {
            // The render is stored before the Started check because that check reads the render.
            vd = inst;
            // Records whether this wrapper has to start and later end the draw session.
            _stopOnDispose = !vd.Started;
            // Starts with false so the render does not update when drawing begins.
            if (_stopOnDispose) vd.StartDraw(false);
            eDraw = d;
            vdText txt = new vdText();
            // The text entity is tied to the document without being registered in it, so it never
            // becomes part of the drawing.
            txt.SetUnRegisterDocument(d.Doc);
            txt.TextString = string.Empty;
            txt.InsertionPoint = new gPoint(0, 0);
            gText = new Entity.VText(txt);
        }

        /// <summary>
        /// Create an instance of the VRender class.
        /// </summary>
        /// <param name="inst">VectorDraw vdRender instance</param>
        /// <param name="d">VectorDraw Interface pointer</param>
        /// <returns>New instance</returns>
        public static VRender Create(vdRender inst, Interface.IVDraw d)
        {
            // Factory form of the constructor. If the render is not yet started, the new instance
            // starts it and ends it again on Dispose.
            return new VRender(inst, d);
        }

        #endregion

        /// <summary>
        /// Draw a line between two points
        /// </summary>
        /// <param name="xyz1">First point(x,y,z)</param>
        /// <param name="xyz2">Second point(x,y,z)</param>
        /// <param name="thick">Line weight</param>
        public void Line(Geometry.Point3D xyz1, Geometry.Point3D xyz2, double thick)
        {
            // A temporary line that is drawn straight to the render and never added to the
            // document.
            vdLine line = new vdLine();
            line.SetUnRegisterDocument(eDraw.Doc);
            // Document defaults are applied first so that the explicit width, scale, colour and
            // line type set below replace them.
            line.setDocumentDefaults();
            line.StartPoint = new gPoint(xyz1.X, xyz1.Y, xyz1.Z);
            line.EndPoint = new gPoint(xyz2.X, xyz2.Y, xyz2.Z);
            line.PenWidth = thick;
            // Ties the dash length to the current pixel size, so patterns look the same at every
            // zoom level.
            line.LineTypeScale = lineTypeVariable * vd.PixelSize;
            line.PenColor.FromRGB(activeColor.R, activeColor.G, activeColor.B);
            // The host's pen style is saved because changing it is what makes Doc.ActiveLineType
            // give the line type for activePenStyle.
            Constants.PenStyleConstant id = eDraw.ActivePenStyle;
            eDraw.ActivePenStyle = activePenStyle;
            // Must be read after the style is switched and before it is restored, otherwise the
            // host's previous line type would be used.
            line.LineType = eDraw.Doc.ActiveLineType;
            line.Draw(vd);
            // Puts the host's pen style back so this drawing call leaves the host state unchanged.
            eDraw.ActivePenStyle = id;
        }

        /// <summary>
        /// Draw a line between two points
        /// </summary>
        /// <param name="xyz1">First point</param>
        /// <param name="xyz2">Second point</param>
        /// <param name="thick">Line weight</param>
        public void Line(Geometry.PointD xyz1, Geometry.PointD xyz2, double thick)
        {
            // Works like the Point3D overload, but places both points at z = 0.
            vdLine line = new vdLine();
            line.SetUnRegisterDocument(eDraw.Doc);
            line.setDocumentDefaults();
            line.StartPoint = new gPoint(xyz1.X, xyz1.Y, 0);
            line.EndPoint = new gPoint(xyz2.X, xyz2.Y, 0);
            line.PenWidth = thick;
            line.LineTypeScale = lineTypeVariable * vd.PixelSize;
            line.PenColor.FromRGB(activeColor.R, activeColor.G, activeColor.B);
            Constants.PenStyleConstant id = eDraw.ActivePenStyle;
            eDraw.ActivePenStyle = activePenStyle;
            line.LineType = eDraw.Doc.ActiveLineType;
            line.Draw(vd);
            eDraw.ActivePenStyle = id;
        }

        /// <summary>
        /// Draws from the stored pen position to pt with the current pen, then makes pt the new
        /// position, so repeated calls draw a connected path.
        /// </summary>
        public void LineTo(Geometry.PointD pt)
        {
            // The line is drawn before the position moves; reversing these two steps would draw a
            // zero-length line.
            this.Line(lastPoint, pt);
            MoveTo(pt);
        }

        /// <summary>
        /// Sets the start point for the next LineTo and draws nothing.
        /// </summary>
        public void MoveTo(Geometry.PointD pt)
        {
            lastPoint = pt;
        }

        /// <summary>
        /// Draw a line between two points
        /// </summary>
        /// <param name="x1">First X value</param>
        /// <param name="y1">First Y value</param>
        /// <param name="z1">First Z value</param>
        /// <param name="x2">Second X value</param>
        /// <param name="y2">Second Y value</param>
        /// <param name="z2">Second Z value</param>
        public void Line(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            // Goes through the overload that uses the current pen width.
            Line(new Geometry.Point3D(x1, y1, z1), new Geometry.Point3D(x2, y2, z2));
        }

        /// <summary>
        /// Draw a line between two points
        /// </summary>
        /// <param name="xyz1">First point</param>
        /// <param name="xyz2">Second point</param>
        public void Line(Geometry.Point3D xyz1, Geometry.Point3D xyz2)
        {
            vdLine line = new vdLine();
            line.SetUnRegisterDocument(eDraw.Doc);
            line.setDocumentDefaults();
            line.StartPoint = new gPoint(xyz1.X, xyz1.Y, xyz1.Z);
            line.EndPoint = new gPoint(xyz2.X, xyz2.Y, xyz2.Z);
            // Uses the width set by Select_Pen rather than a thickness argument.
            line.PenWidth = activePenWidth;
            line.LineTypeScale = lineTypeVariable * vd.PixelSize;
            line.PenColor.FromRGB(activeColor.R, activeColor.G, activeColor.B);
            Constants.PenStyleConstant id = eDraw.ActivePenStyle;
            eDraw.ActivePenStyle = activePenStyle;
            line.LineType = eDraw.Doc.ActiveLineType;
            line.Draw(vd);
            eDraw.ActivePenStyle = id;
        }

        /// <summary>
        /// Draw a line between two points with the current color and weight settings
        /// </summary>
        /// <param name="xy1">First point</param>
        /// <param name="xy2">Second point</param>
        public void Line(Geometry.PointD xy1, Geometry.PointD xy2)
        {
            // Both points are placed at z = 0.
            Line(new Geometry.Point3D(xy1.X, xy1.Y, 0), new Geometry.Point3D(xy2.X, xy2.Y, 0));
        }

        /// <summary>
        /// Draw a line between two values with the current color and weight settings
        /// </summary>
        /// <param name="line">Two points described in LineD structure</param>
        public void Line(Geometry.LineD line)
        {
            Line(line.StartPoint, line.EndPoint);
        }

        /// <summary>
        /// Draws with an explicit style, colour and width, so none of the values from Select_Pen
        /// are used.
        /// </summary>
        public void Line(Geometry.LineD l, Constants.PenStyleConstant p, Color color, double penwidth)
        {
            vdLine line = new vdLine();
            line.SetUnRegisterDocument(eDraw.Doc);
            line.setDocumentDefaults();
            line.StartPoint = new gPoint(l.StartPoint.X, l.StartPoint.Y, 0);
            line.EndPoint = new gPoint(l.EndPoint.X, l.EndPoint.Y, 0);
            line.PenWidth = penwidth;
            line.LineTypeScale = lineTypeVariable * vd.PixelSize;
            line.PenColor.FromRGB(color.R, color.G, color.B);
            Constants.PenStyleConstant id = eDraw.ActivePenStyle;
            // The given style is applied only for as long as it takes to read the line type, and
            // the host's style is restored below.
            eDraw.ActivePenStyle = p;
            line.LineType = eDraw.Doc.ActiveLineType;
            // Draws to the document's active render instead of vd.
            line.Draw(eDraw.Doc.ActiveRender);
            eDraw.ActivePenStyle = id;
        }

        /// <summary>
        /// Uses the current style and colour, with only the width given explicitly.
        /// </summary>
        public void Line(Geometry.LineD line, double thick)
        {
            Line(line, activePenStyle, activeColor, thick);
        }

        /// <summary>
        /// Draw a line between two values with the current color and weight settings
        /// </summary>
        /// <param name="line">Two points described in Line3D structure</param>
        public void Line(Geometry.Line3D line)
        {
            Line(line.StartPoint, line.EndPoint);
        }

        /// <summary>
        /// The rectangle is drawn as a closed polygon from the lower-left corner; llz is not used
        /// in the drawn vertices.
        /// </summary>
        public void Rect(double llx, double lly, double llz, double width, double height)
        {
            Rect(new Geometry.Point3D(llx, lly, llz), width, height);
        }

        /// <summary>
        /// Draw a rectangle at the given coordinate
        /// </summary>
        /// <param name="location">Lower left coordinate of rectangle</param>
        /// <param name="width">Width of rectangle</param>
        /// <param name="height">Height of rectangle</param>
        public void Rect(Geometry.Point3D location, double width, double height)
        {
            // The corners are listed counter-clockwise from the lower-left corner. A negative
            // width or height mirrors the rectangle. The Z value is dropped because the PointD
            // polygon draws at z = 0.
            List<Geometry.PointD> pointD = new List<Geometry.PointD>();
            pointD.Add(new Geometry.PointD(location.X, location.Y));
            pointD.Add(new Geometry.PointD(location.X + width, location.Y));
            pointD.Add(new Geometry.PointD(location.X + width, location.Y + height));
            pointD.Add(new Geometry.PointD(location.X, location.Y + height));
            this.Polygon(pointD);
        }

        /// <summary>
        /// Draw a rectangle at the given coordinate
        /// </summary>
        /// <param name="location">Centre point of rectangle</param>
        /// <param name="width">Width of rectangle</param>
        /// <param name="height">Height of rectangle</param>
        public void RectCentre(Geometry.Point3D location, double width, double height)
        {
            // The half-sizes centre the rectangle on the given point. For example, width 10 at x =
            // 5 gives x values from 0 to 10.
            double wof = width / 2, hof = height / 2;
            List<Geometry.PointD> pointD = new List<Geometry.PointD>();
            pointD.Add(new Geometry.PointD(location.X - wof, location.Y - hof));
            pointD.Add(new Geometry.PointD(location.X + wof, location.Y - hof));
            pointD.Add(new Geometry.PointD(location.X + wof, location.Y + hof));
            pointD.Add(new Geometry.PointD(location.X - wof, location.Y + hof));
            this.Polygon(pointD);
        }

        /// <summary>
        /// Draw a rectangle at the given coordinate
        /// </summary>
        /// <param name="location">Lower left coordinate of rectangle</param>
        /// <param name="width">Width of rectangle</param>
        /// <param name="height">Height of rectangle</param>
        public void Rect(Geometry.PointD location, double width, double height)
        {
            Rect(new Geometry.Point3D(location.X, location.Y, 0), width, height);
        }

        /// <summary>
        /// Draw a rectangle at the given coordinate
        /// </summary>
        /// <param name="location">Centre point of rectangle</param>
        /// <param name="width">Width of rectangle</param>
        /// <param name="height">Height of rectangle</param>
        public void RectCentre(Geometry.PointD location, double width, double height)
        {
            // The centre's own position is kept as given; half of each size is subtracted and
            // added around it.
            double wof = width / 2, hof = height / 2;
            List<Geometry.PointD> pointD = new List<Geometry.PointD>();
            pointD.Add(new Geometry.PointD(location.X - wof, location.Y - hof));
            pointD.Add(new Geometry.PointD(location.X + wof, location.Y - hof));
            pointD.Add(new Geometry.PointD(location.X + wof, location.Y + hof));
            pointD.Add(new Geometry.PointD(location.X - wof, location.Y + hof));
            this.Polygon(pointD);
        }

        /// <summary>
        /// Draw a rectangle at the given coordinate
        /// </summary>
        /// <param name="rct">RectangleD object</param>
        public void Rect(Geometry.RectangleD rct)
        {
            // Location is treated as the lower-left corner of the rectangle.
            Rect(new Geometry.Point3D(rct.Location.X, rct.Location.Y, 0), rct.Width, rct.Height);
        }

        /// <summary>
        /// Render an image bind object directly to a scaled position in the Cartesian coordinate system
        /// </summary>
        /// <param name="sender">Optional object. Default is NULL</param>
        /// <param name="cImage">VectorDraw ImageBind object to draw</param>
        /// <param name="w">Width to draw image at</param>
        /// <param name="h">Height to draw image at</param>
        public void Image(object sender, ImageBind cImage, double w, double h)
        {
            // Draws at the render's current position and matrix; no entity is created.
            vd.DrawImage(sender, cImage, w, h);
        }

        /// <summary>
        /// Render an image bind object directly to a scaled position in the Cartesian coordinate system
        /// </summary>
        /// <param name="sender">Optional object. Default is NULL</param>
        /// <param name="img">System.Drawing.Image object to draw.</param>
        /// <param name="w">Width to scale image at</param>
        /// <param name="h">Height to scale image at</param>
        public void Image(object sender, Image img, double w, double h)
        {
            // The temporary ImageBind is disposed once the draw call returns, so the caller keeps
            // ownership of img.
            using (ImageBind cImage = new ImageBind())
            {
                cImage.Image = img;
                this.Image(sender, cImage, w, h);
            }
        }

        /// <summary>
        /// Draw the outline of a circle using the current color and linetype settings
        /// </summary>
        /// <param name="cenx">Centre X of circle</param>
        /// <param name="ceny">Centre Y of circle</param>
        /// <param name="cenz">Centre Z of circle</param>
        /// <param name="radius">Radius of circle</param>
        public void Circle(double cenx, double ceny, double cenz, double radius)
        {
            // The circle is approximated by a closed polygon, so it takes its colour, style and
            // width from the current pen.
            List<Geometry.PointD> pt = new List<Geometry.PointD>();
            // One full turn is taken as 2 * 22 / 7, which is about 6.2857.
            double pi = 2 * 22d / 7;
            int i; double ang, step;
            // With maxSteps at 37, the loop produces 35 vertices and the step is 6.2857 / 35,
            // about 0.1796 radians.
            int maxSteps = 37;
            step = pi / (maxSteps - 2);
            for (i = 0; i < maxSteps - 2; i++)
            {
                // The angles run from -step up to 33 * step, starting one step below zero.
                ang = (i - 1) * step;
                gPoint p0 = new gPoint();
                p0.x = cenx + radius * Math.Cos(ang);
                p0.y = ceny + radius * Math.Sin(ang);
                // The Z value is computed, but it is lost when the point is stored as a PointD.
                p0.z = cenz + 0;
                pt.Add(new Geometry.PointD(p0.x, p0.y));
            }
            // Repeats the first vertex at the end to close the outline. A radius of zero gives 36
            // points that are all the same.
            pt.Add(pt[0]);
            this.Polygon(pt);
        }

        /// <summary>
        /// Draw the outline of a circle using the current color and linetype settings
        /// </summary>
        /// <param name="cen">Centre point of circle</param>
        /// <param name="radius">Radius of circle</param>
        public void Circle(Geometry.Point3D cen, double radius)
        {
            Circle(cen.X, cen.Y, cen.Z, radius);
        }

        /// <summary>
        /// Draw the outline of a circle using the current color and linetype settings
        /// </summary>
        /// <param name="cen">Centre point of circle</param>
        /// <param name="radius">Radius of circle</param>
        public void Circle(Geometry.PointD cen, double radius)
        {
            Circle(cen.X, cen.Y, 0, radius);
        }

        /// <summary>
        /// Fills a list of points representing a polygon with a specific colour
        /// </summary>
        /// <param name="ptlist">Point list containing the polygon to fill</param>
        /// <param name="c">Colour to fill polygon with</param>
        public void FillPolygon(List<Geometry.PointD> ptlist, Color c)
        {
            // The polygon is drawn as a solid fill with the outline in the same colour, and it
            // ignores the current pen style and width.
            vdPolyline poly = new vdPolyline();
            poly.SetUnRegisterDocument(eDraw.Doc);
            poly.setDocumentDefaults();
            // An empty list gives a polyline that has no vertices.
            for (int i = 0; i < ptlist.Count; i++)
            {
                poly.VertexList.Add(new gPoint(ptlist[i].X, ptlist[i].Y, 0));
            }
            // A closed flag lets the fill include the edge from the last vertex back to the first.
            poly.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;

            // A new solid hatch replaces whatever hatch the document defaults set.
            poly.HatchProperties = new vdHatchProperties(VectorDraw.Professional.Constants.VdConstFill.VdFillModeSolid);
            poly.HatchProperties.FillColor.FromRGB(c.R, c.G, c.B);
            // The outline colour matches the fill so the edge does not show in a different colour.
            poly.PenColor.FromRGB(c.R, c.G, c.B);
            poly.Draw(this.vd);
        }

        /// <summary>
        /// Fill a circle with the current colour
        /// </summary>
        /// <param name="cen">Centre point of circle</param>
        /// <param name="radius">Radius of circle</param>
        public void FillCircle(Geometry.PointD cen, double radius)
        {
            // The vertices are generated the same way as in Circle: 35 points at steps of about
            // 0.1796 radians, then the first point repeated.
            List<Geometry.PointD> pt = new List<Geometry.PointD>();
            double pi = 2 * 22d / 7;
            int i; double ang, step;
            int maxSteps = 37;
            step = (pi) / (maxSteps - 2);
            for (i = 0; i < maxSteps - 2; i++)
            {
                ang = ( i - 1) * step;
                gPoint p0 = new gPoint();
                p0.x = cen.X + radius * Math.Cos(ang);
                p0.y = cen.Y + radius * Math.Sin(ang);
                p0.z = 0;
                pt.Add(new Geometry.PointD(p0.x, p0.y));
            }
            pt.Add(pt[0]);
            // The circle is filled with the colour set by Select_Pen.
            this.FillPolygon(pt, activeColor);
        }

        /// <summary>
        /// Draw a text object at the given location and specified style using the default color
        /// </summary>
        /// <param name="txt">Text to draw</param>
        /// <param name="xyz">Insertion location for text</param>
        /// <param name="style">VdText style object</param>
        /// <param name="h">Text height</param>
        public void TextString(string txt, Geometry.PointD xyz, Entity.VTextStyle style, double h)
        {
            // Uses no rotation, bottom-left justification and the current colour.
            TextString(txt, xyz.X, xyz.Y, 0, style, h, 0, Constants.TextHorizontalJustificationFlag.Left,
                       Constants.TextVerticalJustificationFlag.Bottom, activeColor);
        }

        /// <summary>
        /// Uses the current colour and places the text at z = 0.
        /// </summary>
        public void TextString(string txt, Geometry.PointD xyz, Entity.VTextStyle style, double h, double rot, Constants.TextHorizontalJustificationFlag horjust, Constants.TextVerticalJustificationFlag verjust)
        {
            TextString(txt, xyz.X, xyz.Y, 0, style, h, rot, horjust, verjust, activeColor);
        }

        public void TextString(string txt, Geometry.PointD xyz, Entity.VTextStyle style, double h, double rot, Constants.TextHorizontalJustificationFlag horjust, Constants.TextVerticalJustificationFlag verjust, Color color)
        {
            TextString(txt, xyz.X, xyz.Y, 0, style, h, rot, horjust, verjust, color);
        }

        /// <summary>
        /// Uses the current colour.
        /// </summary>
        public void TextString(string txt, double x, double y, double z, Entity.VTextStyle style, double h, double rot, Constants.TextHorizontalJustificationFlag horjust, Constants.TextVerticalJustificationFlag verjust)
        {
            TextString(txt, x, y, z, style, h, rot, horjust, verjust, activeColor);
        }

        /// <summary>
        /// Creates a temporary, unregistered text entity that is drawn once. The style comes from
        /// style.Me, so style must not be null.
        /// </summary>
        public void TextString(string txt, double x, double y, double z, Entity.VTextStyle style, double h, double rot, Constants.TextHorizontalJustificationFlag horjust, Constants.TextVerticalJustificationFlag verjust, Color color)
        {
            vdText t = new vdText();
            t.SetUnRegisterDocument(eDraw.Doc);
            t.setDocumentDefaults();
            // The style is set before the height and justification.
            t.Style = style.Me;
            t.VerJustify = (VectorDraw.Professional.Constants.VdConstVerJust)verjust;
            t.HorJustify = (VectorDraw.Professional.Constants.VdConstHorJust)horjust;
            t.PenColor.FromRGB(color.R, color.G, color.B);
            t.TextString = txt;
            t.InsertionPoint = Convertor.GeometryConvert.ToGPoint(new Geometry.Point3D(x, y, z));
            // The height is given in world units.
            t.Height = h;
            t.Rotation = rot;
            t.Draw(vd);
        }

        /// <summary>
        /// Draw a polygon with the specific point list, using the current colour, line style and weight
        /// </summary>
        /// <param name="ptlist">VectorDraw PointD list</param>
        public void Polygon(Geometry.PolygonD ptlist, double thickness)
        {
            // Goes to the Point3D list overload, which leaves the polyline without a closed flag.
            this.Polygon(ptlist.PointList, this.activeColor, activePenStyle, thickness);
        }

        public void Polygon(Geometry.PolygonD ptlist)
        {
            this.Polygon(ptlist.PointList, this.activeColor, activePenStyle, activePenWidth);
        }

        /// <summary>
        /// The Point3D version keeps each vertex's Z value. Unlike the PointD version, it does not
        /// set the closed flag and draws to the document's active render instead of vd.
        /// </summary>
        public void Polygon(List<Geometry.Point3D> ptlist, Color c, Constants.PenStyleConstant p, double penwidth)
        {
            vdPolyline polyline = new vdPolyline();
            polyline.SetUnRegisterDocument(eDraw.Doc);
            polyline.setDocumentDefaults();
            for (int i = 0; i < ptlist.Count; i++)
            {
                polyline.VertexList.Add(new gPoint(ptlist[i].X, ptlist[i].Y, ptlist[i].Z));
            }
            polyline.PenColor.FromRGB(c.R, c.G, c.B);
            polyline.PenWidth = penwidth;
            polyline.LineTypeScale = lineTypeVariable * vd.PixelSize;
            // The host's style is switched only long enough to read the matching line type, then
            // restored.
            Constants.PenStyleConstant id = eDraw.ActivePenStyle;
            eDraw.ActivePenStyle = p;
            polyline.LineType = eDraw.Doc.ActiveLineType;
            polyline.Draw(eDraw.Doc.ActiveRender);
            eDraw.ActivePenStyle = id;
        }

        /// <summary>
        /// The PointD version draws a closed outline at z = 0 to this render. The Rect, Circle and
        /// RectCentre methods all go through here.
        /// </summary>
        public void Polygon(List<Geometry.PointD> ptlist, Color c, Constants.PenStyleConstant p, double penwidth)
        {
            vdPolyline polyline = new vdPolyline();
            polyline.SetUnRegisterDocument(eDraw.Doc);
            polyline.setDocumentDefaults();
            for (int i = 0; i < ptlist.Count; i++)
            {
                polyline.VertexList.Add(new gPoint(ptlist[i].X, ptlist[i].Y, 0));
            }
            // Closed, so the last vertex joins back to the first without the caller repeating it.
            polyline.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
            polyline.PenColor.FromRGB(c.R, c.G, c.B);
            polyline.PenWidth = penwidth;
            polyline.LineTypeScale = lineTypeVariable * vd.PixelSize;
            // The same save, switch, read and restore sequence as the Line methods, so the host's
            // pen style is left unchanged.
            Constants.PenStyleConstant id = eDraw.ActivePenStyle;
            eDraw.ActivePenStyle = p;
            polyline.LineType = eDraw.Doc.ActiveLineType;
            polyline.Draw(vd);
            eDraw.ActivePenStyle = id;
        }

        /// <summary>
        /// Draw a polygon with the specific point list, using the current colour, line style and weight
        /// </summary>
        /// <param name="ptlist">VectorDraw Point3D list</param>
        public void Polygon(List<Geometry.Point3D> ptlist, double thickness)
        {
            // Use current settings
            this.Polygon(ptlist, this.activeColor, activePenStyle, thickness);
        }

        /// <summary>
        /// Draw a polygon with the specific point list, using the current colour, line style and weight
        /// </summary>
        /// <param name="ptlist">VectorDraw PointD list</param>
        public void Polygon(List<Geometry.PointD> ptlist)
        {
            this.Polygon(ptlist, this.activeColor, activePenStyle, activePenWidth);
        }

        /// <summary>
        /// Draw a polygon with the specific point list, using the current colour, line style and weight
        /// </summary>
        /// <param name="ptlist">VectorDraw PointD list</param>
        /// <param name="thickness">Width of line</param>
        public void Polygon(List<Geometry.PointD> ptlist, double thickness)
        {
            this.Polygon(ptlist, this.activeColor, activePenStyle, thickness);
        }

        /// <summary>
        /// Draw a polygon with the specific point list, using the current colour, line style and weight
        /// </summary>
        /// <param name="ptlist">VectorDraw Point3D array</param>
        public void Polygon(Geometry.Point3D[] ptlist, double thickness)
        {
            // Copies the array so the list overload can be reused; a null array throws here.
            List<Geometry.Point3D> lst = new List<Geometry.Point3D>(ptlist);
            this.Polygon(lst, this.activeColor, activePenStyle, thickness);
        }

        /// <summary>
        /// Draw a polygon with the specific point list, using the current colour, line style and weight
        /// </summary>
        /// <param name="ptlist">VectorDraw PointD list</param>
        public void Polygon(Geometry.PointD[] ptlist, double thickness)
        {
            // Copies the array into a list; the result is drawn closed at z = 0.
            List<Geometry.PointD> lst = new List<Geometry.PointD>(ptlist);
            this.Polygon(lst, this.activeColor, activePenStyle, thickness);
        }

        /// <summary>
        /// Draw a polygon with the specific point list, using the current colour, line style and weight
        /// </summary>
        /// <param name="ptlist">VectorDraw PointD list</param>
        public void Polygon(Geometry.PointD[] ptlist)
        {
            // Copies the array and draws it with the current pen width.
            List<Geometry.PointD> lst = new List<Geometry.PointD>(ptlist);
            this.Polygon(lst, this.activeColor, activePenStyle, activePenWidth);
        }

        /// <summary>
        /// Draw an open polyline with the specific point list, using the current colour, line style and weight
        /// </summary>
        /// <param name="ptlist">VectorDraw PointD list</param>
        public void Polyline(List<Geometry.PointD> ptlist)
        {
            // Like the PointD Polygon, but the end points are not joined.
            vdPolyline polyline = new vdPolyline();
            polyline.SetUnRegisterDocument(eDraw.Doc);
            polyline.setDocumentDefaults();
            for (int i = 0; i < ptlist.Count; i++)
            {
                polyline.VertexList.Add(new gPoint(ptlist[i].X, ptlist[i].Y, 0));
            }
            // The open flag leaves the last vertex unconnected to the first.
            polyline.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagOPEN;
            polyline.PenColor.FromRGB(activeColor.R, activeColor.G, activeColor.B);
            polyline.PenWidth = activePenWidth;
            polyline.LineTypeScale = lineTypeVariable * vd.PixelSize;
            Constants.PenStyleConstant id = eDraw.ActivePenStyle;
            eDraw.ActivePenStyle = activePenStyle;
            polyline.LineType = eDraw.Doc.ActiveLineType;
            polyline.Draw(vd);
            eDraw.ActivePenStyle = id;
        }

        /// <summary>
        /// Draw an entity to the drawing
        /// </summary>
        /// <param name="ent">VDrawEntity object</param>
        public void Entity(Entity.VGeometry ent)
        {
            // Draws the wrapped figure with its own properties; the current pen settings are not
            // applied.
            ent.m_figure.Draw(vd);
        }

        /// <summary>
        /// Draws a line from the x,y of pt1 to the x,y of pt2.
        /// But you must have started the drawing with some specific parameters,
        /// so the drawing is drawn in Pixel instead of the current world units
        /// </summary>
        /// <param name="pt1">First point</param>
        /// <param name="pt2">Second point</param>
        public void DrawLine_Pixel(Geometry.Point3D pt1, Geometry.Point3D pt2)
        {
            // Draws in pixel coordinates, so the Z values are passed on but the render must
            // already be in pixel mode.
            vd.PixelLineDraw(Convertor.GeometryConvert.ToGPoint(pt1), Convertor.GeometryConvert.ToGPoint(pt2));
        }

        #region View Routines

        /// <summary>
        /// Push a matrix onto the pixel to view stack and store it so the view system can be restored to this state
        /// </summary>
        /// <param name="m">Existing VectorDraw matrix instance</param>
        public void PushMatrix(Matrix m)
        {
            // Each push needs a matching PopMatrix.
            vd.PushMatrix(m);
        }

        /// <summary>
        /// Push a matrix onto the pixel to view stack and store it so the view system can be restored to this state
        /// </summary>
        /// <param name="m">Existing VectorDraw matrix instance</param>
        public void PushMatrix(Entity.VMatrix m)
        {
            // The current view matrix is pushed before m, so this overload adds two entries to the
            // stack.
            vd.PushToViewMatrix();
            vd.PushMatrix(m.m_mat);
        }

        /// <summary>
        /// Push a matrix onto the pixel to view stack and store it so the view system can be restored to this state
        /// </summary>
        public void PushMatrix()
        {
            // Saves the current view matrix so a later PopMatrix can return to it.
            vd.PushToViewMatrix();
        }

        /// <summary>
        /// Push an initialised matrix onto the pixel to view stack and store it so the view system can be restored to this state
        /// </summary>
        public void InitMatrix()
        {
            // An identity matrix is pushed, which needs a matching PopMatrix.
            Matrix mat = new Matrix();
            mat.IdentityMatrix();
            vd.PushMatrix(mat);
        }

        /// <summary>
        /// Pop the view matrix system on the stack
        /// </summary>
        public void PopMatrix()
        {
            vd.PopMatrix();
        }

        /// <summary>
        /// Set the current matrix to the specified value
        /// </summary>
        /// <param name="m">Visible matrix</param>
        public void SetCurrentMatrix(Matrix m)
        {
            vd.SetCurrentMatrix(m);
        }

        #endregion

        #region Stack Push / Pop methods

        /// <summary>
        /// Push a system colour, line weight and line pattern
        /// </summary>
        /// <param name="penstyle">GDIPen style to use</param>
        public void PushPenstyle(vdGdiPenStyle penstyle)
        {
            // Each pen push needs a matching PopPenstyle. These stacks are separate from the
            // activeColor and activePenStyle fields used by Line and Polygon.
            vd.PushPenstyle(penstyle);
        }

        /// <summary>
        /// Push a system colour and line weight
        /// </summary>
        /// <param name="color">The line colour to use</param>
        /// <param name="stdwidth">The line weight to use</param>
        public void PushPenstyle(Color color, double stdwidth)
        {
            vd.PushPenstyle(color, stdwidth);
        }

        /// <summary>
        /// Push a system colour, line weight and line pattern
        /// </summary>
        /// <param name="color">The line colour to use</param>
        /// <param name="stdwidth">The line weight to use</param>
        /// <param name="linetype">Line style to use</param>
        public void PushPenstyle(Color color, double stdwidth, LineType linetype)
        {
            vd.PushPenstyle(color, stdwidth, linetype);
        }

        /// <summary>
        /// Pop the last used pen style
        /// </summary>
        public void PopPenstyle()
        {
            vd.PopPenstyle();
        }

        #endregion

        #region Convert routines

        /// <summary>
        /// Retrieve a default scale for best draw
        /// </summary>
        /// <param name="b">An existing Box object</param>
        /// <returns>The maximum size of an object, to increase it to full screen in intervals of 10</returns>
        public double GetFittingViewSize(Box b)
        {
            // Passed straight to the render, which returns its fitting view size for the box.
            return vd.GetFittingViewSize(b);
        }

        /// <summary>
        /// Convert a view coodinate to pixel, given x and y values
        /// </summary>
        /// <param name="inx">View x value</param>
        /// <param name="iny">View y argument</param>
        /// <param name="outx">Resultant pixel x value</param>
        /// <param name="outy">Resultant pixel y value</param>
        public void Convert_ViewToPixel(double inx, double iny, ref int outx, ref int outy)
        {
            // The fractional part is truncated toward zero instead of rounded. For example, 12.9
            // becomes 12 and -0.5 becomes 0.
            gPoint p = vd.View2PixelD(new gPoint(inx, iny));
            outx = (int)p.x;
            outy = (int)p.y;
        }

        /// <summary>
        /// Convert a view coodinate to pixel, given Point3D argument
        /// </summary>
        /// <param name="inpt">View coordinate</param>
        /// <param name="outpt">Resultant pixel coordinate</param>
        public void Convert_ViewToPixel(Geometry.Point3D inpt, ref Geometry.Point3D outpt)
        {
            // Keeps the fractional pixel values, unlike the int overload.
            gPoint p = vd.View2PixelD(Convertor.GeometryConvert.ToGPoint(inpt));
            outpt = Convertor.GeometryConvert.FromValue(p);
        }

        /// <summary>
        /// Convert a pixel coodinate to view, given x and y values
        /// </summary>
        /// <param name="inx">Pixel x value</param>
        /// <param name="iny">Pixel y argument</param>
        /// <param name="outx">Resultant view x value</param>
        /// <param name="outy">Resultant view y value</param>
        public void Convert_PixelToView(int inx, int iny, ref double outx, ref double outy)
        {
            // Pixel input is whole numbers, so the view result is accurate only to one pixel.
            gPoint p = vd.Pixel2View(new Point(inx, iny));
            outx = p.x;
            outy = p.y;
        }

        /// <summary>
        /// Convert a pixel coodinate to view, given Point3D argument
        /// </summary>
        /// <param name="inpt">Pixel coordinate</param>
        /// <param name="outpt">Resultant view coordinate</param>
        public void Convert_PixelToView(Geometry.Point3D inpt, ref Geometry.Point3D outpt)
        {
            // The input X and Y are truncated to whole pixels and Z is ignored.
            gPoint p = vd.Pixel2View(new Point((int)inpt.X, (int)inpt.Y));
            outpt = Convertor.GeometryConvert.FromValue(p);
        }

        /// <summary>
        /// Convert from World to View coordinates, using x,y,z doubles
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        /// <param name="z">Z value</param>
        public void Convert_WorldToView(ref double x, ref double y, ref double z)
        {
            // All three values are replaced in place by the view coordinates.
            gPoint p = vd.WorldToView(new gPoint(x, y, z));
            x = p.x; y = p.y; z = p.z;
        }

        /// <summary>
        /// Convert from World to View coordinates, using Point3D argument
        /// </summary>
        /// <param name="pt">Pass and return by reference</param>
        public void Convert_WorldToView(ref Geometry.Point3D pt)
        {
            gPoint result = vd.WorldToView(Convertor.GeometryConvert.ToGPoint(pt));
            pt = Convertor.GeometryConvert.FromValue(result);
        }

        /// <summary>
        /// Convert from View to World coordinates, using x,y,z doubles
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        /// <param name="z">Z value</param>
        public void Convert_ViewToWorld(ref double x, ref double y, ref double z)
        {
            // Uses ViewToRealWorldPoint for the reverse conversion of WorldToView.
            gPoint p = vd.ViewToRealWorldPoint(new gPoint(x, y, z));
            x = p.x; y = p.y; z = p.z;
        }

        /// <summary>
        /// Convert from View to World coordinates, using Point3D argument
        /// </summary>
        /// <param name="pt">Pass and return by reference</param>
        public void Convert_ViewToWorld(ref Geometry.Point3D pt)
        {
            gPoint result = vd.ViewToRealWorldPoint(Convertor.GeometryConvert.ToGPoint(pt));
            pt = Convertor.GeometryConvert.FromValue(result);
        }
        #endregion

        #region Screen Manipulation Routines

        /// <summary>
        /// Clears the background using a specific colour
        /// </summary>
        /// <param name="color">The colour to use to clear the background</param>
        public void ClearBackground(Color color)
        {
            vd.Clear(color);
        }

        /// <summary>
        /// Passed straight to the render.
        /// </summary>
        public void Init()
        {
            vd.Init();
        }

        public void InitTimer(bool enable)
        {
            vd.InitTimer(enable);
        }

        /// <summary>
        /// Passed straight to the render. Calls must be paired with EndDraw, and this is separate
        /// from the session the constructor may have started.
        /// </summary>
        public void StartDraw(bool update)
        {
            vd.StartDraw(update);
        }

        /// <summary>
        /// Ending a session that the constructor started would leave Dispose to end it a second
        /// time.
        /// </summary>
        public void EndDraw()
        {
            vd.EndDraw();
        }

        /// <summary>
        /// Must be paired with UnLock.
        /// </summary>
        public void Lock()
        {
            vd.Lock();
        }

        public void UnLock()
        {
            vd.UnLock();
        }

        #endregion

        #region Draw arc

        /// <summary>
        /// Draws an arc
        /// </summary>
        /// <param name="cenx">Centre x point of arc</param>
        /// <param name="ceny">Centre y point of arc</param>
        /// <param name="cenz">Centre z point of arc</param>
        /// <param name="radius">Radius of arc</param>
        /// <param name="sang">Start angle of arc</param>
        /// <param name="eang">End angle of arc</param>
        public void Arc(double cenx, double ceny, double cenz, double radius, double sang, double eang)
        {
            // A temporary arc drawn with the document defaults; the current pen colour, width and
            // style are not applied.
            vdArc arc = new vdArc();
            arc.SetUnRegisterDocument(eDraw.Doc);
            arc.setDocumentDefaults();
            arc.Center = new gPoint(cenx, ceny, cenz);
            arc.Radius = radius;
            // The angles are passed to vdArc unchanged, in the units that vdArc uses.
            arc.StartAngle = sang;
            arc.EndAngle = eang;
            arc.Draw(vd);
        }

        /// <summary>
        /// Draws an arc
        /// </summary>
        /// <param name="cen">Centre x, y, z point of arc</param>
        /// <param name="radius">Radius of arc</param>
        /// <param name="sang">Start angle of arc</param>
        /// <param name="eang">End angle of arc</param>
        public void Arc(Geometry.Point3D cen, double radius, double sang, double eang)
        {
            Arc(cen.X, cen.Y, cen.Z, radius, sang, eang);
        }

        /// <summary>
        /// Draws an arc
        /// </summary>
        /// <param name="cen">Centre x, y point of arc</param>
        /// <param name="radius">Radius of arc</param>
        /// <param name="sang">Start angle of arc</param>
        /// <param name="eang">End angle of arc</param>
        public void Arc(Geometry.PointD cen, double radius, double sang, double eang)
        {
            Arc(cen.X, cen.Y, 0, radius, sang, eang);
        }

        #endregion Draw arc

        #region Font measure routines

        /// <summary>
        /// Retrieve the Width and Height of a text string using a specific style and size
        /// </summary>
        /// <param name="str">String to measure</param>
        /// <param name="txtstyle">Style of font to use</param>
        /// <param name="height">Size of the text</param>
        /// <param name="Width">Actual Width of text</param>
        /// <param name="Height">Actual Height of text</param>
        public void GetTextSize(string str, Entity.VTextStyle txtstyle, double height, ref double Width, ref double Height)
        {
            // The native style from txtstyle.Me is used, so txtstyle must not be null.
            GetTextSize(str, txtstyle.Me, height, ref Width, ref Height);
        }

        /// <summary>
        /// Retrieve the Width and Height of a text string using a specific style and size
        /// </summary>
        /// <param name="str">String to measure</param>
        /// <param name="txtstyle">Style of font to use</param>
        /// <param name="height">Size of the text</param>
        /// <param name="Width">Actual Width of text</param>
        /// <param name="Height">Actual Height of text</param>
        public void GetTextSize(string str, vdTextstyle txtstyle, double height, ref double Width, ref double Height)
        {
        }

        #endregion Font measure routines

        #region Select routines

        /// <summary>
        /// Set the pen style: solid, dot, dash, hidden, centre, etc.
        /// </summary>
        /// <param name="p">PenStyleConstant value</param>
        /// <param name="color">Colour to use</param>
        /// <param name="penwidth">Width of object pen in pixels</param>
        public void Select_Pen(Constants.PenStyleConstant p, Entity.VColor color, double penwidth)
        {
            // Only the fields are stored; nothing is drawn. The stored values apply to later calls
            // that take no pen arguments.
            activePenStyle = p;
            // The colour's alpha channel is not carried over, so the active colour is always
            // opaque. Each component is cast to int and must be between 0 and 255, otherwise
            // Color.FromArgb throws.
            activeColor = Color.FromArgb(color.Red, color.Green, color.Blue);
            // The width is stored as given.
            activePenWidth = penwidth;
        }

        public void SelectTexture(bool checkRenderMode)
        {
            vd.SelectTexture(checkRenderMode);
        }

        /// <summary>
        /// Returns the previous mix mode so the caller can restore it.
        /// </summary>
        public GDIDraw.drawingMode SetROP(GDIDraw.drawingMode MixMode)
        {
            return vd.SetMixMode(MixMode);
        }

        public GDIDraw.drawingMode GetROP()
        {
            return vd.GetMixMode();
        }

        #endregion

        /// <summary>
        /// Gets or sets the drawing backgroung color
        /// </summary>
        public Color BkColor { get { return vd.BkColor; } set { vd.BkColor = value; } }

        /// <summary>
        /// Gets the current clipping bounds. This is the same as DevRegion.Origin and DevRegion.Extends
        /// </summary>
        public ClipLineObj ClipBounds { get { return vd.ClipBounds; } }

        /// <summary>
        /// Gets the current clipping region. When you want to draw outside these bounds, for example tooltips or shadows
        /// you have to temporarily reset/deactivate the ClipingRegions
        /// </summary>
        public ClipRegion ClippingRegion { get { return vd.ClippingRegion; } }

        /// <summary>
        /// Gets or sets the curve resolution
        /// </summary>
        public int CurveResolution { get { return vd.CurveResolution; } set { vd.CurveResolution = value; } }

        /// <summary>
        /// Gets the pixel size in current world units for only dy. If you multiple this value with 2 you simulate one pixel
        /// </summary>
        public double CurveResPixelSize { get { return vd.CurveResPixelSize; } }

        /// <summary>
        /// Gets the current matrix used to transform from pixel to World units.
        /// </summary>
        public Matrix CurrentMatrix { get { return vd.CurrentMatrix; } }

        /// <summary>
        /// Gets or sets the Display mode
        /// </summary>
        public vdRender.DisplayMode Display { get { return vd.Display; } set { vd.Display = value; } }

        /// <summary>
        /// Gets the DpiY (resolution) of current graphics object
        /// </summary>
        public float DpiY { get { return vd.DpiY; } }

        /// <summary>
        /// Gets a stack of object that have to be drawed.
        /// </summary>
        public Stack<object> DrawFigureList { get { return vd.DrawFigureList; } }

        /// <summary>
        /// Gets or sets the extents of the current drawing. This is calculated when the drawing is loaded
        /// </summary>
        public VectorDraw.Geometry.Box DrawingExtents { get { return vd.DrawingExtents; } set { vd.DrawingExtents = value; } }

        /// <summary>
        /// Gets or sets the directional light focal length
        /// </summary>
        public double FocalLength { get { return vd.FocalLength; } set { vd.FocalLength = value; } }

        /// <summary>
        /// Gets or sets the vdRenderGlobalProperties object that holds the render global properties
        /// </summary>
        public vdRenderGlobalProperties GlobalProperties { get { return vd.GlobalProperties; } set { vd.GlobalProperties = value; } }

        /// <summary>
        /// Gets the current System.Drastring.Graphics object. This of usefull in cases you want to draw with GDI
        /// </summary>
        public System.Drawing.Graphics graphics { get { return vd.graphics; } }

        /// <summary>
        /// Gets a stack with the existing highlight filters
        /// </summary>
        public Stack<vdRender.HighLightFilter> highLightFilterStack { get { return vd.highLightFilterStack; } }

        /// <summary>
        /// Gets or sets if the render Is Black And White
        /// </summary>
        public bool IsBlackAndWhite { get { return vd.IsBlackAndWhite; } set { vd.IsBlackAndWhite = value; } }

        /// <summary>
        /// Gets if we can use MemoryBitmap to print
        /// </summary>
        public bool IsPrinting { get { return vd.IsPrinting; } }

        /// <summary>
        /// Gets if the render is set to wireframe 2d
        /// </summary>
        public bool IsWire2D { get { return vd.IsWire2d; } }

        /// <summary>
        /// Gets or sets the lens angle for directional light
        /// </summary>
        public double LensAngle { get { return vd.LensAngle; } set { vd.LensAngle = value; } }

        /// <summary>
        /// Gets or sets the pen that is used when Lock method is called
        /// </summary>
        public vdGdiPenStyle LockPenStyle { get { return vd.LockPenStyle; } set { vd.LockPenStyle = value; } }

        /// <summary>
        /// Gets or sets the area in pixel coordinates that is invalidated after last EndDraw call
        /// </summary>
        public System.Drawing.Rectangle IvalidateRect { get { return vd.IvalidateRect; } set { vd.IvalidateRect = value; } }

        /// <summary>
        /// Gets or sets the current layout render. This is used for DualViewport drawing
        /// </summary>
        public vdRender LayoutRender { get { return vd.LayoutRender; } set { vd.LayoutRender = value; } }

        /// <summary>
        /// Gets or sets the memory Bitmap that is used for buffered rendering. You have to call MemoryBitmap.Dispose()
        /// after you finish the rendering
        /// </summary>
        public Bitmap MemoryBitmap { get { return vd.MemoryBitmap; } set { vd.MemoryBitmap = value; } }

        /// <summary>
        /// Gets the Height of the drawing viewport
        /// </summary>
        public 
            int Height { get { return vd.Height; } set { vd.Height = value; } }

        /// <summary>
        /// Gets the Width of drawing viewport
        /// </summary>
        public int Width { get { return vd.Width; } set { vd.Width = value; } }

        /// <summary>
        /// Gets or sets the Device Context offset from the System.Drawing.Graphics object that owns this render
        /// </summary>
        public Point OwnerGraphicsOffset { get { return vd.OwnerGraphicsOffset; } set { vd.OwnerGraphicsOffset = value; } }

        /// <summary>
        /// Gets the palette that contains the vdGdiPenStyle collection
        /// </summary>
        public vdGdiPenStyles Palette { get { return vd.Palette; } }

        /// <summary>
        /// Gets the vdGdiPenStyle that represents the pen that will be used for drawing operations
        /// </summary>
        public vdGdiPenStyle PenStyle { get { return vd.PenStyle; } }

        /// <summary>
        /// Gets a stack with all the existing pen styles. These Pens can be set by using the PushPenstyle
        /// </summary>
        public Stack<vdGdiPenStyle> PenStyleStack { get { return vd.PenStyleStack; } }

        /// <summary>
        /// Gets or sets if the prespective mode is activated
        /// </summary>
        public bool PerspectiveMod { get { return vd.PerspectiveMod == vdRender.VdConstPerspectiveMod.PerspectON; } set { vd.PerspectiveMod = value ? vdRender.VdConstPerspectiveMod.PerspectON : vdRender.VdConstPerspectiveMod.PerspectOFF; } }

        /// <summary>
        /// Gets the pixel size in current world units for only dy. If you multiple this value with 2 you simulate one pixel
        /// </summary>
        public double PixelSize { get { return vd.PixelSize; } }

        /// <summary>
        /// Gets or sets the rendermode. This can be flat, gouraud or phong
        /// </summary>
        public vdRender.Mode RenderMode { get { return vd.RenderMode; } set { vd.RenderMode = value; } }

        /// <summary>
        /// Gets or sets if the hidden grid edges are visible and if can be snapped
        /// </summary>
        public bool ShowHidenEdges { get { return vd.ShowHidenEdges; } set { vd.ShowHidenEdges = value; } }

        /// <summary>
        /// Gets or sets if will show the UCS icon
        /// </summary>
        public bool ShowUCSAxis { get { return vd.ShowUCSAxis; } set { vd.ShowUCSAxis = value; } }

        /// <summary>
        /// Gets or sets the angle of the snap
        /// </summary>
        public double SnapAngle { get { return vd.SnapAngle; } set { vd.SnapAngle = value; } }

        /// <summary>
        /// Gets or sets the snap Iso
        /// </summary>
        public vdRender.VdConstSnapIso SnapIso { get { return vd.SnapIso; } set { vd.SnapIso = value; } }

        /// <summary>
        /// Gets or sets the snap style
        /// </summary>
        public vdRender.VdConstSnapStyle SnapStyle { get { return vd.SnapStyle; } set { vd.SnapStyle = value; } }

        /// <summary>
        /// Gets if the vdRender has been started
        /// </summary>
        public bool Started { get { return vd.Started; } }

        /// <summary>
        /// Gets if the Light are supported by the render object. Depending on the OpenGLInterface may return False
        /// </summary>
        public bool SupportLights { get { return vd.SupportLights; } }

        /// <summary>
        /// Gets if the Section clipping planes are supported by the render object. Depending of the OpenGLInterface
        /// </summary>
        public bool SupportSectionClips { get { return vd.SupportSectionClips; } }

        /// <summary>
        /// Gets the vdBaseView system color. This is either black or white, depending on background color.If the background color is leight black
        /// else white
        /// </summary>
        public System.Drawing.Color SystemPenColor { get { return vd.SystemPenColor; } }

        /// <summary>
        /// Gets the twis angle of snap
        /// </summary>
        public double TwistAngle { get { return vd.TwistAngle; } }

        /// <summary>
        /// Gets or sets the upper left point of the view area
        /// </summary>
        public System.Drawing.Point UpperLeft { get { return vd.UpperLeft; } set { vd.UpperLeft = value; } }

        /// <summary>
        /// Gets the Wire matrix that it transforms from pixel to view units
        /// </summary>
        public Matrix Pixel2ViewMatrix { get { return vd.Pixel2ViewMatrix; } }


        /// <summary>
        /// Gets the wire matrix that it transforms from View to Pixel units
        /// </summary>
        public Matrix View2PixelMatrix { get { return vd.View2PixelMatrix; } }


        /// <summary>
        /// Gets the Matrix that it transforms from views to drawing world units
        /// </summary>
        public Matrix View2WorldMatrix { get { return vd.View2Worldmatrix; } }


        /// <summary>
        /// Gets the Matrix that it transforms from world to pixels units
        /// </summary>
        public Matrix World2Pixelmatrix { get { return vd.World2Pixelmatrix; } }


        /// <summary>
        /// Gets or sets the center of viewing area in the world coordinate system
        /// </summary>
        public Geometry.Point3D ViewCenter { get { return Convertor.GeometryConvert.FromValue(vd.ViewCenter); } set { vd.ViewCenter = Convertor.GeometryConvert.ToGPoint(value); } }

        /// <summary>
        /// Gets the direction the viewing area
        /// </summary>
        public Geometry.Point3D ViewDir { get { return Convertor.GeometryConvert.FromValue(vd.ViewDir); } }

        /// <summary>
        /// Gets or sets the view size in drawing World Units
        /// </summary>
        public double ViewSize { get { return vd.ViewSize; } set { vd.ViewSize = value; } }

        /// <summary>
        /// Gets or sets the scale of current view. This is applicable only when the ModelSpace or a Viewport Entity
        /// are Visible
        /// </summary>
        public double VportScale { get { return vd.VportScale; } set { vd.VportScale = value; } }

        #region Dispose code

        /// <summary>
        /// Guards against a second Dispose ending the draw session twice.
        /// </summary>
        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            // No finalizer is shown, so this call has no finalizer of its own to suppress.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing parameter is false only when called from a finalizer. In that case the
        /// render is left alone, because it may already have been collected.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Scrap managed resources.
                    if (gText != null)
                    {
                        // The text entity created in the constructor is released first.
                        gText.Dispose();
                        gText = null;
                    }
                    if (vd != null)
                    {
                        // End drawing
                        if (_stopOnDispose) vd.EndDraw();
                        // Clearing the field makes any later call through this wrapper throw
                        // instead of drawing on a render it no longer owns.
                        vd = null;
                    }
                    if (eDraw != null)
                    {
                        // The reference is dropped, and the host object is not disposed because
                        // this class does not own it.
                        eDraw = null;
                    }
                }
                // Set even when disposing is false, so a later call does nothing.
                this.disposed = true;
            }
        }

        #endregion

    }
}
