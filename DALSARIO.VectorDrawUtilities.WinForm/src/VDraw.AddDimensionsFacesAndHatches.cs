/*
 * These VDraw methods create drawing entities: aligned, angular, radial, diameter and rotated
 * dimensions, 3D faces, polyfaces, meshes, polyhatches and block inserts. Most of them check the
 * shared currentBlock first; when it is set, the block builds the entity. Otherwise they make the
 * VectorDraw object themselves, add it to Doc.ActiveLayOut.Entities, tie it to Doc, apply the
 * document defaults, set its geometry and return it in a wrapper. The AddMesh overloads do not
 * look at currentBlock and always add to the active layout. Several methods chain: AddPolyHoles
 * closes the rings and calls AddPolyhatch(PolyHoles), which starts from the parameterless
 * AddPolyhatch, and every AddInsert overload ends in the seven-argument one.
 */
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Interface;

using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Imaging;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using VectorDraw.Geometry;
using VectorDraw.Geometry.GpcWrapper;
using VectorDraw.Generics;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.VectorDrawUtilities.WinForm
{
    public partial class VDraw : UserControl
    {
        #region addentity

        #region adddatum

        #region adddim

        /// <summary>
        /// Builds an aligned dimension whose dimension line and text both sit at LinePos. The
        /// extension-line distances get opposite signs from extrudeScale, and the arrow size is a
        /// tenth of the measured distance. Example: Point1 (0,0,0), Point2 (50,0,0) and
        /// extrudeScale 2 give ExtLineDist1 2, ExtLineDist2 -2, ArrowSize 5 and TextHeight 5. When
        /// currentBlock is set, the block builds the dimension and none of this sizing happens
        /// here.
        /// </summary>
        public VDimension AddDimAligned(Point3D Point1, Point3D Point2, Point3D LinePos, double extrudeScale)
        {
            VDimension dim = null;

            if(currentBlock != null) dim = currentBlock.AddDimAligned(Point1, Point2, LinePos, extrudeScale);
            else
            {
                vdDimension d = new vdDimension();
                // The entity is added to the layout and tied to Doc before any geometry is set.
                // The values assigned after setDocumentDefaults replace the defaults it applied.
                Doc.ActiveLayOut.Entities.AddItem(d);
                d.SetUnRegisterDocument(Doc);
                d.setDocumentDefaults();
                d.dimType = VdConstDimType.dimAligned;
                d.DefPoint1 = Point1.ToGPoint();
                d.DefPoint2 = Point2.ToGPoint();
                d.LinePosition = LinePos.ToGPoint();
                d.TextPosition = LinePos.ToGPoint();

                dim = new VDimension(d);
                dim.ExtLineDist1 = extrudeScale;
                dim.ExtLineDist2 = -extrudeScale;
                // Two equal points give a length of 0, so the arrow size and text height are both
                // 0.
                dim.ArrowSize = new Line3D(Point1, Point2).Length / 10;
                dim.TextHeight = dim.ArrowSize;
            }
            return dim;

        }

        /// <summary>
        /// Works like the LinePos overload, except that the dimension line and text are placed at
        /// the midpoint of the two points. Example: (0,0,0) and (10,4,0) put both at (5,2,0). The
        /// extension distances, arrow size and text height follow the same rules.
        /// </summary>
        public VDimension AddDimAligned(Point3D Point1, Point3D Point2, double extrudeScale)
        {
            VDimension dim = null;

            if (currentBlock != null) dim = currentBlock.AddDimAligned(Point1, Point2, extrudeScale);
            else
            {
                vdDimension d = new vdDimension();
                Doc.ActiveLayOut.Entities.AddItem(d);
                d.SetUnRegisterDocument(Doc);
                d.setDocumentDefaults();
                d.dimType = VdConstDimType.dimAligned;
                d.DefPoint1 = Point1.ToGPoint();
                d.DefPoint2 = Point2.ToGPoint();
                d.LinePosition = ((Point1 + Point2) / 2).ToGPoint();
                d.TextPosition = ((Point1 + Point2) / 2).ToGPoint();

                dim = new VDimension(d);
                dim.ExtLineDist1 = extrudeScale;
                dim.ExtLineDist2 = -extrudeScale;
                dim.ArrowSize = new Line3D(Point1, Point2).Length / 10;
                dim.TextHeight = dim.ArrowSize;
            }
            return dim;

        }

        /// <summary>
        /// Builds a three-point angular dimension from 2D points, or lets currentBlock build it.
        /// Unlike the aligned dimensions, no arrow size, text height or extension distances are
        /// set, so these stay at the document defaults.
        /// </summary>
        public VDimension AddDimAngular(PointD AngleVertex, PointD Point1, PointD Point2, PointD LinePos)
        {
            VDimension dim = null;

            if (currentBlock != null) dim = currentBlock.AddDimAngular(AngleVertex, Point1, Point2, LinePos);
            else
            {
                vdDimension d = new vdDimension();
                Doc.ActiveLayOut.Entities.AddItem(d);
                d.SetUnRegisterDocument(Doc);
                d.setDocumentDefaults();
                // AngleVertex is stored as the third definition point, together with the two
                // points and the line position on the vdDimension.
                d.dimType = VdConstDimType.dimAngular3P;
                d.DefPoint3 = AngleVertex.ToGPoint();
                d.DefPoint1 = Point1.ToGPoint();
                d.DefPoint2 = Point2.ToGPoint();
                d.LinePosition = LinePos.ToGPoint();
                d.TextPosition = LinePos.ToGPoint();

                dim = new VDimension(d);
            }

            return dim;
        }

        /// <summary>
        /// Same steps as the PointD overload, with 3D points. The vertex goes into DefPoint3, and
        /// the two measured points go into DefPoint1 and DefPoint2.
        /// </summary>
        public VDimension AddDimAngular(Point3D AngleVertex, Point3D Point1, Point3D Point2, Point3D LinePos)
        {
            VDimension dim = null;

            if (currentBlock != null) dim = currentBlock.AddDimAngular(AngleVertex, Point1, Point2, LinePos);
            else
            {
                vdDimension d = new vdDimension();
                Doc.ActiveLayOut.Entities.AddItem(d);
                d.SetUnRegisterDocument(Doc);
                d.setDocumentDefaults();
                d.dimType = VdConstDimType.dimAngular3P;
                d.DefPoint3 = AngleVertex.ToGPoint();
                d.DefPoint1 = Point1.ToGPoint();
                d.DefPoint2 = Point2.ToGPoint();
                d.LinePosition = LinePos.ToGPoint();
                d.TextPosition = LinePos.ToGPoint();

                dim = new VDimension(d);
            }

            return dim;
        }

        /// <summary>
        /// Radial selects the dimension type on both paths: true gives dimRadial (or the block's
        /// AddDimRadial), false gives dimDiameter (or AddDimDiameter). Only the two definition
        /// points are assigned. Line position, text position and sizes are left as
        /// setDocumentDefaults set them.
        /// </summary>
        public VDimension AddDimRadialDiameter(bool Radial, PointD Point1, PointD Point2)
        {
            VDimension dim = null;

            if (currentBlock != null) dim = Radial ? currentBlock.AddDimRadial(Point1, Point2) : currentBlock.AddDimDiameter(Point1, Point2);
            else
            {
                vdDimension d = new vdDimension();
                Doc.ActiveLayOut.Entities.AddItem(d);
                d.SetUnRegisterDocument(Doc);
                d.setDocumentDefaults();
                d.dimType = Radial ? VdConstDimType.dimRadial : VdConstDimType.dimDiameter;
                d.DefPoint1 = Point1.ToGPoint();
                d.DefPoint2 = Point2.ToGPoint();

                dim = new VDimension(d);
            }

            return dim;
        }

        /// <summary>
        /// Point3D version of the radial/diameter builder, with the same choice between the two
        /// dimension types.
        /// </summary>
        public VDimension AddDimRadialDiameter(bool Radial, Point3D Point1, Point3D Point2)
        {
            VDimension dim = null;

            if (currentBlock != null) dim = Radial ? currentBlock.AddDimRadial(Point1, Point2) : currentBlock.AddDimDiameter(Point1, Point2);
            else
            {
                vdDimension d = new vdDimension();
                Doc.ActiveLayOut.Entities.AddItem(d);
                d.SetUnRegisterDocument(Doc);
                d.setDocumentDefaults();
                d.dimType = Radial ? VdConstDimType.dimRadial : VdConstDimType.dimDiameter;
                d.DefPoint1 = Point1.ToGPoint();
                d.DefPoint2 = Point2.ToGPoint();

                dim = new VDimension(d);
            }

            return dim;
        }

        /// <summary>
        /// Rotated dimension from 2D points. RotAngle is passed to vdDimension.Rotation unchanged,
        /// with no unit conversion, and both the line and the text go at LinePos.
        /// </summary>
        public VDimension AddDimRotated(PointD Point1, PointD Point2, PointD LinePos, double RotAngle)
        {
            VDimension dim = null;

            if (currentBlock != null) dim = currentBlock.AddDimRotated(Point1, Point2, LinePos, RotAngle);
            else
            {
                vdDimension d = new vdDimension();
                Doc.ActiveLayOut.Entities.AddItem(d);
                d.SetUnRegisterDocument(Doc);
                d.setDocumentDefaults();
                d.dimType = VdConstDimType.dimRotated;
                d.DefPoint1 = Point1.ToGPoint();
                d.DefPoint2 = Point2.ToGPoint();
                d.LinePosition = LinePos.ToGPoint();
                d.TextPosition = LinePos.ToGPoint();
                d.Rotation = RotAngle;

                dim = new VDimension(d);
            }

            return dim;
        }

        /// <summary>
        /// Point3D version of the rotated dimension, with the same assignments as the PointD
        /// overload.
        /// </summary>
        public VDimension AddDimRotated(Point3D Point1, Point3D Point2, Point3D LinePos, double RotAngle)
        {
            VDimension dim = null;

            if (currentBlock != null) dim = currentBlock.AddDimRotated(Point1, Point2, LinePos, RotAngle);
            else
            {
                vdDimension d = new vdDimension();
                Doc.ActiveLayOut.Entities.AddItem(d);
                d.SetUnRegisterDocument(Doc);
                d.setDocumentDefaults();
                d.dimType = VdConstDimType.dimRotated;
                d.DefPoint1 = Point1.ToGPoint();
                d.DefPoint2 = Point2.ToGPoint();
                d.LinePosition = LinePos.ToGPoint();
                d.TextPosition = LinePos.ToGPoint();
                d.Rotation = RotAngle;

                dim = new VDimension(d);
            }

            return dim;
        }

        #endregion

        #endregion

        #region add3dFace

        /// <summary>
        /// Creates a 3D face from a list of points. VertexList is emptied before the points are
        /// added, so the face holds exactly the points of vl, in their order. The whole list is
        /// converted in one GeometryConvert.ToGPoint call.
        /// </summary>
        public V3DFace Add3DFace(List<Point3D> vl)
        {
            V3DFace result = null;

            if (currentBlock != null) result = currentBlock.Add3Dface(vl);
            else
            {
                vd3DFace f = new vd3DFace();
                Doc.ActiveLayOut.Entities.AddItem(f);
                f.SetUnRegisterDocument(Doc);
                f.setDocumentDefaults();
                f.VertexList.RemoveAll();
                f.VertexList.AddRange(DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(vl));
                result = new V3DFace(f);
            }

            return result;
        }

        /// <summary>
        /// Array version of Add3DFace. It also clears VertexList first, then converts and adds the
        /// points one at a time in array order.
        /// </summary>
        public V3DFace Add3DFace(Point3D[] vl)
        {
            V3DFace result = null;

            if (currentBlock != null) result = currentBlock.Add3Dface(vl);
            else
            {
                vd3DFace f = new vd3DFace();
                Doc.ActiveLayOut.Entities.AddItem(f);
                f.SetUnRegisterDocument(Doc);
                f.setDocumentDefaults();
                f.VertexList.RemoveAll();
                foreach (var item in vl) f.VertexList.Add(item.ToGPoint());
                result = new V3DFace(f);
            }

            return result;
        }

        #endregion

        #region addpolyface

        #region polyface

        /// <summary>
        /// Builds a polyface from 3D vertices and a flat list of face integers. Vertices keep their
        /// array order, so an index in fl refers to a position in vl. The integers in fl go into
        /// FaceList unchanged and are not checked against the vertex count.
        /// </summary>
        public VPolyface AddPolyface(Point3D[] vl, int[] fl)
        {
            VPolyface vPolyface = null;

            if (currentBlock != null) vPolyface = currentBlock.AddPolyface(vl, fl);
            else
            {
                vdPolyface poly = new vdPolyface();
                Doc.ActiveLayOut.Entities.AddItem(poly);
                poly.SetUnRegisterDocument(Doc);
                poly.setDocumentDefaults();
                foreach (var item in vl) poly.VertexList.Add(item.ToGPoint());

                for (int i = 0; i < fl.Length; i++)
                {
                    poly.FaceList.AddItem(fl[i]);
                }

                vPolyface = new VPolyface(poly);
            }
             return vPolyface;
        }

        /// <summary>
        /// Same result as the array overload, but in a different order: vertices and faces are
        /// filled in first, and the polyface is added to the layout only after that.
        /// </summary>
        public VPolyface AddPolyface(List<Point3D> vl, int[] fl)
        {
            VPolyface vPolyface = null;

            if (currentBlock != null) vPolyface = currentBlock.AddPolyface(vl, fl);
            else
            {
                vdPolyface poly = new vdPolyface();
                poly.SetUnRegisterDocument(Doc);
                poly.setDocumentDefaults();
                foreach (var item in vl) poly.VertexList.Add(item.ToGPoint());

                for (int i = 0; i < fl.Length; i++)
                {
                    poly.FaceList.AddItem(fl[i]);
                }

                Doc.ActiveLayOut.Entities.AddItem(poly);

                vPolyface = new VPolyface(poly);
            }
            return vPolyface;
        }

        /// <summary>
        /// 2D-point version of the polyface builder. Vertex order and face integers are handled as
        /// in the Point3D overloads.
        /// </summary>
        public VPolyface AddPolyface(PointD[] vl, int[] fl)
        {
            VPolyface vPolyface = null;

            if (currentBlock != null) vPolyface = currentBlock.AddPolyface(vl, fl);
            else
            {
                vdPolyface poly = new vdPolyface();
                Doc.ActiveLayOut.Entities.AddItem(poly);
                poly.SetUnRegisterDocument(Doc);
                poly.setDocumentDefaults();
                foreach (var item in vl) poly.VertexList.Add(item.ToGPoint());

                for (int i = 0; i < fl.Length; i++)
                {
                    poly.FaceList.AddItem(fl[i]);
                }

                vPolyface = new VPolyface(poly);
            }
            return vPolyface;
        }

        /// <summary>
        /// List-of-PointD version of the polyface builder, with the same steps as the PointD array
        /// overload.
        /// </summary>
        public VPolyface AddPolyface(List<PointD> vl, int[] fl)
        {
            VPolyface vPolyface = null;

            if (currentBlock != null) vPolyface = currentBlock.AddPolyface(vl, fl);
            else
            {
                vdPolyface poly = new vdPolyface();
                Doc.ActiveLayOut.Entities.AddItem(poly);
                poly.SetUnRegisterDocument(Doc);
                poly.setDocumentDefaults();
                foreach (var item in vl) poly.VertexList.Add(item.ToGPoint());

                for (int i = 0; i < fl.Length; i++)
                {
                    poly.FaceList.AddItem(fl[i]);
                }

                vPolyface = new VPolyface(poly);
            }
            return vPolyface;
        }

        /// <summary>
        /// Takes faces as VFaces entries instead of raw integers. For each entry, its four vertex
        /// indices and its color index are passed to AddFaceItem, in list order.
        /// </summary>
        public VPolyface AddPolyface(List<Point3D> vl, VFaces fl)
        {
            VPolyface vPolyface = null;

            if (currentBlock != null) vPolyface = currentBlock.AddPolyface(vl, fl);
            else
            {
                vdPolyface poly = new vdPolyface();
                Doc.ActiveLayOut.Entities.AddItem(poly);
                poly.SetUnRegisterDocument(Doc);
                poly.setDocumentDefaults();
                foreach (var item in vl) poly.VertexList.Add(item.ToGPoint());

                for (int i = 0; i < fl.Count; i++)
                {
                    poly.AddFaceItem(fl[i].VertexIndex1, fl[i].VertexIndex2, fl[i].VertexIndex3, fl[i].VertexIndex4, fl[i].ColorIndex);
                }

                vPolyface = new VPolyface(poly);
            }
            return vPolyface;
        }

        /// <summary>
        /// Creates an empty polyface with the document defaults. The caller fills its vertices and
        /// faces through the returned wrapper.
        /// </summary>
        public VPolyface AddPolyface()
        {
            VPolyface vPolyface = null;

            if (currentBlock != null) vPolyface = currentBlock.AddPolyface();
            else
            {
                vdPolyface poly = new vdPolyface();
                Doc.ActiveLayOut.Entities.AddItem(poly);
                poly.SetUnRegisterDocument(Doc);
                poly.setDocumentDefaults();


                vPolyface = new VPolyface(poly);
            }
            return vPolyface;
        }


        #endregion

        #region mesh
        /// <summary>
        /// Builds a polyface from 2D points and faces given as lists of point indices. It ignores
        /// currentBlock and always adds to the active layout. A face with exactly three indices
        /// becomes a gTriangle. Any other face is closed and sent through Globals.ConvertToMesh,
        /// and the result is merged in. Example: faces [0,1,2] and [0,1,2,3] give one triangle and
        /// one converted quad. An index outside points makes the List indexer throw.
        /// </summary>
        [Obsolete("Recommended to use CustomObjects.vdMesh")]
        public VPolyface AddMesh(List<PointD> points, List<List<int>> faces)
        {
            vdPolyface polyoface = new vdPolyface();
            gTriangles gTriangles = new gTriangles();
            // Caches one gPoint per point index, so each input point is converted only once and
            // faces that share an index get the same gPoint instance.
            Dictionary<int, gPoint> newPoints = new Dictionary<int, gPoint>();
            foreach (List<int> face in faces)
            {
                vdArray<gPoints> pgn = new vdArray<gPoints>();
                gPoints gface = new gPoints();
                foreach (int i in face)
                {
                    if (!newPoints.ContainsKey(i))
                        newPoints.Add(i, points[i].ToGPoint());
                    gface.Add(newPoints[i]);
                }
                if (gface.Count == 3)
                {
                    gTriangles.AddItem(new gTriangle(gface[0], gface[1], gface[2]));
                }
                else
                {
                    // The ring is closed before it goes into the one-polygon array passed to
                    // ConvertToMesh.
                    gface.makeClosed();
                    pgn.AddItem(gface);
                    ClippingPolyFace temp = Globals.ConvertToMesh(pgn);

                    vdPolyface newpoly = new vdPolyface();
                    foreach (var item in temp.vertices)
                    {
                        newpoly.VertexList.Add(item.VertexPoint);
                    }
                    // The converted vertices and face list are placed on a temporary polyface,
                    // which is then merged into the combined result.
                    newpoly.FaceList = temp.facelist;
                    newpoly.ClearVerticies();
                    polyoface.MergePolyface(newpoly);
                }
            }
            // Triangles are gathered across all faces and merged once, after the loop, so they
            // come after every converted face.
            polyoface.MergeTriangles(gTriangles);
            // Here the polyface is tied to the document and given defaults only after all of its
            // geometry is built, unlike the Add* methods above.
            polyoface.SetUnRegisterDocument(Doc);
            polyoface.setDocumentDefaults();
            doc.ActiveLayOut.Entities.AddItem(polyoface);
            return new VPolyface(polyoface);
        }

        /// <summary>
        /// Point3D version of AddMesh. It follows the same steps: a shared point cache, direct
        /// triangles for three-index faces, ConvertToMesh for other faces, and one triangle merge
        /// at the end.
        /// </summary>
        [Obsolete("Recommended to use CustomObjects.vdMesh")]
        public VPolyface AddMesh(List<Point3D> points, List<List<int>> faces)
        {
            vdPolyface polyoface = new vdPolyface();
            gTriangles gTriangles = new gTriangles();
            Dictionary<int, gPoint> newPoints = new Dictionary<int, gPoint>();
            foreach (List<int> face in faces)
            {
                vdArray<gPoints> pgn = new vdArray<gPoints>();
                gPoints gface = new gPoints();
                foreach (int i in face)
                {
                    if (!newPoints.ContainsKey(i))
                        newPoints.Add(i, points[i].ToGPoint());
                    gface.Add(newPoints[i]);
                }
                if (gface.Count == 3)
                {
                    gTriangles.AddItem(new gTriangle(gface[0], gface[1], gface[2]));
                }
                else
                {
                    gface.makeClosed();
                    pgn.AddItem(gface);
                    ClippingPolyFace temp = Globals.ConvertToMesh(pgn);

                    vdPolyface newpoly = new vdPolyface();
                    foreach (var item in temp.vertices)
                    {
                        newpoly.VertexList.Add(item.VertexPoint);
                    }
                    newpoly.FaceList = temp.facelist;
                    newpoly.ClearVerticies();
                    polyoface.MergePolyface(newpoly);
                }
            }
            polyoface.MergeTriangles(gTriangles);
            polyoface.SetUnRegisterDocument(Doc);
            polyoface.setDocumentDefaults();
            doc.ActiveLayOut.Entities.AddItem(polyoface);
            return new VPolyface(polyoface);
        }

        #endregion

        #endregion

        #region addpolyhatch

        #region polyhatch
        /// <summary>
        /// Creates an empty polyhatch, through currentBlock when set or directly in the active
        /// layout otherwise. The direct path gives the hatch a new vdHatchProperties object instead
        /// of keeping what setDocumentDefaults left.
        /// </summary>
        public VPolyhatch AddPolyhatch()
        {
            VPolyhatch polyhatch = null;
            if(this.currentBlock != null) polyhatch = this.currentBlock.AddPolyhatch();
            else
            {
            vdPolyhatch hatch = new vdPolyhatch();
            Doc.ActiveLayOut.Entities.AddItem(hatch);
            hatch.SetUnRegisterDocument(Doc);
            hatch.setDocumentDefaults();
            hatch.HatchProperties = new vdHatchProperties();
            polyhatch = new VPolyhatch(hatch);
            }
            return polyhatch;
        }

        /// <summary>
        /// Fills a new polyhatch from a PolyHoles shape. The exterior ring becomes the first
        /// vdCurves, with Union, and each interior ring is added after it as its own vdCurves, with
        /// Intersection. Ring points are used exactly as given and are not closed here. The hatch
        /// itself comes from AddPolyhatch(), so it follows the currentBlock rule.
        /// </summary>
        public VPolyhatch AddPolyhatch(PolyHoles poly)
        {
            VPolyhatch vPolyhatch = AddPolyhatch();

            vdCurves curves = new vdCurves();
            curves.Operation = ClippingOperation.Union;
            // The boundary polylines are created with new vdPolyline objects. They are not added
            // to the layout and not tied to Doc; they exist only inside the hatch's curve
            // collections.
            VPolyline vPolyline = new VPolyline(new vdPolyline());
            vPolyline.AppendVertices(poly.Exterior.PointList);
            curves.AddItem(vPolyline.Me);
            vPolyhatch.PolyCurves.AddItem(curves);

            foreach (var interior in poly.Interiors)
            {
                curves = new vdCurves();
                curves.Operation = ClippingOperation.Intersection;
                vPolyline = new VPolyline(new vdPolyline());
                vPolyline.AppendVertices(interior.PointList);
                curves.AddItem(vPolyline.Me);
                vPolyhatch.PolyCurves.AddItem(curves);
            }

            return vPolyhatch;
        }

        /// <summary>
        /// Closes each ring of a copy of poly by appending its first point, then builds the hatch
        /// from that copy. Example: exterior (0,0),(10,0),(10,10) becomes
        /// (0,0),(10,0),(10,10),(0,0), and each interior ring is closed the same way.
        /// </summary>
        public VPolyhatch AddPolyHoles(PolyHoles poly)
        {
            PolyHoles newPoly = new PolyHoles(poly);
            newPoly.Exterior.Add(newPoly.Exterior[0]);
            for(int i = 0; i < newPoly.Interiors.Count; i++)
            {
                newPoly.Interiors[i].Add(newPoly.Interiors[i][0]);
            }
            
            return AddPolyhatch(newPoly);
        }

        #endregion

        #endregion

        #region addinsert

        #region insert
        /// <summary>
        /// These overloads fill in defaults and forward to the seven-argument version: Z 0, scale 1
        /// on both axes, and rotation 0.
        /// </summary>
        public VInsert AddInsert(string Name) => AddInsert(0, 0, 0, Name);
        public VInsert AddInsert(double X, double Y, string Name) => AddInsert(X, Y, 0, Name, 1, 1, 0);
        public VInsert AddInsert(double X, double Y, double Z, string Name) => AddInsert(X, Y, Z, Name, 1, 1, 0);
        public VInsert AddInsert(double X, double Y, string Name, double ScaleX, double ScaleY, double Rotation) => AddInsert(X, Y, 0, Name, ScaleX, ScaleY, Rotation);
        /// <summary>
        /// Places a reference to the block named Name at (X, Y, Z), with the given scales and
        /// rotation. The currentBlock path is also inside the try, so an exception from either path
        /// makes this method return null instead of throwing.
        /// </summary>
        public VInsert AddInsert(double X, double Y, double Z, string Name, double ScaleX, double ScaleY, double Rotation)
        {
            VInsert vInsert;
            try
            {
                if (currentBlock != null) vInsert = currentBlock.AddInsert(Name, new Point3D(X, Y, Z), ScaleX, ScaleY, Rotation);
                else
                {
                    vdInsert i = new vdInsert();
                    i.SetUnRegisterDocument(Doc);
                    i.setDocumentDefaults();
                    i.InsertionPoint = new gPoint(X, Y, Z);
                    i.Xscale = ScaleX;
                    i.Yscale = ScaleY;
                    i.Rotation = Rotation;
                    // A block name that is not found leaves Block null, and the Update call below
                    // then throws. The catch turns that into a null return, and the vdInsert is
                    // added to the layout only once its block has been found.
                    i.Block = Doc.Blocks.FindName(Name);
                    i.Block.Update();
                    Doc.ActiveLayOut.Entities.AddItem(i);
                    vInsert = new VInsert(i);
                }
            }
            catch
            {
                // Every exception is caught here without distinction. The caller only sees a null
                // result and cannot tell why it failed.
                vInsert = null;
            }
            return vInsert;
        }

        #endregion

        #endregion

        #endregion

    }
}
