/*
 * Holds end-area settings and generates the section lines: the reference cut line first, then
 * lines parallel to it placed at a fixed interval along an extents line.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;
using DALSARIO.EW3D.Data;

namespace DALSARIO.EW3D.EWReport.Volume
{
    public class EndAreaParameter
    {
        private LineD lineExtents;
        public EndAreaParameter(double interval, DALSARIO.EW3D.Data.CutSection referenceCutLine, LineD lineExtents)
        {
            Interval = interval;
            ReferenceCutLine = referenceCutLine;
            this.lineExtents = lineExtents;
        }

        public double SoilSwellFactor { get; set; }

        public double SoilShrinkFactor { get; set; }

        public DALSARIO.EW3D.Data.CutSection ReferenceCutLine { get; private set; }

        public double Interval { get; private set; }

        /// <summary>
        /// Parallels sit at Interval, 2·Interval and so on, as long as the distance stays strictly
        /// below the extents length; for example, interval 10 and length 35 give the reference line
        /// plus lines at 10, 20 and 30.
        /// </summary>
        public IEnumerable<LineD> GetSections()
        {
            yield return ReferenceCutLine.Line;
            var distance = Interval;
            while (distance < lineExtents.Length)
            {
                var p = lineExtents.Interpolate_Abs(distance);
                yield return ReferenceCutLine.Line.ParallelLine(p);
                distance += Interval;
            }
        }
    }
}
