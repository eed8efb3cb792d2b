/*
 * Imports platform outlines from a VectorDraw drawing as 3D polygons. Import selects figures and
 * polygons through SelectionHelper, then either keeps the drawing's own Z values or lifts each
 * flat outline to a height read from text labels. GetHeight turns vdText and vdMText figures into
 * height points. GetPlatformPolygon indexes their plan positions in a quad tree and gives each
 * polygon the height of the contained label nearest its centroid, or 0 if none lies inside. Every
 * output point is transformed by the options and shifted by minus the origin.
 */
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.MiTS.Common.Data.Import;
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.EW3D.Data.Import.SurveyPoint;
using DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.EW3D.Data.Import.Platform
{
    public class VdDrawingSourcePlatformImporter : IDrawingSource3DPolygonImporter
    {
        private readonly TextPreProcessor _textProcessor = new TextPreProcessor(
                                                                new string[]
                                                                {
                                                                    "PL",
                                                                    "m",
                                                                    "=",
                                                                });

        public IEnumerable<Polygon3D> Import(string filePath, Polygon3DImportOptions options)
        {
            // This overload is not an iterator, so a drawing that fails to open throws at once;
            // the sequence it returns is still lazy.
            vdDocument document = new vdDocumentComponent().detach();
            var successfulOpen = document.Open(filePath);
            if(successfulOpen)
                return Import(document, options);

            throw new NotSupportedException("File cannot be opened");
        }

        public IEnumerable<Polygon3D> Import(object drawingDocument, Polygon3DImportOptions options)
        {
            // Iterator: selection and height matching run only when the result is enumerated, and
            // again on each enumeration.
            var (figures, polygon) = SelectionHelper.ObtainPolygonalSelection(drawingDocument, options);

            // Only polylines with imported CAD Z keep their own vertex heights; every other
            // combination of options takes heights from labels.
            if (options.ImportCADZValues && options.PolylineImportEnum == PolylineImportEnum.AsPolyline)
            {
                foreach (var zPolygon in polygon)
                    yield return new Polygon3D(zPolygon.Select(pt => options.TransformPoint(pt) - new Point3D(options.Origin, 0)).ToList());
            }
            else
            {
                var heights = GetHeight(figures);

                var platformXyDepths = GetPlatformPolygon(polygon, heights, options);
                foreach (var platform in platformXyDepths)
                    yield return platform;
            }
        }

        private IEnumerable<Point3D> GetHeight(IEnumerable<vdFigure> figures)
        {
            var heightPoints = new List<Point3D>();
            var textProcessor = new TextProcessor(_textProcessor);

            // Keyed by exact runtime type, so only figures whose type is exactly vdText or vdMText
            // are read; an MText's point is its bounding-box midpoint.
            var processor = new Dictionary<Type, IEntityProcessor>
            {
                { typeof(vdText), new vdTextProcessor(textProcessor, true) },
                { typeof(vdMText), new vdMTextProcessor(textProcessor, t => t.BoundingBox.MidPoint, true) }
            };

            foreach (vdFigure figure in figures)
            {
                if (processor.TryGetValue(figure.GetType(), out var textEntityProcessor))
                {
                    var heights = textEntityProcessor.GetPoint(figure);
                    heightPoints.AddRange(heights);
                }
            }

            return heightPoints;
        }

        public IEnumerable<Polygon3D> GetPlatformPolygon(
            IEnumerable<Polygon3D> polygons,
            IEnumerable<Point3D> heights,
            Polygon3DImportOptions options)
        {
            // Labels that share a plan position within 1e-6 collapse to the first one seen, which
            // also keeps ToDictionary from throwing on duplicate keys.
            var dict = Epsilon.WithValue(1e-6, () =>
                                                       heights
                                                       .DistinctBy(p => p.ToPointD())
                                                       .ToDictionary(p => p.ToPointD(), p => p));

            var platformHeights = new QuadTree<PointDQuadObject>(new Tuple<double, double>(10, 10), 10);
            foreach (var pt in dict.Keys)
            {
                platformHeights.Insert(new PointDQuadObject(pt, new Tuple<double, double>(1, 1)));
            }

            foreach (var polygon in polygons)
            {
                Nullable<PointD> userSpecifiedPoint = null;

                double shortestDist = double.MaxValue;
                var platformPolygon = (PolygonD)polygon;
                // The bounding-box query narrows the candidates, Contains drops those outside the
                // outline, and the one closest to the centroid wins. Example: labels inside at 3
                // and 5 units from the centroid give the height of the one at 3.
                foreach (var p in platformHeights.Query(platformPolygon.RectBound()))
                {
                    if (platformPolygon.Contains(p.Point))
                    {
                        var dist = platformPolygon.Centroid.Distance(p.Point);

                        if (dist < shortestDist)
                        {
                            shortestDist = dist;
                            userSpecifiedPoint = p.Point;
                        }
                    }
                }

                // A polygon with no label inside gets height 0.
                var height = userSpecifiedPoint.HasValue ? dict[userSpecifiedPoint.Value].Z : 0;
                yield return new Polygon3D(
                        platformPolygon
                        .Select(p => options.TransformPoint(new Point3D(p, height)) - new Point3D(options.Origin, 0))
                        .ToList());
            }
        }
    }
}
