/*
 * Holds one end-area piece: the platform line, the stripped ground line and its boundary marks.
 */
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport.Volume
{
    public class EndAreaSegmentInfo
    {
        public Line3D PlatformSegments { get; set; }
        public Line3D StrippedOGLSegments { get; set; }
        public string BoundaryMarks { get; set; }
    }
}
