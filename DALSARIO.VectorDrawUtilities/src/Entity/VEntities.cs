/*
 * Wraps one drawing-engine entity collection (a model space or a layout) so that callers work with
 * VGeometry wrappers instead of raw vdFigure objects. Create stores the collection reference.
 * Count, the indexer and enumeration read through that reference and wrap each figure with
 * VDrawConvert.FromVdFigure. Nearly every Add method follows the same steps: build a new engine
 * figure, add it to the collection with AddItem, then wrap it in the matching V type and set its
 * properties through the wrapper. The PointD and separate-coordinate overloads convert their input
 * and forward to the Point3D version. Removal and ordering calls pass the wrapper's m_figure to
 * the collection.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;
using System;
using System.Collections;
using System.Collections.Generic;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Thin wrapper over a vdEntities collection, such as a model space or layout; it holds no
    /// entities of its own.
    /// </summary>
    public sealed class VEntities : IEnumerable, IDisposable
    {
        //vdocumentModelspace 及 ActiveLayout都屬於vdEntities
        VectorDraw.Professional.vdCollections.vdEntities vddoc;
        /// <summary>
        /// Set once by Dispose(bool), so any later Dispose call does nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Private constructor, so instances come only from Create.
        /// </summary>
        VEntities(VectorDraw.Professional.vdCollections.vdEntities _doc)
        {
            // No null check is made here; a null collection is stored as given and only fails when
            // a member first uses it.
            vddoc = _doc;
        }

        /// <summary>
        /// link vdEntities to hdEntities
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        public static VEntities Create(VectorDraw.Professional.vdCollections.vdEntities reference)
        {
            // Each call builds a separate wrapper. Two wrappers over the same collection share it,
            // so a figure added through one is counted and enumerated by the other.
            return new VEntities(reference);
        }

        public int Count
        {
            get
            {
                // Read live from the collection, so it includes figures added by any route, not
                // only through this wrapper.
                return vddoc.Count;
            }
        }

        /// <summary>
        /// Range checking is left to the underlying collection. A wrapper read here can be passed
        /// back to RemoveItem, FindItem or ChangeOrder, because those methods use its m_figure.
        /// </summary>
        public VGeometry this[int index]
        {
            get
            {
                // Wraps the figure anew on each read, so the same index gives a fresh wrapper
                // object every time.
                return VDrawConvert.FromVdFigure(vddoc[index]);
            }
        }

        public void Add(VGeometry item)
        {
            // The engine figure inside the wrapper is added, not the wrapper itself; this is how a
            // face built by Add3DFace gets placed.
            vddoc.AddItem(item.m_figure);
        }

        public void AddItem(VGeometry item)
        {
            // Alias of Add, with the same effect.
            Add(item);
        }

        /// <summary>
        /// This is the only Add method that does not put the new figure into the collection; call
        /// Add on the result to place it.
        /// </summary>
        public V3DFace Add3DFace(List<Point3D> ptlist)
        {
            vd3DFace f3d = new vd3DFace();
            // ToGPoint converts the points to engine points and keeps the order of ptlist, which
            // sets the face's vertex order.
            f3d.VertexList.AddRange(ptlist.ToGPoint());
            return new V3DFace(f3d);
        }

        public VArc AddArc(Point3D pt1, double radius, double sAngle, double eAngle)
        {
            vdArc arc = new vdArc();
            // The figure is added before its properties are set, so the initializer below writes
            // to an item already in the collection.
            vddoc.AddItem(arc);
            // Object initializer assignments run in the written order: centre, radius, start
            // angle, end angle. The angle values are passed through as given.
            return new VArc(arc)
            {
                Center = pt1,
                Radius = radius,
                StartAngle = sAngle,
                EndAngle = eAngle
            };
        }

        public VArc AddArc(PointD pt1, double radius, double sAngle, double eAngle)
        {
            // The PointD is turned into a Point3D by a cast from the geometry library, then
            // handled by the Point3D overload.
            return AddArc((Point3D)pt1, radius, sAngle, eAngle);
        }

        public VArc AddArc(double x, double y, double z, double radius, double sAngle, double eAngle)
        {
            return AddArc(new Point3D(x, y, z), radius, sAngle, eAngle);
        }

        public VArc AddArc(double x, double y, double radius, double sAngle, double eAngle)
        {
            // Two-coordinate overloads fix z at 0. For example, AddArc(1, 2, 5, 0, 1) gives the
            // same arc as AddArc(new Point3D(1, 2, 0), 5, 0, 1).
            return AddArc(new Point3D(x, y, 0), radius, sAngle, eAngle);
        }

        public VAttrib AddAttrib(bool isVisible, string tag, string prompt, string value, Point3D pt, double height)
        {
            vdAttrib att = new vdAttrib();
            // Attributes follow the same add-then-set order as the other figures. Visibility comes
            // from isVisible: true gives Visible and false gives Invisible.
            vddoc.AddItem(att);
            // The prompt argument is never applied to the attribute.
            return new VAttrib(att)
            {
                Visible = isVisible ? vdFigure.VisibilityEnum.Visible : vdFigure.VisibilityEnum.Invisible,
                TagString = tag,
                ValueString = value,
                AlignmentPoint = pt,
                Height = height
            };
        }

        public VAttrib AddAttrib(bool isVisible, string tag, string prompt, string value, PointD pt, double height)
        {
            return AddAttrib(isVisible, tag, prompt, value, (Point3D)pt, height);
        }

        public VCircle AddCircle(Point3D pt1, double radius)
        {
            vdCircle cir = new vdCircle();
            vddoc.AddItem(cir);
            // The centre is set before the radius, through the VCircle wrapper's CentrePoint
            // property.
            return new VCircle(cir)
            {
                CentrePoint = pt1,
                Radius = radius
            };
        }

        public VCircle AddCircle(PointD pt1, double radius)
        {
            return AddCircle((Point3D)pt1, radius);
        }

        public VCircle AddCircle(double x, double y, double z, double radius)
        {
            return AddCircle(new Point3D(x, y, z), radius);
        }

        public VCircle AddCircle(double x, double y, double radius)
        {
            return AddCircle(new Point3D(x, y, 0), radius);
        }

        public VEllipse AddEllipse(Point3D pt1, double min, double maj, double angle)
        {
            vdEllipse elp = new vdEllipse();
            // Added to the collection before any axis or angle is set.
            vddoc.AddItem(elp);
            // The initializer runs in written order, so the minor axis is set before the major
            // angle and major axis.
            return new VEllipse(elp)
            {
                Center = pt1,
                MinorAxis = min,
                MajorAngle = angle,
                MajorAxis = maj
            };
        }

        public VEllipse AddEllipse(PointD pt1, double min, double maj, double angle)
        {
            return AddEllipse((Point3D)pt1, min, maj, angle);
        }

        public VEllipse AddEllipse(double x, double y, double z, double min, double maj, double angle)
        {
            return AddEllipse(new Point3D(x, y, z), min, maj, angle);
        }

        public VEllipse AddEllipse(double x, double y, double min, double maj, double angle)
        {
            return AddEllipse(new Point3D(x, y, 0), min, maj, angle);
        }

        public VImage AddImage(string filename, Point3D pt1, double scale)
        {
            vdImage img = new vdImage();
            vddoc.AddItem(img);
            // ImageDefinition = { Name = filename } is a nested initializer: it does not assign a
            // new definition, it sets Name on the object that the ImageDefinition getter returns.
            return new VImage(img)
            {
                Center = pt1,
                ImageScale = scale,
                ImageDefinition = { Name = filename }
            };
        }

        public VImage AddImage(string filename, PointD pt1, double scale)
        {
            return AddImage(filename, (Point3D)pt1, scale);
        }

        public VImage AddImage(string filename, double x, double y, double z, double scale)
        {
            return AddImage(filename, new Point3D(x, y, z), scale);
        }

        public VImage AddImage(string filename, double x, double y, double scale)
        {
            return AddImage(filename, new Point3D(x, y, 0), scale);
        }

        public VLine AddLine(Point3D pt1, Point3D pt2)
        {
            vdLine line = new vdLine();
            vddoc.AddItem(line);
            // Start and end points are stored as given; equal points are not rejected here.
            return new VLine(line)
            {
                StartPoint = pt1,
                EndPoint = pt2
            };
        }

        public VLine AddLine(PointD pt1, PointD pt2)
        {
            return AddLine((Point3D)pt1, (Point3D)pt2);
        }

        public VLine AddLine(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            return AddLine(new Point3D(x1, y1, z1), new Point3D(x2, y2, z2));
        }

        public VLine AddLine(double x1, double y1, double x2, double y2)
        {
            // Both ends get z = 0, so the line lies in the XY plane.
            return AddLine(new Point3D(x1, y1, 0), new Point3D(x2, y2, 0));
        }

        public VPoint AddPoint(Point3D pt)
        {
            vdPoint point = new vdPoint();
            vddoc.AddItem(point);
            // A point figure only needs its position, which is set through Center.
            return new VPoint(point)
            {
                Center = pt
            };
        }

        public VPoint AddPoint(PointD pt)
        {
            return AddPoint((Point3D)pt);
        }

        public VPoint AddPoint(double x, double y, double z)
        {
            return AddPoint(new Point3D(x, y, z));
        }

        public VPoint AddPoint(double x, double y)
        {
            return AddPoint(new Point3D(x, y, 0));
        }

        /// <summary>
        /// The face list is copied item by item in the order given, so it must reference vertex
        /// positions in ptlist.
        /// </summary>
        public VPolyface AddPolyFace(List<Point3D> ptlist, List<int> facelist)
        {
            vdPolyface pf = new vdPolyface();
            vddoc.AddItem(pf);
            VPolyface vpf = new VPolyface(pf);
            // Vertices are appended after the figure is already in the collection, keeping the
            // order of ptlist.
            vpf.VertexList.AddRange(ptlist.ToGPoint());
            foreach (int i in facelist)
            {
                // Face indices are added one at a time, in the order given, with no range check
                // against the vertex count.
                vpf.FaceList.AddItem(i);
            }
            return vpf;
        }

        /// <summary>
        /// Same steps as the List overload; only the type of the face index container differs.
        /// </summary>
        public VPolyface AddPolyFace(List<Point3D> ptlist, int[] facelist)
        {
            vdPolyface pf = new vdPolyface();
            vddoc.AddItem(pf);
            VPolyface vpf = new VPolyface(pf);
            vpf.VertexList.AddRange(ptlist.ToGPoint());
            foreach (int i in facelist)
            {
                vpf.FaceList.AddItem(i);
            }
            return vpf;
        }

        public VPolyhatch AddPolyHatch()
        {
            vdPolyhatch ph = new vdPolyhatch();
            vddoc.AddItem(ph);
            // The hatch is added with no boundary or properties set, so the caller fills in the
            // returned wrapper.
            return new VPolyhatch(ph);
        }

        public VPolyline AddPolygon(List<Point3D> ptlist)
        {
            vdPolyline pline = new vdPolyline();
            vddoc.AddItem(pline);
            var vpl = new VPolyline(pline);
            // The vertex order of ptlist becomes the order along the outline.
            vpl.VertexList.AddRange(ptlist.ToGPoint());
            // Same as AddPolyline except that the figure is flagged closed, joining the last
            // vertex back to the first.
            vpl.Flag = Constants.PolylineFlagType.Closed;
            return vpl;
        }

        public VPolyline AddPolyline(List<Point3D> ptlist)
        {
            vdPolyline pline = new vdPolyline();
            vddoc.AddItem(pline);
            var vpl = new VPolyline(pline);
            vpl.VertexList.AddRange(ptlist.ToGPoint());
            // The flag is set to Open explicitly, not left at the engine default.
            vpl.Flag = Constants.PolylineFlagType.Open;
            return vpl;
        }

        public VRectangle AddRect(Point3D pt1, double width, double height)
        {
            vdRect rect = new vdRect();
            vddoc.AddItem(rect);
            // The rectangle is placed by its centre, with width and height set afterwards through
            // the wrapper.
            return new VRectangle(rect)
            {
                Center = pt1,
                Width = width,
                Height = height
            };
        }

        public VRectangle AddRect(PointD pt1, double width, double height)
        {
            return AddRect((Point3D)pt1, width, height);
        }

        public VRectangle AddRect(double x, double y, double z, double width, double height)
        {
            return AddRect(new Point3D(x, y, z), width, height);
        }

        public VRectangle AddRect(double x, double y, double width, double height)
        {
            return AddRect(new Point3D(x, y, 0), width, height);
        }

        public VText AddText(string str, Point3D pt1, double height)
        {
            vdText text = new vdText();
            // The text string is assigned last, after the alignment point and height.
            vddoc.AddItem(text);
            return new VText(text)
            {
                AlignmentPoint = pt1,
                Height = height,
                Text = str
            };
        }

        public VText AddText(string str, PointD pt1, double height)
        {
            return AddText(str, (Point3D)pt1, height);
        }

        public VText AddText(string str, double x, double y, double z, double height)
        {
            return AddText(str, new Point3D(x, y, z), height);
        }

        public VText AddText(string str, double x, double y, double height)
        {
            return AddText(str, new Point3D(x, y, 0), height);
        }

        public VViewport AddViewPort(Point3D pt1, double width, double height)
        {
            vdViewport vp = new vdViewport();
            // A viewport is added to this collection like any other figure and sized through its
            // wrapper.
            vddoc.AddItem(vp);
            return new VViewport(vp)
            {
                Center = pt1,
                Width = width,
                Height = height
            };
        }

        public VViewport AddViewPort(PointD pt1, double width, double height)
        {
            return AddViewPort((Point3D)pt1, width, height);
        }

        public VViewport AddViewPort(double x, double y, double z, double width, double height)
        {
            return AddViewPort(new Point3D(x, y, z), width, height);
        }

        public VViewport AddViewPort(double x, double y, double width, double height)
        {
            return AddViewPort(new Point3D(x, y, 0), width, height);
        }

        /// <summary>
        /// Block is assigned last, after the placement, scales and rotation have been set.
        /// </summary>
        public VInsert InsertBlock(Point3D pt, VBlock blk, double xscale, double yscale, double rotation)
        {
            vdInsert ins = new vdInsert();
            vddoc.AddItem(ins);
            return new VInsert(ins)
            {
                Center = pt,
                XScale = xscale,
                YScale = yscale,
                Rotation = rotation,
                Block = blk,
            };
        }

        public VInsert InsertBlock(PointD pt, VBlock name, double xscale, double yscale, double rotation)
        {
            // The parameter called name is a VBlock, not a block name string; it is forwarded
            // unchanged.
            return InsertBlock((Point3D)pt, name, xscale, yscale, rotation);
        }

        public VInsert InsertBlock(double x, double y, double z, VBlock name, double xscale, double yscale, double rotation)
        {
            return InsertBlock(new Point3D(x, y, z), name, xscale, yscale, rotation);
        }

        public VInsert InsertBlock(double x, double y, VBlock name, double xscale, double yscale, double rotation)
        {
            return InsertBlock(new Point3D(x, y, 0), name, xscale, yscale, rotation);
        }

        public void ChangeOrder(VGeometry g, bool toback)
        {
            // The collection reorders the wrapped figure; toback picks the direction and is
            // forwarded unchanged.
            vddoc.ChangeOrder(g.m_figure, toback);
        }

        public void EraseAll()
        {
            // Forwarded straight to the collection; this wrapper keeps no local copy of the
            // figures, so nothing here needs clearing.
            vddoc.EraseAll();
        }

        public bool FindItem(VGeometry item)
        {
            // The lookup uses the wrapped figure, not the wrapper, so a different wrapper over the
            // same figure works as well.
            return vddoc.FindItem(item.m_figure);
        }

        public bool RemoveItem(VGeometry g)
        {
            // Returns the collection's own result; the wrapper passed in is left unchanged and can
            // still be used.
            return vddoc.RemoveItem(g.m_figure);
        }

        public void RemoveAll()
        {
            vddoc.RemoveAll();
        }

        public void RemoveAt(int index)
        {
            // The index follows the same order as the indexer and the enumerator.
            vddoc.RemoveAt(index);
        }

        public bool swap(VGeometry g1, VGeometry g2)
        {
            // Both wrappers are reduced to their engine figures before the collection swaps them.
            return vddoc.swap(g1.m_figure, g2.m_figure);
        }

        /// <summary>
        /// Yields a fresh wrapper for every figure, so wrappers returned by two enumerations are
        /// different objects.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Because of yield, each wrapper is created only when the caller moves to that item,
            // not all at once.
            foreach (vdFigure g in vddoc)
            {
                yield return VDrawConvert.FromVdFigure(g);
            }
        }

        public void Dispose()
        {
            // Runs the clean-up; SuppressFinalize then follows the standard dispose pattern.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only drops the reference to the collection; the entities themselves stay in the
        /// document.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Clearing the reference leaves the collection and its figures untouched for
                    // other holders.
                    if (vddoc != null)
                    {
                        vddoc = null;
                    }
                }
                // Marked as disposed even when disposing is false, so the clean-up branch runs at
                // most once.
                disposed = true;
            }
        }
    }
}
