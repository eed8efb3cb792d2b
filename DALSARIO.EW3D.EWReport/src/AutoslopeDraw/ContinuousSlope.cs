/*
 * Derives slope faces from the step platforms that ExtraSlopeComputation reports for a cut/fill
 * result, where neighbouring platform areas meet at different heights. GetPlan yields at most one
 * flat triangle per step platform, spanning its run of one-sided edges, and only when a shared
 * edge shows a height step. GetModel yields one quadrilateral per edge, running between that edge
 * on the higher platform and a line offset outward from it. GetHigher decides which side of an
 * edge is the upper one. In GetModel, the offset and end point found on a shared edge are carried
 * into the one-sided edges after it, so the order of AllLineInfo changes the result.
 */
using System;
using System.Collections.Generic;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.EW3D.EWEngine.Calc;
using static DALSARIO.EW3D.EWEngine.TerrainProposed2;
using DALSARIO.EW3D.EWEngine.WallFront;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport.AutoslopeDraw
{
    //說明:尋找模型平台的連續性坡面
    public static class ContinuousSlope
    {
        public static IEnumerable<Polygon3D> GetPlan(CutFillResult cutFillResult)
        {
            // Each call reruns the step-platform computation, so GetPlan and GetModel do not share
            // results.
            var stepPlates = new ExtraSlopeComputation().ComputeStepPlatform(cutFillResult);

            foreach (var stepPlate in stepPlates)
            {
                var poly = new Polygon3D();

                // Empty means no one-sided edge has been seen yet: the start comes from the first
                // such edge, and every later one overwrites the end.
                var startPoint = Point3D.Empty;
                var endPoint = Point3D.Empty;

                var isRightSide = false;
                var hasStep = false;

                foreach (var edge in stepPlate.AllLineInfo)
                {
                    // On an edge shared by two platforms, each polygon's vertex at the edge start
                    // is matched by its 2D position, and any height difference beyond Epsilon
                    // counts as a step.
                    if (edge.PlatformIndex1 != null && edge.PlatformIndex2 != null)
                    {
                        var pt1 = edge.PlatformIndex1.EffectivePolygon3D.PtList.Find(
                            point => ((PointD)point).CompareTo(edge.SubPlatformLine.StartPoint) == 0);
                        var pt2 = edge.PlatformIndex2.EffectivePolygon3D.PtList.Find(
                            point => ((PointD)point).CompareTo(edge.SubPlatformLine.StartPoint) == 0);

                        if (!Epsilon.IsValueZero(pt1.Z - pt2.Z))
                        {
                            hasStep = true;
                        }
                    }
                    else
                    {
                        var platform = (edge.PlatformIndex1 != null
                            ? edge.PlatformIndex1.Platform
                            : edge.PlatformIndex2.Platform) as SubPlatform2;

                        if (platform == null)
                        {
                            // yield break ends the whole enumeration, not just this step plate, so
                            // no later step plate yields anything once a non-SubPlatform2 platform
                            // is met.
                            yield break;
                        }

                        if (startPoint.IsEmpty)
                        {
                            startPoint = (Point3D)edge.SubPlatformLine.StartPoint;
                            // The side is recorded once, from the first one-sided edge, and it
                            // fixes the sign of the offset for the third vertex.
                            isRightSide = edge.SubPlatformLine.IsPtOnRightSide(platform.SlopeStartEdge.StartPoint.ToPointD());
                        }

                        endPoint = (Point3D)edge.SubPlatformLine.EndPoint;
                    }
                }

                // A triangle comes only when the one-sided edges span distinct start and end
                // points and at least one shared edge had a step.
                if (startPoint != endPoint && hasStep)
                {
                    var baseLine = new LineD((PointD)startPoint, (PointD)endPoint);

                    // The offset equals the baseline length and its sign flips on the right side.
                    // For example, start (0,0,10) and end (4,0,12) give an offset of 4 or -4, and
                    // the third vertex gets Z 11, the mean of 10 and 12.
                    var offset = baseLine.Length * (isRightSide ? -1 : 1);

                    var perpPoint = baseLine.GetPerpPoint(offset, 0.0);
                    var perpLine = baseLine.PerpendicularLine(perpPoint);

                    poly.PtList.Add(startPoint);
                    poly.PtList.Add(endPoint);
                    poly.PtList.Add(new Point3D(perpLine.StartPoint, (startPoint.Z + endPoint.Z) / 2.0));

                    yield return poly;
                }
            }
        }

        /// <summary>
        /// Returns the platform whose effective polygon is higher at the edge start; only the start
        /// point is compared. If one side is null the other is returned, and null if both are.
        /// Heights equal within Epsilon give null, which GetModel treats as no slope on that edge.
        /// </summary>
        private static PlatformWithEffectivePolyFace GetHigher(LineD subPlatformLine,
            PlatformWithEffectivePolyFace first,
            PlatformWithEffectivePolyFace second)
        {
            if (first == null || second == null)
            {
                if (first != null) return first;

                return second;
            }

            var firstZ = first.EffectivePolygon3D.GetZ(subPlatformLine.StartPoint);
            var secondZ = second.EffectivePolygon3D.GetZ(subPlatformLine.StartPoint);

            var equal = Epsilon.IsValueZero(firstZ - secondZ);

            if (equal)
            {
                return null;
            }

            return firstZ > secondZ ? first : second;
        }

        /// <summary>
        /// zFinder supplies ground heights for the offset lines of one-sided edges. A NaN from it
        /// drops that edge.
        /// </summary>
        public static IEnumerable<Polygon3D> GetModel(Func<PointD, double> zFinder, CutFillResult cutFillResult)
        {
            var stepPlates = new ExtraSlopeComputation().ComputeStepPlatform(cutFillResult);

            foreach (var stepPlate in stepPlates)
            {

                var startPoint = Point3D.Empty;
                var startOffset = 0.0;

                foreach (var edge in stepPlate.AllLineInfo)
                {
                    // 此側延伸線必須在最高平台內
                    var higherPlatform = GetHigher(edge.SubPlatformLine, edge.PlatformIndex1, edge.PlatformIndex2);

                    // Edges with equal heights, or with no platform on either side, produce no
                    // face.
                    if (higherPlatform == null)
                    {
                        continue;
                    }

                    // lowerPlatform is null on a one-sided edge.
                    var lowerPlatform = higherPlatform == edge.PlatformIndex1 ? edge.PlatformIndex2 : edge.PlatformIndex1;

                    // In both branches below, line1 follows the higher platform's polygon along
                    // the edge, and line2 follows the other platform's polygon when there is one.
                    Line3D line1 = Line3D.Empty,
                        line2 = Line3D.Empty,
                        upperLine = Line3D.Empty;

                    //取得兩側獨立線
                    if (edge.PlatformIndex1 == higherPlatform)
                    {
                        var up = edge.PlatformIndex1.EffectivePolygon3D;
                        line1 = new Line3D(edge.SubPlatformLine.StartPoint.X, edge.SubPlatformLine.StartPoint.Y,
                            up.GetZ(edge.SubPlatformLine.StartPoint),
                            edge.SubPlatformLine.EndPoint.X, edge.SubPlatformLine.EndPoint.Y,
                            up.GetZ(edge.SubPlatformLine.EndPoint));

                        if (edge.PlatformIndex2 != null)
                        {
                            var lower = edge.PlatformIndex2.EffectivePolygon3D;
                            line2 = new Line3D(edge.SubPlatformLine.StartPoint.X, edge.SubPlatformLine.StartPoint.Y,
                                lower.GetZ(edge.SubPlatformLine.StartPoint),
                                edge.SubPlatformLine.EndPoint.X, edge.SubPlatformLine.EndPoint.Y,
                                lower.GetZ(edge.SubPlatformLine.EndPoint));
                        }
                    }
                    else
                    {
                        var lower = edge.PlatformIndex2.EffectivePolygon3D;
                        line1 = new Line3D(edge.SubPlatformLine.StartPoint.X, edge.SubPlatformLine.StartPoint.Y,
                            lower.GetZ(edge.SubPlatformLine.StartPoint),
                            edge.SubPlatformLine.EndPoint.X, edge.SubPlatformLine.EndPoint.Y,
                            lower.GetZ(edge.SubPlatformLine.EndPoint));

                        if (edge.PlatformIndex1 != null)
                        {
                            var up = edge.PlatformIndex1.EffectivePolygon3D;
                            line2 = new Line3D(edge.SubPlatformLine.StartPoint.X, edge.SubPlatformLine.StartPoint.Y,
                                up.GetZ(edge.SubPlatformLine.StartPoint),
                                edge.SubPlatformLine.EndPoint.X, edge.SubPlatformLine.EndPoint.Y,
                                up.GetZ(edge.SubPlatformLine.EndPoint));
                        }
                    }

                    var linePoly = new Polygon3D();

                    if (higherPlatform != null && lowerPlatform != null)
                    {
                        // Both lines share the XY of the edge start, so this distance is the
                        // height drop there. For example, Z 12 against Z 10 gives an offset of 2,
                        // so the horizontal run equals the drop.
                        var offset = (line1.StartPoint.Distance(line2.StartPoint));

                        var t = LineD.Empty;

                        var ls = edge.SubPlatformLine;

                        // The side of the lower platform's second-to-last vertex picks the sign of
                        // the parallel offset.
                        if (ls.IsPtOnRightSide(
                                (PointD)lowerPlatform.Platform.PtList[lowerPlatform.Platform.PtList.Count - 2]))
                        {
                            t = ls.ParallelLine(offset);
                        }
                        else
                        {
                            t = ls.ParallelLine(-offset);
                        }

                        var poly = lowerPlatform.EffectivePolygon3D;

                        // The offset line takes its heights from the lower platform's polygon, so
                        // the face descends from the higher edge onto the lower surface.
                        upperLine = new Line3D(t.StartPoint.X, t.StartPoint.Y, poly.GetZ(t.StartPoint), t.EndPoint.X,
                            t.EndPoint.Y, poly.GetZ(t.EndPoint));

                        // Kept for the one-sided edges that follow in this step plate.
                        startPoint = upperLine.EndPoint;
                        startOffset = offset;
                    }
                    else
                    {
                        var platform = higherPlatform ?? lowerPlatform;

                        // On a one-sided edge the reference line sits at the stored start Z.
                        // Before any shared edge in this step plate, startOffset is still 0 and
                        // startPoint is Empty.
                        line2 = new Line3D(
                            edge.SubPlatformLine.StartPoint.X, edge.SubPlatformLine.StartPoint.Y,
                            startPoint.Z,
                            edge.SubPlatformLine.EndPoint.X, edge.SubPlatformLine.EndPoint.Y,
                            startPoint.Z);

                        var testOffset = startOffset;

                        var pp = LineD.Empty;

                        // The reference vertex belongs to this edge's own platform, not to a lower
                        // one, so the signs are the reverse of the shared-edge case.
                        if (edge.SubPlatformLine.IsPtOnRightSide(
                                (PointD)platform.Platform.PtList[platform.Platform.PtList.Count - 2]))
                        {
                            pp = ((LineD)line2).ParallelLine(-testOffset);
                        }
                        else
                        {
                            pp = ((LineD)line2).ParallelLine(testOffset);
                        }

                        var startZ = zFinder(pp.StartPoint);
                        var endZ = zFinder(pp.EndPoint);

                        if (double.IsNaN(startZ) || double.IsNaN(endZ))
                        {
                            continue;
                        }

                        upperLine = new Line3D(
                            pp.StartPoint.X, pp.StartPoint.Y,
                            startZ,
                            pp.EndPoint.X, pp.EndPoint.Y,
                            endZ
                        );
                    }

                    // Going along line1 and back along upperLine traces the quadrilateral's
                    // boundary in order.
                    linePoly.PtList.Add(line1.StartPoint);
                    linePoly.PtList.Add(line1.EndPoint);
                    linePoly.PtList.Add(upperLine.EndPoint);
                    linePoly.PtList.Add(upperLine.StartPoint);

                    yield return linePoly;
                }
            }
        }
    }
}
