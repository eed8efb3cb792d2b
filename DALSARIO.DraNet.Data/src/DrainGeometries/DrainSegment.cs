/*
 * A segment that also carries the cascade step it belongs to, defaulting to 0, so that its height
 * can be lowered per step.
 */
using System;

using DALSARIO.Networks.EdgeGeometries;

namespace DALSARIO.DraNet.Data.DrainGeometries
{
    public class DrainSegment: Segment
    {
        public int StepNumber { get; }

        public DrainSegment(Tuple<SegmentPoint, SegmentPoint> start, Tuple<SegmentPoint,SegmentPoint> end, int step = 0):
            base(start, end)
        {
            StepNumber = step;
        }
    }
}
