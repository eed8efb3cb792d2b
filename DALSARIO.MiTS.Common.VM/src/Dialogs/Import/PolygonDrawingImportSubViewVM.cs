/*
 * Import options for polygon drawings, added on top of the tracing options of TracingOptionVM. The
 * constructor copies the circle radius tolerance, snapping distance, polyline mode and CAD Z-value
 * flag from a Polygon2DImport into observable properties. SnappingDistance means a snap-rounding
 * distance in AsLine mode and an area tolerance in any other mode. Its label and tooltip texts
 * switch together with PolylineImport.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Import;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    public class PolygonDrawingImportSubViewVM : TracingOptionVM
    {
        public PolygonDrawingImportSubViewVM(TracingData tracingData, OriginSelectionVM originVM, ThreeDDrawingScaleVM drawingScaleVM, Polygon2DImport polyImports)
            : base(tracingData, originVM, drawingScaleVM)
        {
            // Values are copied once, so later edits here do not write back into polyImports.
            CircleRadiusTol = polyImports.CircleRadTol;
            SnappingDistance = polyImports.SnappingDistance;
            PolylineImport = polyImports.PolylineImportOption;
            ImportCADZValues = polyImports.ImportCADZValues;
        }

        /// <summary>
        /// Only the AsPolyline mode offers the CAD Z-value option.
        /// </summary>
        [Delegator(nameof(PolylineImport))]
        public bool ShowImportCADZvalues => PolylineImport == PolylineImportEnum.AsPolyline;

        public object PolylineLineToolTip =>
            "Use 'As Polyline' if platforms/boundaries in the drawing has z values properly inserted \nand the structures are drawn using proper polylines. " +
            "\nUse 'As line' for otherwise.";


        /// <summary>
        /// Any mode other than AsLine gets the area-tolerance text, matching
        /// SnappingDistanceDescription below.
        /// </summary>
        public object SnappingDistanceToolTip =>
            PolylineImport == PolylineImportEnum.AsLine
                ? "Use 0 if you want exact import with no snap rounding. Be sure that you must draw the lines exactly (with no overlapping in ACAD file. " +
                  "\nSome tolerance value will give you tolerance and the line drawn can overlapped a bit, but the program will alter the geometry slightly for the platforms/boundaries."
                : "Any polyline with area smaller than this tolerance will be excluded";

        public object SnappingDistanceDescription => PolylineImport == PolylineImportEnum.AsLine
            ? "Snap Rounding Distance for Imported Lines (m)"
            : "Area Tolerance for Imported Polylines";


        public bool ImportCADZValues
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public PolylineImportEnum PolylineImport
        {
            get { return Get<PolylineImportEnum>(); }
            set
            {
                // The value is stored first so that the computed texts read the new mode. Then the
                // two dependent texts are raised, since they have no notifying setter of their
                // own.
                Set(value);
                UpdateDescription();
            }
        }

        private void UpdateDescription()
        {
            RaisePropertyChanged(nameof(SnappingDistanceDescription));
            RaisePropertyChanged(nameof(SnappingDistanceToolTip));
        }

        public double CircleRadiusTol
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double SnappingDistance
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
    }
}
