/*
 * Builds VectorDraw drawing entities (polylines, lines and text) from the DALSARIO geometry types.
 * Every builder follows the same three steps: create the entity, attach it to the given document
 * with SetUnRegisterDocument, apply the document defaults, and only then copy in the geometry. The
 * closed-polyline overloads reduce each shape to a point list and hand it to GetPolyLine with the
 * close flag. The entities are returned to the caller, and nothing here adds them to the document.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.VectorDrawUtilities
{
    public static class PointListExtensions
    {
        /// <summary>
        /// Closed variants differ only in how they get the point list, and each forwards
        /// PlFlagCLOSE so the last vertex joins back to the first.
        /// </summary>
        public static vdPolyline GetClosedPolyLine(this List<Point3D> pointList, vdDocument document)
        {
            return GetPolyLine(pointList, document, VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE);
        }
        public static vdPolyline GetClosedPolyLine(this List<PointD> pointList, vdDocument document)
        {
            return GetPolyLine(pointList, document, VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE);
        }
        public static vdPolyline GetClosedPolyLine(this Polygon3D polygon, vdDocument document)
        {
            return GetPolyLine(polygon.PtList, document, VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE);
        }
        public static vdPolyline GetClosedPolyLine(this PolygonD polygon, vdDocument document)
        {
            return GetPolyLine(polygon.PointList, document, VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE);
        }
        public static vdPolyline GetClosedPolyLine(this TriangleD polygon, vdDocument document)
        {
            // A triangle has no point list of its own, so one is built from its three corners in
            // the order Pt1, Pt2, Pt3.
            return GetPolyLine(new List<PointD> { polygon.Pt1, polygon.Pt2, polygon.Pt3 }, document, VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE);
        }
        //----------------------------------------------------------------------
        public static vdPolyline GetPolyLine(this List<Point3D> pointList, vdDocument document, VectorDraw.Professional.Constants.VdConstPlineFlag flag)
        {
            vdPolyline figure = new();
            // The document is attached before setDocumentDefaults, so the defaults step already
            // has a document to read from.
            figure.SetUnRegisterDocument(document);
            figure.setDocumentDefaults();
            // Vertices are appended in the list's order, and that order fixes the drawing
            // direction of the polyline.
            figure.VertexList.AddRange(pointList.ToGPoint());
            // The flag is taken from the caller, so an open polyline comes from passing a flag
            // other than PlFlagCLOSE.
            figure.Flag = flag;
            return figure;
        }
        public static vdPolyline GetPolyLine(this List<PointD> pointList, vdDocument document, VectorDraw.Professional.Constants.VdConstPlineFlag flag)
        {
            vdPolyline figure = new();
            figure.SetUnRegisterDocument(document);
            figure.setDocumentDefaults();
            figure.VertexList.AddRange(pointList.ToGPoints());
            figure.Flag = flag;
            return figure;
        }
        //----------------------------------------------------------------------
        public static vdLine GetLineDrawingEntity(this PointD startPoint, PointD endPoint, vdDocument document)
        {
            // Same steps as the polyline builders: document first, then defaults, then the two
            // endpoints, each converted with ToGPoint.
            vdLine LineDrawingEntity = new();
            LineDrawingEntity.SetUnRegisterDocument(document);
            LineDrawingEntity.setDocumentDefaults();
            LineDrawingEntity.StartPoint = startPoint.ToGPoint();
            LineDrawingEntity.EndPoint = endPoint.ToGPoint();
            return LineDrawingEntity;
        }
        //----------------------------------------------------------------------
        public static vdLine GetLineDrawingEntity(this Point3D startPoint, Point3D endPoint, vdDocument document)
        {
            vdLine LineDrawingEntity = new();
            LineDrawingEntity.SetUnRegisterDocument(document);
            LineDrawingEntity.setDocumentDefaults();
            LineDrawingEntity.StartPoint = startPoint.ToGPoint();
            LineDrawingEntity.EndPoint = endPoint.ToGPoint();
            return LineDrawingEntity;
        }
        public static vdLine GetLine(this LineD line, vdDocument document)
        {
            // Endpoints come from the LineD's StartPoint and EndPoint, so the segment keeps the
            // source line's direction.
            vdLine LineDrawingEntity = new();
            LineDrawingEntity.SetUnRegisterDocument(document);
            LineDrawingEntity.setDocumentDefaults();
            LineDrawingEntity.StartPoint = line.StartPoint.ToGPoint();
            LineDrawingEntity.EndPoint = line.EndPoint.ToGPoint();
            return LineDrawingEntity;
        }
        public static vdLine GetLine(this Line3D line, vdDocument document)
        {
            vdLine LineDrawingEntity = new();
            LineDrawingEntity.SetUnRegisterDocument(document);
            LineDrawingEntity.setDocumentDefaults();
            LineDrawingEntity.StartPoint = line.StartPoint.ToGPoint();
            LineDrawingEntity.EndPoint = line.EndPoint.ToGPoint();
            return LineDrawingEntity;
        }
        public static vdText GetTextDrawingEntity(this string text, vdDocument document)
        {
            vdText TextDrawingEntity = new();
            TextDrawingEntity.SetUnRegisterDocument(document);
            TextDrawingEntity.setDocumentDefaults();
            // Only the string is set here, so position and height stay as setDocumentDefaults left
            // them and the caller must adjust them.
            TextDrawingEntity.TextString = text;
            return TextDrawingEntity;
        }

    }
}
