/*
 * Holds the output of one BatchSlope run: the option it used, and the snapped valley lines,
 * boundaries, rounded platforms and each platform's subplatforms, all set after construction.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Engine.Slope
{
    public class BatchSlopeResult
    {
        public BatchSlopeOption Option { get; }
        public List<List<LineD>> ValleyLines { get; set; }
        public Dictionary<Platform, List<SubPlatform2>> PlatformWithSubplatforms { get; set; }
        public List<PolygonD> Boundaries { get; set; }
        public List<Platform> Platforms { get; set; }

        public BatchSlopeResult(BatchSlopeOption option)
        {
            Option = option;
        }
    }
}
