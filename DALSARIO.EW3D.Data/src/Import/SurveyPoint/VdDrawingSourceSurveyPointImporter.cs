/*
 * Extracts survey points from a VectorDraw drawing, given a file path or an open vdDocument.
 * Figures on the chosen layers are selected by type, and each goes to an entity processor looked
 * up by its exact runtime type; which processors are registered depends on SpType. Each resulting
 * point passes through TransformPoint, is kept only if its Z passes IsValidPoint, and has the
 * origin subtracted from X and Y. With IsCombinedTextImport, texts are left out of that pass and
 * are instead built into units for CombineTextImporter in a second pass.
 */
using DALSARIO.EW3D.Data.Import.SurveyPoint.CombinedText; 
using DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors; 
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Import;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    public class VdDrawingSourceSurveyPointImporter : IDrawingSourceSurveyPointImporter
    {
        /// <summary>
        /// Removal is case-sensitive and runs in list order, so "sil" and "SIL" go before "il" and
        /// "IL"; otherwise "SIL12.5" would keep a stray "S".
        /// </summary>
        private readonly TextPreProcessor _textProcessor = new TextPreProcessor(new string[] { "inv", "INV", "sil", "SIL", "il","iL","IL", "=" });
        public IEnumerable<Point3D> Import(string drawingFilePath, SurveyPointImportOptions options)
        {
            // The file is opened at call time, and a failed open throws NotSupportedException;
            // selection and processing wait until the result is enumerated.
            var doc = new vdDocumentComponent().detach();
            if (doc.Open(drawingFilePath))
                return Import(doc,
                options); 
            throw new NotSupportedException("File cannot be opened"); 
        }

        public IEnumerable<Point3D> Import(object drawingDocument, SurveyPointImportOptions options)
        {
            // Anything that is not a vdDocument, or an empty layer list, yields no points.
            var document = drawingDocument as vdDocument;
            if (document != null)
            {
                if (!options.LayerNames.Any())
                    yield break;
                var layerNames = SelectionHelper.ObtainVdLayerNames(document, options.LayerNames).ToList();
                var filter = new vdFilterObject();
                filter.Types.AddItem(nameof(vdPoint));
                filter.Types.AddItem(nameof(vdPointCloud));
                filter.Types.AddItem(nameof(vdCircle));
                filter.Types.AddItem(nameof(vdLine));
                filter.Types.AddItem(nameof(vdPolyline));
                filter.Types.AddItem(nameof(vdAttrib));
                // In combined mode texts are left out here, so they are not imported both singly
                // and again by the combined pass.
                if (!options.IsCombinedTextImport)
                {
                    filter.Types.AddItem(nameof(vdText));
                    filter.Types.AddItem(nameof(vdMText)); 
                }
                foreach (var layerName in layerNames)
                {
                    filter.Layers.AddItem(layerName);
                }

                var figures = document.Select(filter);
                var origin = options.Origin;
                TextProcessor textProcessor = new TextProcessor(_textProcessor);
                // Keyed by exact runtime type, so a subclass of a listed type finds no processor
                // and is skipped. Circles and attributes are always processed; text and geometry
                // processors depend on SpType.
                Dictionary<Type, IEntityProcessor> processors = new Dictionary<Type, IEntityProcessor>
                {
                    { typeof(vdCircle), new vdCircleProcessor() }                    
                };


                processors.Add(typeof(vdAttrib), new vdAttribProcessor(textProcessor));
                if (options.SpType == (SurveyorPointType.Both) || options.SpType == SurveyorPointType.TextOnly)
                {
                    processors.Add(typeof(vdText), new vdTextProcessor(textProcessor, options.ElevationFollowsText));
                    processors.Add(typeof(vdMText), new vdMTextProcessor(textProcessor, t => t.InsertionPoint, options.ElevationFollowsText));
                }
                if (options.SpType == (SurveyorPointType.Both) || options.SpType == SurveyorPointType.PointOnly)
                {
                    processors.Add(typeof(vdLine),
                        new VdLineProcessor(
                            options));
                    processors.Add(typeof(vdPolyline),
                        new vdPolylineProcessor(options));

                    processors.Add(typeof(vdPoint),
                        new vdPointProcessor());

                    processors.Add(typeof(vdPointCloud), new vdPointCloudProcessor());
                }
                
                foreach (var figure in figures.Cast<vdFigure>())
                {
                    if (processors.TryGetValue(figure.GetType(), out var processor))
                    {
                        // Only plain text and multiline text count as Text imports; attributes and
                        // circles are passed to TransformPoint as Point imports.
                        var spImportType = (processor is vdTextProcessor || processor is vdMTextProcessor ? SurveyPointImportType.Text : SurveyPointImportType.Point);
                        foreach (var point in processor.GetPoint(figure))
                        {
                            // A null TransformPoint leaves the point unchanged; validation runs on
                            // the transformed point, before the origin shift.
                            var p = options.TransformPoint?.Invoke(point, spImportType) ?? point;
                            if (IsValidPoint(p, options))
                            {
                                yield return Translate(p, origin);
                            }
                        }
                    }
                }

                // Runs after all per-figure points are yielded and reuses the first filter's
                // layers, so both passes read the same layers.
                if (options.IsCombinedTextImport)
                {
                    var filterObject = new vdFilterObject();
                    filterObject.Types.AddItem(nameof(vdText));
                    filterObject.Types.AddItem(nameof(vdMText));
                    filterObject.Layers.AddRange(filter.Layers); 
                    var textFigures = document.Select(filterObject);
                    var combineTextImporter = new CombineTextImporter(CreateCombineTextUnits(textFigures), options.TextDistance, textProcessor);

                    foreach (var point in combineTextImporter.Import())
                    {
                        var p = options.TransformPoint?.Invoke(point, SurveyPointImportType.Text) ?? point;
                        if (IsValidPoint(p, options))
                        {
                            yield return Translate(p, origin);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Z must lie on the grid ZLevelBase + k·ZLevelInterval within 1e-6 and inside [MinZ,
        /// MaxZ], both ends inclusive. Example: with base 0 and interval 0.5, 12.5 passes and 12.3
        /// fails. An interval of 0 makes the remainder NaN, so that check passes too.
        /// </summary>
        private bool IsValidPoint(Point3D point, SurveyPointImportOptions options)
        {
            if (!double.IsNaN(options.ZLevelInterval) && Math.Abs(Math.IEEERemainder(point.Z - options.ZLevelBase, options.ZLevelInterval)) > 0.000001)
                return false;
            return point.Z >= options.MinZ && point.Z <= options.MaxZ;
        }

        private Point3D Translate(Point3D point, PointD origin)
        {
            // Only X and Y are shifted. Example: origin (1000, 2000) moves (1012.5, 2003, 45) to
            // (12.5, 3, 45).
            return new Point3D(point.X - origin.X, point.Y - origin.Y, point.Z);
        }

        /// <summary>
        /// Figures that do not implement IvdTextCommon are skipped; each unit keeps only the X and
        /// Y of the insertion point, together with the rotation and raw text.
        /// </summary>
        private ISet<CombineTextUnit> CreateCombineTextUnits(IEnumerable<vdFigure> figures)
        {
            ISet<CombineTextUnit> units = new HashSet<CombineTextUnit>(); 
            foreach(var figure in figures)
            {
                if(figure is IvdTextCommon t)
                {

                    var location = new PointD(t.InsertionPoint.x, t.InsertionPoint.y);
                    var text = t.TextString;
                    var rotation = t.Rotation; 
                    units.Add(new CombineTextUnit(location, rotation, text)); 
                }
            }
            return units; 
        }
    }
}
