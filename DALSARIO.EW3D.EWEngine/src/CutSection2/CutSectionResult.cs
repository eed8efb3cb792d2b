/*
 * Carries the outcome of one cut: the line itself plus the terrain and platform segments along it.
 * Each segment is bounded by positions on the line with their heights and is tagged with a
 * platform.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    public class CutSectionResult
    {
        public LineD CutLine { get; set; }
        public List<LineWithPositionZ> TerrainLevel { get; set; }
        public List<LineWithPositionZ> PlatformLevel { get; set; }

        public struct PositionAndZ
        {
            /// <summary>
            /// Parameter along CutLine as used by Interpolate; the helpers add 0 and 1 as the
            /// line's end points.
            /// </summary>
            public double t;
            public double z;

            public PositionAndZ(double tt, double zz)
            {
                t = tt;
                z = zz;
            }
        }

        public struct LineWithPositionZ
        {
            public PositionAndZ startPos;
            public PositionAndZ endPos;

            /// <summary>
            /// Null for terrain segments.
            /// </summary>
            public IPlatform Platform;

            public LineWithPositionZ(PositionAndZ startPosition, PositionAndZ endPosition, IPlatform platform)
            {
                startPos = startPosition;
                endPos = endPosition;
                Platform = platform;
            }
        }
    }
}
