/*
 * Builds a row of equal-radius arcs along a base line for auto-slope drawing. The public Generate
 * takes two lines from the sub-platform's points, exchanges their roles when the condition is
 * None, and passes them with the largest K distance to the internal Generate. That method offsets
 * the top line by K toward the base line to get a line of centers. It finds the first circle on
 * that line that meets the base line, then places circles 2K apart and turns each into an arc
 * between its base-line crossings. Each resulting arc may then be swapped according to where it
 * points relative to the compute line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport.AutoslopeDraw
{
    public class CircleLineGenerator : ICircleLineGenerator
    {
        /// <summary>
        /// Returns the point K from topLineStart along the top line's normal, on the side whose
        /// absolute perpendicular distance to the base line is smaller; a tie picks the positive
        /// side. The normal is divided by its own length, so its magnitude does not matter.
        /// </summary>
        private PointD GetCenterPoint(LineD baseline, LineD topline, PointD topLineStart, double kDistance)
        {
            PointD normalTop = topline.NormalVector;
            double kLengthNeg = -kDistance / (PointD.Distance(normalTop, PointD.Empty));
            double kLengthPos = kDistance / (PointD.Distance(normalTop, PointD.Empty));
            LineD KLengthPointLinePos = new LineD(topLineStart.X, topLineStart.Y, topLineStart.X + kLengthPos * normalTop.X, topLineStart.Y + kLengthPos * normalTop.Y);
            LineD KLengthPointLineNeg = new LineD(topLineStart.X, topLineStart.Y, topLineStart.X + kLengthNeg * normalTop.X, topLineStart.Y + kLengthNeg * normalTop.Y);
            return Math.Abs(baseline.PerpDistToLine(KLengthPointLinePos.EndPoint)) > Math.Abs(baseline.PerpDistToLine(KLengthPointLineNeg.EndPoint)) ? KLengthPointLineNeg.EndPoint : KLengthPointLinePos.EndPoint;
        }

        /// <summary>
        /// Sorts the caller's list in place and returns the point nearest refPoint; the list must
        /// not be empty.
        /// </summary>
        private static PointD FindPtOnLine(List<KeyValuePair<double, PointD>> intersectedPts, PointD refPoint)
        {
            intersectedPts.Sort(PtRefComparer.Create(refPoint));
            return intersectedPts.First().Value;
        }

        public List<Arc> Generate(PlatFormCondition platFormCondition, SubPlatform subPlatform)
        {
            // At least four points are needed, since index Count - 4 is read below.
            if (subPlatform.PtList.Count <= 3)
            {
                return new List<Arc>();
            }
            // Top line runs from the last point back to the one before it; the base line joins the
            // second point to the fourth from the end, e.g. indices 1 and 2 for six points.
            var topLine = new LineD((PointD)subPlatform.PtList[subPlatform.PtList.Count - 1], (PointD)subPlatform.PtList[subPlatform.PtList.Count - 2]);
            var basePlatLine = new LineD((PointD)subPlatform.PtList[1], (PointD)subPlatform.PtList[subPlatform.PtList.Count - 4]);

            LineD baseLine = platFormCondition == PlatFormCondition.None ? topLine : basePlatLine;
            LineD topLineForCompute = platFormCondition == PlatFormCondition.None ? basePlatLine : topLine;


            // Only the largest K is used; an empty list gives 0 and so no arcs.
            var res = Generate(baseLine, topLineForCompute, subPlatform.KDistance.Count == 0 ? 0 : subPlatform.KDistance.Max());
            for (int i = 0; i < res.Count; i++)
            {
                var tempLine = new LineD(res[i].CenterPoint, res[i].MidPoint);
                tempLine.Intersection(IntersectionType.OnSecondLine, topLineForCompute, out var len1, out var len2);
                // A negative first intersection parameter of the center-to-midpoint line with the
                // compute line makes the arc swap.
                if (len1 < 0)
                {
                    res[i].Swap();
                }
            }
            return res;
        }

        /// <summary>
        /// Tries centers at 0, radius, 2·radius and so on along the center line until a circle
        /// crosses the base-line segment, returning the crossings and that center. Radius 2 on a
        /// line of length 5 tries 0, 2 and 4, then returns an empty list at 6.
        /// </summary>
        private List<KeyValuePair<double, PointD>> LoopStartPoint(LineD baseLine, LineD centerLine, double radius, out PointD startCenterPoint)
        {
            List<KeyValuePair<double, PointD>> pointList = new List<KeyValuePair<double, PointD>>();
            int i = 0;
            startCenterPoint = PointD.Empty;
            do
            {
                // The floor on the radius stops a loop whose step would barely advance.
                if ((i * radius) > centerLine.Length || Math.Abs(radius) < 0.01)
                {
                    return new List<KeyValuePair<double, PointD>>();
                }
                startCenterPoint = centerLine.Interpolate_Abs(i * radius);
                Circle startCircle = new Circle(startCenterPoint, radius);
                pointList = startCircle.FindIntersectionPoint_Segment(baseLine);
                i++;
            }
            while (pointList.Count == 0);
            return pointList;
        }
        /// <summary>
        /// 求弧线
        /// </summary>
        /// <param name="baseLine">基线</param>
        /// <param name="topLine">顶线</param>
        /// <param name="kDistance">K值</param>
        /// <returns></returns>
        internal List<Arc> Generate(LineD baseLine, LineD topLine, double kDistance)
        {
            if (kDistance == 0)
            {
                return new List<Arc>();
            }
            //自动：求第一段用的centerline
            PointD tempCenterPt1 = GetCenterPoint(baseLine, topLine, topLine.EndPoint, kDistance);
            PointD topLineStart = topLine.StartPoint;

            //自动：分段
            List<Arc> autoSlopeArcList = new List<Arc>();
            //自动：求第一段用的centerline,求centerline上第一个点和arc的交点，和下一个center求出弧线
            PointD tempCenterPt2 = GetCenterPoint(baseLine, topLine, topLineStart, kDistance);
            // Runs parallel to the top line, K nearer the base line, from the start offset to the
            // end offset.
            LineD tempCenterLine = new LineD(tempCenterPt2, tempCenterPt1);//new一根线，起始点为tempCenterPt2，终点为tempCenterPt1
            PointD tempCenterPt3;
            //求交点（函数内不用管具体算法）
            List<KeyValuePair<double, PointD>> pointList4 = LoopStartPoint(baseLine, tempCenterLine, kDistance, out tempCenterPt3);
            if (pointList4.Count == 0)
            {
                return new List<Arc>();
            }

            // This crossing ends the first arc and is the reference for ordering the crossings of
            // every later circle.
            PointD findPtOnLine = FindPtOnLine(pointList4, topLineStart);
            //求辐角先求出底线和arc的两个交点
            double startAngle = Arc.GetRadian(tempCenterPt3, topLineStart);
            double endAngle = Arc.GetRadian(tempCenterPt3, findPtOnLine);
            Arc tempArc = new Arc(startAngle, endAngle, tempCenterPt3, kDistance);
            autoSlopeArcList.Add(tempArc);
            // Centers end up 2K apart: with K = 1, the first center at 0 and a line of length 7,
            // the further centers fall at 2, 4 and 6.
            for (double i = kDistance + PointD.Distance(tempCenterLine.StartPoint, tempCenterPt3); i < tempCenterLine.Length; i += 2 * kDistance)
            {
                PointD pt = tempCenterLine.Interpolate_Abs(i + kDistance);
                Circle tempCircle = new Circle(pt, kDistance);
                List<KeyValuePair<double, PointD>> pointList3 = tempCircle.FindIntersectionPoint_Segment(baseLine);
                pointList3.Sort(PtRefComparer.Create(findPtOnLine));
                // A circle that misses the base line ends the run with the arcs made so far.
                if (pointList3.Count == 0)
                {
                    return autoSlopeArcList;
                }
                double startAngle2 = Arc.GetRadian(pt, pointList3[0].Value);
                double endAngle2 = SecondRadianValue(pt, pointList3, kDistance, baseLine.EndPoint, topLine.EndPoint);
                Arc tempArc2 = new Arc(startAngle2, endAngle2, pt, kDistance);
                autoSlopeArcList.Add(tempArc2);
            }
            return autoSlopeArcList;
        }

        /// <summary>
        /// Compares distances rounded to two decimals, so near-equal points compare equal and their
        /// order after List.Sort is not fixed.
        /// </summary>
        class PtRefComparer : IComparer<KeyValuePair<double, PointD>>
        {
            public PointD RefPt { get; private set; }
            public static PtRefComparer Create(PointD refPt)
            {
                return new PtRefComparer(refPt);
            }

            public PtRefComparer(PointD refPt)
            {
                RefPt = refPt;
            }

            public int Compare(KeyValuePair<double, PointD> x, KeyValuePair<double, PointD> y)
            {
                var dist1 = Math.Round(PointD.Distance(RefPt, x.Value), 2);
                var dist2 = Math.Round(PointD.Distance(RefPt, y.Value), 2);
                return dist1.CompareTo(dist2);
            }
        }

        /// <summary>
        /// End angle: to the second sorted crossing when there are two or more; with one, to the
        /// cut of the circle with the full line from the base end to the top end that lies nearest
        /// the top end, or 0 if there is none.
        /// </summary>
        private static double SecondRadianValue(PointD nextCenterPt, List<KeyValuePair<double, PointD>> ptList2, double kDistance, PointD baseEndPoint,
            PointD topEndPoint)
        {
            if (ptList2.Count == 1)
            {
                LineD topLineD = new LineD(baseEndPoint, topEndPoint);
                List<KeyValuePair<double, PointD>> pointList5 = new Circle(nextCenterPt, kDistance).FindInterSectionPoint_FullLine(topLineD);
                pointList5.Sort(PtRefComparer.Create(topEndPoint));
                return pointList5.Count == 0 ? 0d : Arc.GetRadian(nextCenterPt, pointList5[0].Value);
            }
            return Arc.GetRadian(nextCenterPt, ptList2[1].Value);
        }
    }
}
