/*
 * Describes a side branch running along a main branch, as start and end fractions of branch
 * length. The constructor clamps both into 0..1, so −0.02 becomes 0 and 1.3 becomes 1.
 */
using System;

namespace DALSARIO.NodeBranchCompute
{
    public class IntersectOverlay : IIntersectionInfo
    {
        public double StartPos { get; set; }

        public double EndPos { get; set; }

        public IntersectOverlay(double startPos, double endPos)
        {
            StartPos = Math.Min(Math.Max(startPos, 0), 1);
            EndPos = Math.Min(Math.Max(endPos, 0), 1);
        }
    }
}
