/*
 * Carries the settings for one survey point import: the layers to read, how text and polylines are
 * treated, the Z range and level grid used to filter points, and the origin subtracted from X and
 * Y.
 */
using System; 
using System.Collections.Generic;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    public class SurveyPointImportOptions
    {
        /// <summary>
        /// The default returns the point unchanged for both import types; the drawing importer
        /// applies this before the Z checks.
        /// </summary>
        public Func<Point3D, SurveyPointImportType, Point3D> TransformPoint { get; set; } = (p, importType) => p;

        public SurveyPointImportOptions(IEnumerable<string> layerNames)
        {
            LayerNames = layerNames;
        }

        public bool ElevationFollowsText { get; set; }
        public bool IsCombinedTextImport { get; set; }
        public double TextDistance { get; set; }
        public IEnumerable<string> LayerNames { get; set; }
        public PointD Origin { get; set; }
        public double MinZ { get; set; }
        public double MaxZ { get; set; }
        public double ZLevelBase { get; set; }
        public double ZLevelInterval { get; set; }
        public double PolylineInterval { get; set; }
        public SurveyorPointType SpType { get; set; }
    }
}
