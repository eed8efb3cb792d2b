/*
 * Exports a VectorDraw document to a drawing or image file by changing the document in place and
 * then undoing the changes. Initialize stores the chosen format, unit and 2D option. ExportingFunc
 * reads these values, together with the save dialog's filter index, to pick the output format.
 * During an export the geometry is scaled from millimetres into the export unit, polylines may be
 * flattened, and embedded images are swapped for external files. Fields keep what is needed to
 * revert each step after the file is written.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Rendering;
using DALSARIO.MiTS.Common.UI.SF.Extensions;
using DALSARIO.MiTS.Common.UI.SF.Tabs;
using DALSARIO.MiTS.Common.VM.Exporting;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.Measurements;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.CustomObjects;
using static DALSARIO.VectorDrawUtilities.VDHelper;
using VectorDraw.Geometry;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class VDrawExporter: ExporterBase
    {
        private readonly Func<vdDocument> _documentGetter;
        private readonly bool _isVisual;
        private readonly Func<ILayoutUpdater> _layoutUpdater;
        private readonly RenderMode _renderMode;
        /// <summary>
        /// When false, ExportingFunc replaces the stored export unit with millimetres after writing
        /// InsUnits, so the geometry is scaled by a factor of 1.
        /// </summary>
        private bool SetExportUnitFromExportFormat;
        private FileDialogOptions _options;
        private DrawingFormats _currFormat;
    
        /// <summary>
        /// Unit that the millimetre geometry is scaled into for the length of an export.
        /// </summary>
        private Unit _exportUnit;
        private bool _exportAs2D;
        private static string DefaultFileName = "Drawing";
        /// <summary>
        /// Image definitions turned into external file references by the current export,
        /// re-embedded once the file is written.
        /// </summary>
        private List<vdImageDef> _embeddedImages = new List<vdImageDef>();
        /// <summary>
        /// Original vertex lists of polylines flattened for a 2D export, keyed by polyline. They
        /// are captured after the forward scaling, so they are restored before the inverse scaling.
        /// </summary>
        private Dictionary<vdPolyline, Vertexes> _flattenedPolylines = new Dictionary<vdPolyline, Vertexes>();

        public VDrawExporter(Func<vdDocument> documentGetter, bool isVisual, RenderMode renderMode,
        Func<ILayoutUpdater> layoutUpdater = null,
        bool setExportUnitFromExportFormat = true)
        {
            _documentGetter = documentGetter;
            _isVisual = isVisual;
            _renderMode = renderMode;
            _layoutUpdater = layoutUpdater;
            SetExportUnitFromExportFormat = setExportUnitFromExportFormat;
        }
        /// <summary>
        /// Built once on first access. The filter comes from the document's active control at that
        /// moment and is not refreshed later.
        /// </summary>
        public override FileDialogOptions SaveDialogOptions
        {
            get
            {
                if (_options == null)
                    _options = new FileDialogOptions()
                    {
                        Filter = GetFilter(),
                        FileName = DefaultFileName
                    };
                return _options;
            }
        }
        private string GetFilter()
        {
            vdDocument doc = _documentGetter.Invoke();
            // When the active action control is not a VectorDraw control, the filter is empty.
            if (doc.ActiveActionControl is VectorDrawBaseControl action)
            {
                return action.GetSaveDialogFilter();
            }
            return string.Empty;
        }

        public override void Initialize(ExportFormats formats)
        {
            // Reading SaveDialogOptions here creates the options, and their filter, if no earlier
            // call did.
            SaveDialogOptions.InitFilterIndex(formats.DrawingFormat);
            _currFormat = formats.DrawingFormat;
            _exportUnit = formats.DrawingExportUnit;
            _exportAs2D = formats.Convert3DExportto2D;

        }

        /// <summary>
        /// Maps a configured DrawingFormats value to the VectorDraw output format. ExportingFunc
        /// uses it only when no dialog filter is selected.
        /// </summary>
        private static VDOutputFileFormatEnum GetFormat(DrawingFormats format)
        {
            var formats = GetAllDrawingFormats();
            // A versioned format such as the default DWG2013 has no entry in the table and maps to
            // the member of the same name; one with neither keeps DWG2013, as an unmatched dialog
            // filter does.
            if (formats.TryGetValue(format, out var mapped))
                return mapped;
            return Enum.TryParse(format.ToString(), true, out mapped) ? mapped : VDOutputFileFormatEnum.DWG2013;
        }

        /// <summary>
        /// Builds a new map on each call. Add throws on a repeated key, so each DrawingFormats
        /// member can appear only once in the table.
        /// </summary>
        private static Dictionary<DrawingFormats, VDOutputFileFormatEnum> GetAllDrawingFormats()
        {
            var formats = new Dictionary<DrawingFormats, VDOutputFileFormatEnum>();
            var newArray = new[]
            {
                Tuple.Create(DrawingFormats.STL, VDOutputFileFormatEnum.STL_ASCII),
                Tuple.Create(DrawingFormats.PDF, VDOutputFileFormatEnum.PDF),
                Tuple.Create(DrawingFormats.TIFF, VDOutputFileFormatEnum.TIF),
                Tuple.Create(DrawingFormats.SVG, VDOutputFileFormatEnum.SVG),
                Tuple.Create(DrawingFormats.BMP, VDOutputFileFormatEnum.BMP),
                Tuple.Create(DrawingFormats.JPEG, VDOutputFileFormatEnum.JPG),
                Tuple.Create(DrawingFormats.GIF, VDOutputFileFormatEnum.GIF),
                Tuple.Create(DrawingFormats.DWG, VDOutputFileFormatEnum.DWG2013),
                Tuple.Create(DrawingFormats.DXF, VDOutputFileFormatEnum.DXF2013),
                Tuple.Create(DrawingFormats.EPS, VDOutputFileFormatEnum.PostScript),
                Tuple.Create(DrawingFormats.PNG, VDOutputFileFormatEnum.PNG),
                Tuple.Create(DrawingFormats.EMF, VDOutputFileFormatEnum.EMF)
            };
            foreach (var kv in newArray)
            {
                formats.Add(kv.Item1, kv.Item2);
            }
            return formats;
        }

        /// <summary>
        /// Scales the model entities, then the layout viewports by the same factor when a layout
        /// updater getter was given.
        /// </summary>
        private void Scale(vdDocument document, double scaleFactor)
        {
            ScaleDocument(document, scaleFactor);
            // layout vp
            if (_layoutUpdater != null)
            {
                // The getter may return null, in which case the layout is left unscaled.
                ILayoutUpdater u = _layoutUpdater.Invoke();
                if (u == null)
                    return;
                u.Scale(scaleFactor);
            }
        }


        private void ScaleDocument(vdDocument document, double scaleFactor)
        {
            Matrix matrix = new Matrix();
            matrix.ScaleMatrix(scaleFactor, scaleFactor, scaleFactor);
            foreach (vdFigure fig in document.Model.Entities)
            {
                // Objects that implement IScaleObject scale themselves instead of being
                // transformed by the matrix.
                if (fig is IScaleObject obj)
                {
                    obj.Scale(scaleFactor);
                }
                else if (fig is vdImage image && image.ImageDefinition is null)
                {
                    // to keep the aspect ratio true, we temporary disable `KeepAspect` flag
                    bool t = image.KeepAspect;
                    image.KeepAspect = false;
                    image.Transformby(matrix);
                    image.KeepAspect = t;
                }
                else
                {
                    fig.Transformby(matrix);
                }
            }
        }

        /// <summary>
        /// Writes the document's distribution files next to the target file. Each embedded image
        /// definition whose name appears in an exported path then has its bytes cleared and is
        /// pointed at that file name, so the export references the files instead of inline data.
        /// </summary>
        private void ConvertToExternalImage(vdDocument doc, string filePath)
        {
            _embeddedImages.Clear();

            StringArray files = new StringArray();
            doc.ExportDistributionFiles(ref files, System.IO.Path.GetDirectoryName(filePath), "*" + System.IO.Path.GetExtension(filePath), "DXF2010", true);

            foreach (vdImageDef image in doc.Images)
            {
                if (image.IsEmbeded)
                {
                    for (int i = 0; i < files.Count; ++i)
                    {
                        // The first exported path that contains the image name is used. A name
                        // that matches no file leaves the image embedded and unrecorded.
                        if (files[i].Contains(image.Name))
                        {
                            image.InternalSetBytes(new ByteArray());
                            image.FileName = System.IO.Path.GetFileName(files[i]);
                            image.Update();
                            _embeddedImages.Add(image);
                            break;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Reverses ConvertToExternalImage for the definitions it recorded.
        /// </summary>
        private void ConvertToEmbedImage()
        {
            foreach (vdImageDef image in _embeddedImages)
            {
                image.EmbedImage();
                image.Update();
            }
        }


        protected override void ExportingFunc(string file)
        {
            vdDocument doc = _documentGetter.Invoke();
            // InsUnits is set from the configured unit before the millimetre override below, so
            // the file still declares that unit while the geometry keeps its millimetre sizes.
            doc.InsUnits = _exportUnit.ToInsUnitsEnum();
            if (!SetExportUnitFromExportFormat)
                _exportUnit = Unit.Millimeter;
            VDOutputFileFormatEnum format = VDOutputFileFormatEnum.DWG2013;
            // A dialog selection takes precedence. The format from Initialize is used only when
            // FilterIndex is negative.
            if (SaveDialogOptions.FilterIndex > -1)
            {
                // Filter entries alternate between description and pattern, so part 2*FilterIndex
                // is the chosen entry's description. For example, index 1 gives split part 2.
                string filter = SaveDialogOptions.Filter.Split(new[] { '|' })[2 * SaveDialogOptions.FilterIndex];
                var formats = GetAllDrawingFormats();
                foreach (var kv in formats)
                {
                    string nospace = Regex.Replace(filter, @"\s+", "");
                    // With spaces removed, "PDF (*.pdf)" becomes "PDF(*.pdf)" and matches the PDF
                    // key by prefix. A description that matches no key leaves DWG2013.
                    if (nospace.StartsWith(kv.Key.ToString()))
                    {
                        format = kv.Value;
                        break;
                    }
                }
            }
            else
            {
                format = VDrawExporter.GetFormat(_currFormat);
            }



            var originalPtStyleSize = doc.PointStyleSize;
            // Factor from millimetres to the export unit, for example 0.001 for metres.
            double factor = Measurement.Convert(1, Unit.Millimeter, _exportUnit);
            Scale(doc, factor);
            if (_exportAs2D)
                ConvertTo2D(doc);

            // Point markers are sized to match the scaled geometry: 5000 at factor 1, and 5 at
            // factor 0.001.
            doc.PointStyleSize = 5000 * factor;
            ConvertToExternalImage(doc, file);
            doc.Update();
            // For a paper layout the model is zoomed as well. Each ZoomExtents here is paired with
            // a ZoomPrevious at the end.
            if (!doc.ActiveLayOut.IsModel)
            {
                doc.Model.ZoomExtents();
            }

            doc.ZoomExtents();
            vdRender.Mode current = doc.RenderMode;
            // Only RenderMode.CurrentView keeps the render mode on screen. Any other value exports
            // as 2D wireframe.
            doc.RenderMode = _renderMode == RenderMode.CurrentView ? current : vdRender.Mode.Wire2d;
            // A visual exporter with no file path goes through ExportAutoCAD with an empty name
            // instead of the silent writer.
            if (_isVisual && file == null)
                VDHelper.ExportAutoCAD(doc, "");
            else
                VDHelper.SilentExportToDWG(doc, file, format);
            ConvertToEmbedImage();
            // Polylines flattened for a 2D export get their own vertices back.
            foreach (var flattened in _flattenedPolylines)
                flattened.Key.VertexList = flattened.Value;
            _flattenedPolylines.Clear();
            // Point size is restored before the inverse scale. For metres the inverse factor is
            // 1000, which returns the geometry to millimetres.
            doc.PointStyleSize = originalPtStyleSize;
            Scale(doc, Measurement.Convert(1, _exportUnit, Unit.Millimeter));
            doc.RenderMode = current;
            doc.Update();
            if (!doc.ActiveLayOut.IsModel)
            {
                doc.Model.ZoomPrevious();
            }
            doc.ZoomPrevious();
        }

        /// <summary>
        /// Flattens every polyline in the model onto the plane at its mean z, not onto z = 0. For
        /// example, vertices at z 0 and z 10 both end at z 5. Other entity types keep their z
        /// values.
        /// </summary>
        private void ConvertTo2D(vdDocument document)
        {
            foreach (var ent in document.Model.Entities)
            {
                if (ent is vdPolyline polyline)
                {
                    var pts = polyline.GetAllPoints();
                    var averageZ = pts.Select(p => p.z).Average();
                    // The list is cloned before the vertices are cleared, so ExportingFunc can put
                    // the original list back.
                    _flattenedPolylines[polyline] = (Vertexes)polyline.VertexList.Clone();
                    polyline.VertexList.RemoveAll();
                    pts.ForEach(pt => pt.z = averageZ);
                    polyline.VertexList = new Vertexes(new gPoints(pts.ToArray()));
                }
            }
        }
    }
}
