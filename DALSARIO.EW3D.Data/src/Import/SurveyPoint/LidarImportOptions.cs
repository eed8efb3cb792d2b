using System;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    /// <summary>
    /// Options of a point-cloud import: the transform applied to each point (none when null).
    /// </summary>
    public class LidarImportOptions
    {
        public Func<Point3D, Point3D> TranformPoint { get; set; }
    }
}
