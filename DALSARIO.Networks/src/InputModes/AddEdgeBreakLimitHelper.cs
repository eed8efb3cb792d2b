using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.InputModes
{
    /// <summary>
    /// Splits a polyline into pieces no longer than a limit, carrying leftover length across bends.
    /// </summary>
    public class AddEdgeBreakLimitHelper
    {
        private class InternalPt
        {
            public int LineIndex;
            public double accuLength;
            public InternalPt(int lineIndex, double accumulateLength)
            {
                LineIndex = lineIndex;
                accuLength = accumulateLength;
            }
        }
        private static Dictionary<int, List<double>> InternalPtDic(List<InternalPt> internalPts)
        {
            var result = new Dictionary<int, List<double>>();
            foreach (var pt in internalPts)
            {
                if (result.ContainsKey(pt.LineIndex) == false)
                {
                    result.Add(pt.LineIndex, new List<double>());
                }
                result[pt.LineIndex].Add(pt.accuLength);
            }
            return result;
        }
        /// <summary>
        /// Returns the limit still left after this segment, to be used on the next one; every cut
        /// records its distance from the segment start.
        /// </summary>
        private static double CutLineProcess(List<InternalPt> internalPts, LineD currLine, int i, double currLimit, double accumulatetLength, double Limit)
        {
            // Example: a limit of 3 on a segment of 7 cuts at 3 and 6, then returns 3 - 1 = 2 for
            // the next segment.
            if (currLimit / currLine.Length >= 1)
            {
                return currLimit - currLine.Length;
            }

            // A cut exactly at the segment end is left to the next segment, which records it at
            // its start with a limit of 0; after the final segment no cut is recorded.
            accumulatetLength += currLimit;
            internalPts.Add(new InternalPt(i, accumulatetLength));
            return CutLineProcess(internalPts, new LineD(currLine.Interpolate_Abs(currLimit), currLine.EndPoint), i, Limit, accumulatetLength, Limit);
        }

        internal static List<PointSeries> CreatePointSeries(Point3D startPoint, List<Point3D> intermediates, Point3D endPoint, double limit)
        {
            var all_points = new List<Point3D>();
            all_points.Add(startPoint);
            all_points.AddRange(intermediates);
            all_points.Add(endPoint);
            var internalPtDic = ComputerInternalPts(limit, all_points);
            var result = new List<PointSeries>();
            var point_series = new PointSeries();
            result.Add(point_series);
            point_series.StartPoint = startPoint;
            for (var i = 0; i < all_points.Count - 1; i++)
            {
                var connPipeLine = new Line3D(all_points[i], all_points[i + 1]);
                if (internalPtDic.ContainsKey(i))
                {
                    foreach (var d in internalPtDic[i])
                    {
                        // d is a plan distance, so it is taken as a share of the plan length; a
                        // leg that is vertical in plan is only ever cut at its start.
                        var internalPoint = connPipeLine.Interpolate(d == 0 ? 0 : d / connPipeLine.ConvertTo2D().Length);
                        point_series.EndPoint = internalPoint;
                        point_series = new PointSeries();
                        result.Add(point_series);
                        point_series.StartPoint = internalPoint;
                    }
                }
                // Original vertices become bend points of the current piece, except the final
                // vertex, which closes the last piece.
                if (i != all_points.Count - 2)
                {
                    point_series.IntermediatePoints.Add(all_points[i + 1]);
                }
                else
                {
                    point_series.EndPoint = all_points[i + 1];
                }
            }
            return result;
        }

        private static Dictionary<int, List<double>> ComputerInternalPts(double Limit, List<Point3D> allPoints)
        {
            var internalPts = new List<InternalPt>();
            var remnantLimit = Limit;

            var i = 0;
            foreach (var segment in allPoints.Pairwise())
            {
                // Distances are measured in plan from 2D points; each cut is placed on the 3D line
                // at the same share of its plan length.
                var line = new LineD(segment.Item1.ToPointD(), segment.Item2.ToPointD());
                remnantLimit = CutLineProcess(internalPts, line, i, remnantLimit, 0, Limit);
                i++;
            }
            return InternalPtDic(internalPts);
        }
    }



}
