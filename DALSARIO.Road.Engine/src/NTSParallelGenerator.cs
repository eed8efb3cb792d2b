/*
 * Finds the centre and tangent points of a fillet arc between a minor and a major polyline that
 * meet at a shared start point. Each polyline is first rebuilt to run from the start point in its
 * chosen direction. Each is then offset sideways with a single-sided NetTopologySuite buffer, and
 * the two offset lines are intersected. The intersection nearest the start point becomes the arc
 * centre. The tangent points are the nearest points from that centre back onto the original lines.
 * On any early return the three properties are left unassigned.
 */
using DALSARIO.Geometry;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.Distance;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Road.Engine
{
    public class NTSParallelGenerator
    {
        /// <summary>
        /// 使用NTS的平行线生成算法
        /// </summary>
        /// <param name="originalMinor">原有的小路坐标点</param>
        /// <param name="originalMajor">原有的大路坐标点</param>
        /// <param name="startPoint">起始点</param>
        /// <param name="minorLineDirection">去道路起始方向</param>
        /// <param name="majorLineDirection">去大路起始方向</param>
        /// <param name="minorOffsetDirection">输入道路顺时针还是逆时针</param>
        /// <param name="majorOffsetDirection">输出道路顺时针还是逆时针</param>
        /// <param name="offsetDistance">偏置距离</param>
        public NTSParallelGenerator(IList<PointD> originalMinor, IList<PointD> originalMajor,
            PointD startPoint, int minorLineDirection, int majorLineDirection, int minorOffsetDirection, int majorOffsetDirection, double offsetDistance)
        {
            var fac = new GeometryFactory();
            List<PointD> minor = PreprocessLine(originalMinor, false, startPoint, minorLineDirection, minorOffsetDirection, offsetDistance);
            List<PointD> major = PreprocessLine(originalMajor, false, startPoint, majorLineDirection, majorOffsetDirection, offsetDistance);
            // A line string needs at least two points, so a start point with no further vertices
            // ends the construction here.
            if (minor.Count <= 1 || major.Count <= 1) return;
            LineString lineMinor = fac.CreateLineString(minor.Select(pt => new Coordinate(pt.X, pt.Y)).ToArray());
            LineString lineMajor = fac.CreateLineString(major.Select(pt => new Coordinate(pt.X, pt.Y)).ToArray());
            // The side is flipped by the line direction because each rebuilt line runs outward
            // from the start point. With offset direction 1 and line direction 1, the distance is
            // negative, which gives a right-hand offset.
            var vectorMinor = GetParallelLine(lineMinor, offsetDistance * (-minorOffsetDirection * minorLineDirection));
            var vectorMajor = GetParallelLine(lineMajor, offsetDistance * (-majorOffsetDirection * majorLineDirection));
            LineString parallelMinor = fac.CreateLineString(vectorMinor.ToArray());
            LineString parallelMajor = fac.CreateLineString(vectorMajor.ToArray());
            Coordinate[] all = parallelMinor.Intersection(parallelMajor).Coordinates;
            if (all.Count() == 0) return;
            // The offset lines can cross more than once; the crossing closest to the junction
            // start point is taken as the arc centre.
            Coordinate right = all.OrderBy(i => startPoint.Distance(new PointD(i.X, i.Y))).First();
            if (0 == parallelMinor.Intersection(parallelMajor).Coordinates.Count()) return;
            // NearestPoints returns one coordinate per input geometry in argument order, so the
            // first one lies on the original line. That point is the foot of the perpendicular
            // from the centre, which is the arc's tangent point.
            Coordinate minorNearest = DistanceOp.NearestPoints(lineMinor, fac.CreatePoint(right)).First();
            Coordinate majorNearest = DistanceOp.NearestPoints(lineMajor, fac.CreatePoint(right)).First();
            Center = new PointD(right.X, right.Y);
            PointOnOne = new PointD(minorNearest.X, minorNearest.Y);
            PointOnTwo = new PointD(majorNearest.X, majorNearest.Y);
        }

        /// <summary>
        /// 弧的圆心
        /// </summary>
        public DALSARIO.Geometry.PointD Center { get; private set; }
        /// <summary>
        /// 过度弧与小路的交点
        /// </summary>
        public DALSARIO.Geometry.PointD PointOnOne { get; private set; }
        /// <summary>
        /// 过度弧与大路的交点
        /// </summary>
        public DALSARIO.Geometry.PointD PointOnTwo { get; private set; }
        /// <summary>
        /// 预处理原始点坐标，从起点开始按取线方向取点到末尾
        /// </summary>
        /// <param name="original">原始点坐标集</param>
        /// <param name="isClosed">是否封闭</param>
        /// <param name="startPoint">起始点</param>
        /// <param name="lineDirection">取线方向</param>
        /// <param name="offsetDirection">偏置方向</param>
        /// <param name="offsetDistance">偏置距离</param>
        /// <returns>预处理后的点坐标集</returns>
        private static List<PointD> PreprocessLine(IList<PointD> original, bool isClosed, PointD startPoint, int lineDirection, int offsetDirection, double offsetDistance)
        {
            // The start point is located on the polyline with a 0.001 tolerance, and startIndex is
            // the vertex position from which the walk begins.
            original.IsPointOnLine(startPoint, 0.001, out int startIndex);
            List<PointD> buffered = new List<PointD>();
            PointD pointLast = startPoint;
            buffered.Add(pointLast);
            // Walking forward starts at the vertex after startIndex, and walking backward starts
            // at startIndex itself. With startIndex 2, direction 1 visits 3, 4, … and direction −1
            // visits 2, 1, 0.
            int index = startIndex + ((lineDirection == 1) ? 1 : 0);
            while (index < original.Count && index >= 0)
            {
                LineD line = new LineD(pointLast, original[index]);
                // Vertices equal to the last kept point are skipped, so the resulting line has no
                // zero-length segments.
                if (line.Length == 0)
                {
                    index += lineDirection;
                    continue;
                }
                pointLast = original[index];
                buffered.Add(pointLast);
                index += lineDirection;
            }
            return buffered;
        }

        /// <summary>
        /// 返回lineString在distance距离外的平行线，从bufferd的结果中去除原始线的点
        /// </summary>
        /// <param name="lineString"></param>
        /// <param name="distance">可正负（正偏置是左偏，负偏置右偏），单位米</param>
        /// <returns></returns>
        public IEnumerable<Coordinate> GetParallelLine(LineString lineString, double distance)
        {
            // A zero distance returns the input unchanged and never calls the buffer.
            if (distance == 0) return lineString.Coordinates;
            bool isLeft = distance > 0;
            BufferParameters bp = new BufferParameters() { IsSingleSided = true };
            BufferOp op = new BufferOp(lineString, bp);
            // The single-sided buffer result is a closed ring that contains both the original line
            // and its offset. Reversing it for right offsets gives the ring the same traversal
            // order as for left offsets before trimming.
            var bufferd = isLeft ? op.GetResultGeometry(distance).Coordinates.ToList() : Enumerable.Reverse(op.GetResultGeometry(distance).Coordinates).ToList();
            // The ring repeats its first coordinate at the end, so that closing duplicate is
            // dropped.
            bufferd.Remove(bufferd.Last());
            return TrimOriginal(lineString.Coordinates, bufferd);
        }

        private IEnumerable<Coordinate> TrimOriginal(Coordinate[] coordinates, List<Coordinate> bufferedCoordinates)
        {
            // Exact X/Y matches locate where the original line's last and first vertices sit in
            // the ring. This relies on the buffer reproducing those vertices exactly.
            int startIndex = bufferedCoordinates.FindIndex(b => b.CoordinateValue.X == coordinates.Last().X && b.CoordinateValue.Y == coordinates.Last().Y);
            int endIndex = bufferedCoordinates.FindIndex(b => b.CoordinateValue.X == coordinates.First().X && b.CoordinateValue.Y == coordinates.First().Y);
            if (startIndex < endIndex)
            {
                // When the last vertex comes first, the original line occupies the middle span, so
                // the rest of the ring is rotated into one run. For example, with 8 points, start
                // 2 and end 5, the kept indices are 6, 7, 0, 1.
                var first = bufferedCoordinates.Take(startIndex);
                var last = bufferedCoordinates.Skip(endIndex + 1);
                bufferedCoordinates = last.Concat(first).ToList();
            }
            else if (startIndex > endIndex)
            {
                // Otherwise the offset lies between the two markers. With 8 points, end 1 and
                // start 5, removing 5–7 and then 0–1 keeps indices 2, 3, 4.
                bufferedCoordinates.RemoveRange(startIndex, bufferedCoordinates.Count - startIndex);
                bufferedCoordinates.RemoveRange(0, endIndex + 1);
            }
            return bufferedCoordinates;
        }
    }
}
