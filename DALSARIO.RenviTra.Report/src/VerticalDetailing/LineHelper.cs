/*
 * Clips a polyline given in chainage–value pairs to a chainage window, returning the kept points
 * in order. The start of the first kept segment and the ends of crossing segments are interpolated
 * onto the window edges.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class LineHelper
    {
        public static List<PointD> ClippedPolyline(IList<PointD> polyline, double startChainage, double endChainage, IRoadString road)
        {
            var clippedPnts = new List<PointD>();

            // getting the road length so that if the road length is not multiple of interval either the last one or two points are omitted
            var rlength = road.Length;
            for (int i = 1; i < polyline.Count; i++)
            {
                var startPt = polyline[i - 1];
                var endPt = polyline[i];
                var line = new LineD(startPt, endPt);

                // Segments that only touch the window at an edge are skipped as well.
                if (startPt.X >= endChainage || endPt.X <= startChainage) continue;

                if (!clippedPnts.Any())
                {
                    // No start trimming is done when startChainage is 0.
                    if (startPt.X < startChainage && startChainage != 0.0)
                    {
                        startPt = line.Interpolate((startChainage - startPt.X) / (endPt.X - startPt.X));
                        startPt.X = startChainage;
                    }

                    clippedPnts.Add(startPt);
                }

                // The end is interpolated unless endChainage equals the road length. For example,
                // the segment from (20, 12) to (40, 14) with end 30 gives t = 0.5 and the point
                // (30, 13), whose X comes from the interpolation itself.
                if (endPt.X > endChainage && endChainage != road.Length)
                {
                    endPt = line.Interpolate((endChainage - line.StartPoint.X) / (line.EndPoint.X - line.StartPoint.X));                    
                }

                clippedPnts.Add(endPt);
            }
            
            return clippedPnts;
        }
    }
}
