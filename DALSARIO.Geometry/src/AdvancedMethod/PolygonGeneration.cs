/*
 * Builds closed outlines of structural cross-sections, circles and arcs as lists of PointD
 * vertices, each placed relative to a given centre point. Every method is static and works on its
 * own, with no state shared between calls. Polygon methods list each vertex once and do not repeat
 * the first point at the end. For positive dimensions that form a proper shape, the rectangle and
 * the T, U, C, I, L and plus sections list their corners counterclockwise in a y-up frame. Sectors
 * come from ArcLine, whose point-pair overload first turns its endpoints into degree angles. The
 * short overloads of OpenCirGeneration and CircleShape only pick a point count and pass it on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry.AdvancedMethod
{
    /// <summary>
    /// 多边形生成类
    /// </summary>
    public class PolygonGeneration
    {
        /// <summary>
        /// Private, so the class is used only through its static methods.
        /// </summary>
        private PolygonGeneration() { }

        /// <summary>
        /// 以centerPt为中心平移一系列点
        /// </summary>
        /// <param name="ptsOri"></param>
        /// <param name="centerPt"></param>
        /// <returns></returns>
        public static List<PointD> PolyShape(List<PointD> ptsOri, PointD centerPt)
        {
            // Each output point is ptsOri[i] + centerPt, in input order; the input list itself is
            // not modified, and an empty input gives an empty result.
            List<PointD> ptsNew = new List<PointD>();
            for (int i = 0; i < ptsOri.Count; i++)
            {
                ptsNew.Add(ptsOri[i] + centerPt);
            }

            return ptsNew;
        }

        /// <summary>
        /// 生成开口圆形截面
        /// </summary>
        /// <param name="centerPt">圆心</param>
        /// <param name="rad">半径</param>
        /// <param name="t0">壁厚</param>
        /// <param name="theta">开口起始度数</param>
        /// <param name="thetaLength">开口弧长</param>
        /// <returns></returns>
        public static List<PointD> OpenCirGeneration(PointD centerPt, double rad, double t0, double theta, double thetaLength)
        {
            // Uses one segment per 5 units of thetaLength, rounded up: 90 gives 18 segments and 92
            // gives 19. With thetaLength 0 or less, unit drops below 1 and the array allocation in
            // the overload throws.
            int unit = (int)Math.Ceiling(thetaLength / 5);
            return OpenCirGeneration(centerPt, rad, t0, theta, thetaLength, unit);
        }

        /// <summary>
        /// 生成开口圆形截面
        /// </summary>
        /// <param name="centerPt">圆心</param>
        /// <param name="rad">半径</param>
        /// <param name="t0">壁厚</param>
        /// <param name="theta">开口起始度数</param>
        /// <param name="thetaLength">开口弧长</param>
        /// <param name="unit">离散精度（段数）</param>
        /// <returns></returns>
        public static List<PointD> OpenCirGeneration(PointD centerPt, double rad, double t0, double theta, double thetaLength, int unit)
        {
            // This is the step angle between neighbouring arc points, in the same angular unit as
            // theta and thetaLength.
            double thetaUnit = thetaLength / unit;
            // outPt1 and inPt1 lie at angle theta, inPtEnd and outPtEnd at theta + thetaLength;
            // outPt1 and inPtEnd use radius rad - t0, while inPt1 and outPtEnd use radius rad.
            PointD outPt1 = XMath.PolarToXY(rad - t0, theta) + centerPt;
            PointD inPt1 = XMath.PolarToXY(rad, theta) + centerPt;

            PointD inPtEnd = XMath.PolarToXY(rad - t0, theta + thetaLength) + centerPt;
            PointD outPtEnd = XMath.PolarToXY(rad, theta + thetaLength) + centerPt;

            // Rotating this line by growing angles yields the intermediate points on the
            // radius-rad side. centerPt is added to the polar points, so the shape is built
            // about centerPt.
            LineD lineD = new LineD(centerPt, inPt1);
            // Holds only the unit - 1 points strictly between the two end angles; the four end
            // points are appended separately.
            PointD[] inPts = new PointD[unit - 1];

            List<PointD> totalPts = new List<PointD>();

            double thetaConsistant = 0;
            // The offset passed is cumulative, (i + 1) * thetaUnit from theta: with thetaLength 90
            // and unit 18 the offsets are 5, 10, ..., 85, giving 17 points.
            for (int i = 0; i < unit - 1; i++)
            {
                thetaConsistant += thetaUnit;
                lineD.RotateLine(thetaConsistant, out inPts[i]);
                totalPts.Add(inPts[i]);
            }
            // At the end angle the outline crosses from radius rad to radius rad - t0.
            totalPts.Add(outPtEnd);

            totalPts.Add(inPtEnd);

            // The second pass walks the radius rad - t0 side, starting from inPtEnd.
            lineD = new LineD(centerPt, inPtEnd);
            PointD[] outPts = new PointD[unit - 1];

            thetaConsistant = 0;
            for (int i = 0; i < unit - 1; i++)
            {
                // Negative cumulative offsets move from the end angle back toward theta, so the
                // two arcs run in opposite directions and the list forms one ring.
                thetaConsistant -= thetaUnit;
                lineD.RotateLine(thetaConsistant, out outPts[i]);
                totalPts.Add(outPts[i]);
            }

            // Closes the ring at the start angle, crossing from rad - t0 back to rad and ending at
            // inPt1, where the first arc's rotation began. The result has 2 * unit + 2 points,
            // which is 38 for unit 18; unit 1 skips both loops and leaves only the four end
            // points.
            totalPts.Add(outPt1);
            totalPts.Add(inPt1);
            return totalPts;
        }

        /// <summary>
        /// 生成矩形
        /// </summary>
        /// <param name="m_b"></param>
        /// <param name="m_h"></param>
        /// <param name="centerPt"></param>
        /// <returns></returns>
        public static List<PointD> RectShape(double m_b, double m_h, PointD centerPt)
        {
            // Corners run bottom-left, bottom-right, top-right, top-left around centerPt, and
            // exactly four points are returned.
            List<PointD> pts = new List<PointD>(5);
            pts.Add(new PointD(centerPt.X - 0.5 * m_b, centerPt.Y - 0.5 * m_h));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b, centerPt.Y - 0.5 * m_h));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b, centerPt.Y + 0.5 * m_h));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b, centerPt.Y + 0.5 * m_h));
            return pts;
        }

        /// <summary>
        /// Uses 36 points, one every 10 degrees.
        /// </summary>
        public static List<PointD> CircleShape(double radius, PointD centerPt)
        {
            return CircleShape(radius, centerPt, 36);
        }

        /// <summary>
        /// 生成圆形
        /// </summary>
        /// <param name="radius"></param>
        /// <param name="centerPt"></param>
        /// <param name="nPts"></param>
        /// <returns></returns>
        public static List<PointD> CircleShape(double radius, PointD centerPt, int nPts)
        {
            // Angles are in radians, starting at 0 (the point at centerPt.X + radius) and rising
            // counterclockwise. The last point stops one step short of the first, so nPts 4 gives
            // offsets (r,0), (0,r), (-r,0), (0,-r). For nPts 0 or less the loop never runs and the
            // list is empty.
            double incrementAngle = 2 * Math.PI / nPts;
            List<PointD> pts = new List<PointD>();

            for (int i = 0; i < nPts; i++)
            {
                PointD pt = new PointD(centerPt.X + radius * Math.Cos(i * incrementAngle), centerPt.Y + radius * Math.Sin(i * incrementAngle));
                pts.Add(pt);
            }
            return pts;
        }

        /// <summary>
        /// 生成弧线截面
        /// </summary>
        /// <param name="startAngleD"></param>
        /// <param name="endAngleD"></param>
        /// <param name="radius"></param>
        /// <param name="centerPt"></param>
        /// <returns></returns>
        public static List<PointD> ArcLine(double startAngleD, double endAngleD, double radius, PointD centerPt, int nPts)
        {
            // Angles are in degrees. When they are more than 180 apart, both are shifted into [0,
            // 360) (for inputs from -360 upward): start -170 and end 170 become 190 and 170, a
            // 20-degree sweep instead of 340. This does not always shorten the sweep, since 10 and
            // 350 stay unchanged.
            if (Math.Abs((startAngleD - endAngleD)) > 180)
            {
                startAngleD = (startAngleD + 360) % 360;
                endAngleD = (endAngleD + 360) % 360;
            }

            // At least two points are needed, because the step divides by nPts - 1.
            if (nPts <= 1)
            {
                throw new ArgumentOutOfRangeException("nPts");
            }
            double startAngle = XMath.Deg2Rad(startAngleD);
            double endAngle = XMath.Deg2Rad(endAngleD);

            // The step is signed. Start 0, end 90 and nPts 4 give a step of 30 degrees (in
            // radians) and points at 0, 30, 60 and 90; an end below the start runs clockwise.
            double incrementAngle = (endAngle - startAngle) / (nPts - 1);
            List<PointD> pts = new List<PointD>();

            for (int i = 0; i < nPts - 1; i++)
            {
                PointD pt = new PointD(centerPt.X + radius * Math.Cos(startAngle + i * incrementAngle),
                    centerPt.Y + radius * Math.Sin(startAngle + i * incrementAngle));
                pts.Add(pt);
            }

            // The last point is computed from endAngle itself rather than from accumulated steps,
            // so it lands exactly on the end angle; the list always holds nPts points.
            pts.Add(new PointD(centerPt.X + radius * Math.Cos(endAngle),
                    centerPt.Y + radius * Math.Sin(endAngle)));
            return pts;
        }

        public static List<PointD> ArcLine(PointD startArc, PointD endArc, PointD centerPt, int nPts)
        {
            // Both endpoints' distances to centerPt must agree within Epsilon.Value, or an
            // ArgumentException is thrown; rad1 is then used as the radius.
            double rad1 = PointD.Distance(startArc, centerPt);
            double rad2 = PointD.Distance(endArc, centerPt);

            if (Math.Abs(rad1 - rad2) > Epsilon.Value)
            {
                throw new ArgumentException("Not an arc shape!");
            }

            // Atan2 gives angles in (-180, 180] degrees. An arc from 170 to -170 therefore differs
            // by 340 and is normalized by the overload to 170 to 190, a 20-degree sweep through
            // 180.
            double endAngle = XMath.Rad2Deg(Math.Atan2(endArc.Y - centerPt.Y, endArc.X - centerPt.X));
            double startAngle = XMath.Rad2Deg(Math.Atan2(startArc.Y - centerPt.Y, startArc.X - centerPt.X));
            return ArcLine(startAngle, endAngle, rad1, centerPt, nPts);
        }

        /// <summary>
        /// 生成扇形截面
        /// </summary>
        /// <param name="startAngleD"></param>
        /// <param name="endAngleD"></param>
        /// <param name="radius"></param>
        /// <param name="centerPt"></param>
        /// <returns></returns>
        public static List<PointD> ArcShape(double startAngleD, double endAngleD, double radius, PointD centerPt, int nPts)
        {
            // Requiring at least three points ensures ArcLine receives at least two. The arc gets
            // nPts - 1 points and centerPt is appended to close the sector, so nPts points are
            // returned; nPts 3 yields a triangle of the two arc ends and the centre.
            if (nPts <= 2)
            {
                throw new ArgumentOutOfRangeException("nPts");
            }
            List<PointD> pts = ArcLine(startAngleD, endAngleD, radius, centerPt, nPts - 1);
            pts.Add(centerPt);
            return pts;
        }

        /// <summary>
        ///  生成T形截面
        /// </summary>
        public static List<PointD> TShape(double m_b, double m_h, double m_fw, double m_lw, PointD centerPt)
        {
            // centerPt is the middle of the top bar, which spans m_b in x and m_fw in y. The stem,
            // m_lw wide, hangs down so that the height from stem bottom to bar top is m_h. There
            // are eight corners, starting from the stem's bottom-left.
            List<PointD> pts = new List<PointD>();
            pts.Add(new PointD(centerPt.X - 0.5 * m_lw, centerPt.Y - m_h + 0.5 * m_fw));
            pts.Add(new PointD(centerPt.X + 0.5 * m_lw, centerPt.Y - m_h + 0.5 * m_fw));
            pts.Add(new PointD(centerPt.X + 0.5 * m_lw, centerPt.Y - 0.5 * m_fw));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b, centerPt.Y - 0.5 * m_fw));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b, centerPt.Y + 0.5 * m_fw));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b, centerPt.Y + 0.5 * m_fw));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b, centerPt.Y - 0.5 * m_fw));
            pts.Add(new PointD(centerPt.X - 0.5 * m_lw, centerPt.Y - 0.5 * m_fw));
            return pts;
        }

        /// <summary>
        /// U形截面
        /// </summary>
        /// <param name="m_b"></param>
        /// <param name="m_h"></param>
        /// <param name="m_t0"></param>
        /// <param name="m_t1"></param>
        /// <param name="m_t2"></param>
        /// <param name="centerPt"></param>
        /// <returns></returns>
        public static List<PointD> UShape(double m_b, double m_h, double m_t0, double m_t1, double m_t2, PointD centerPt)
        {
            // centerPt is the middle of the base, which is m_b wide and m_t0 thick. The right and
            // left walls are m_t2 and m_t1 thick and rise to an overall height of m_h from the
            // base's underside. The opening faces +y; there are eight corners, starting at the
            // bottom-left.
            List<PointD> pts = new List<PointD>();
            pts.Add(new PointD(centerPt.X - 0.5 * m_b, centerPt.Y - 0.5 * m_t0));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b, centerPt.Y - 0.5 * m_t0));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b, centerPt.Y + m_h - 0.5 * m_t0));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b - m_t2, centerPt.Y + m_h - 0.5 * m_t0));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b - m_t2, centerPt.Y + 0.5 * m_t0));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b + m_t1, centerPt.Y + 0.5 * m_t0));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b + m_t1, centerPt.Y + m_h - 0.5 * m_t0));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b, centerPt.Y + m_h - 0.5 * m_t0));
            return pts;

        }

        /// <summary>
        /// C形截面
        /// </summary>
        /// <param name="m_b"></param>
        /// <param name="m_h"></param>
        /// <param name="m_x1"></param>
        /// <param name="m_x2"></param>
        /// <param name="m_y1"></param>
        /// <param name="m_y2"></param>
        /// <param name="m_s1"></param>
        /// <param name="m_s2"></param>
        /// <param name="centerPt"></param>
        /// <returns></returns>
        public static List<PointD> CShape(double m_b, double m_h, double m_x1, double m_x2, double m_y1, double m_y2, double m_s1, double m_s2, PointD centerPt)
        {
            // As in the U section, the base is m_x2 thick with centerPt at its middle, and the
            // overall height is m_h. The walls are m_y1 (left) and m_y2 (right) thick. Each wall
            // top turns inward as a lip m_x1 thick, reaching m_s1 (left) or m_s2 (right) in from
            // the outer face. There are twelve corners, starting at the bottom-left.
            List<PointD> pts = new List<PointD>();
            pts.Add(new PointD(centerPt.X - 0.5 * m_b, centerPt.Y - 0.5 * m_x2));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b, centerPt.Y - 0.5 * m_x2));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b, centerPt.Y + m_h - 0.5 * m_x2));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b - m_s2, centerPt.Y + m_h - 0.5 * m_x2));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b - m_s2, centerPt.Y + m_h - 0.5 * m_x2 - m_x1));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b - m_y2, centerPt.Y + m_h - 0.5 * m_x2 - m_x1));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b - m_y2, centerPt.Y + 0.5 * m_x2));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b + m_y1, centerPt.Y + 0.5 * m_x2));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b + m_y1, centerPt.Y + m_h - 0.5 * m_x2 - m_x1));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b + m_s1, centerPt.Y + m_h - 0.5 * m_x2 - m_x1));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b + m_s1, centerPt.Y + m_h - 0.5 * m_x2));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b, centerPt.Y + m_h - 0.5 * m_x2));
            return pts;
        }

        /// <summary>
        /// I形截面
        /// </summary>
        /// <param name="m_b1"></param>
        /// <param name="m_b2"></param>
        /// <param name="m_h"></param>
        /// <param name="m_lw"></param>
        /// <param name="m_webDis"></param>
        /// <param name="m_fw1"></param>
        /// <param name="m_fw2"></param>
        /// <param name="centerPt"></param>
        /// <returns></returns>
        public static List<PointD> IShape(double m_b1, double m_b2, double m_h, double m_lw, double m_webDis, double m_fw1, double m_fw2, PointD centerPt)
        {
            // centerPt is the middle of the overall height m_h and of both flanges. The top flange
            // is m_b1 wide and m_fw1 thick, the bottom flange m_b2 wide and m_fw2 thick. The web
            // is m_lw thick, and its centre is shifted by m_webDis in x, so 0 centres it. There
            // are twelve corners, starting at the bottom flange's bottom-left.
            List<PointD> pts = new List<PointD>();
            pts.Add(new PointD(centerPt.X - 0.5 * m_b2, centerPt.Y - 0.5 * m_h));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b2, centerPt.Y - 0.5 * m_h));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b2, centerPt.Y - 0.5 * m_h + m_fw2));
            pts.Add(new PointD(centerPt.X + 0.5 * m_lw + m_webDis, centerPt.Y - 0.5 * m_h + m_fw2));
            pts.Add(new PointD(centerPt.X + 0.5 * m_lw + m_webDis, centerPt.Y + 0.5 * m_h - m_fw1));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b1, centerPt.Y + 0.5 * m_h - m_fw1));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b1, centerPt.Y + 0.5 * m_h));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b1, centerPt.Y + 0.5 * m_h));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b1, centerPt.Y + 0.5 * m_h - m_fw1));
            pts.Add(new PointD(centerPt.X - 0.5 * m_lw + m_webDis, centerPt.Y + 0.5 * m_h - m_fw1));
            pts.Add(new PointD(centerPt.X - 0.5 * m_lw + m_webDis, centerPt.Y - 0.5 * m_h + m_fw2));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b2, centerPt.Y - 0.5 * m_h + m_fw2));
            return pts;
        }

        /// <summary>
        /// L形截面
        /// </summary>
        /// <param name="m_b"></param>
        /// <param name="m_h"></param>
        /// <param name="m_x"></param>
        /// <param name="m_y"></param>
        /// <param name="centerPt"></param>
        /// <returns></returns>
        public static List<PointD> LShape(double m_b, double m_h, double m_x, double m_y, PointD centerPt)
        {
            // centerPt is the centre of the square where the legs overlap. The horizontal leg is
            // m_x thick and reaches m_b from the left outer face; the vertical leg is m_y thick
            // and reaches m_h from the bottom face. There are six corners, starting at the outer
            // corner.
            List<PointD> pts = new List<PointD>();
            pts.Add(new PointD(centerPt.X - 0.5 * m_y, centerPt.Y - 0.5 * m_x));
            pts.Add(new PointD(centerPt.X + (m_b - 0.5 * m_y), centerPt.Y - 0.5 * m_x));
            pts.Add(new PointD(centerPt.X + (m_b - 0.5 * m_y), centerPt.Y + 0.5 * m_x));
            pts.Add(new PointD(centerPt.X + 0.5 * m_y, centerPt.Y + 0.5 * m_x));
            pts.Add(new PointD(centerPt.X + 0.5 * m_y, centerPt.Y + m_h - 0.5 * m_x));
            pts.Add(new PointD(centerPt.X - 0.5 * m_y, centerPt.Y + m_h - 0.5 * m_x));
            return pts;
        }

        /// <summary>
        /// 十形
        /// </summary>
        /// <param name="m_h"></param>
        /// <param name="m_b"></param>
        /// <param name="m_x"></param>
        /// <param name="m_y"></param>
        /// <param name="centerPt"></param>
        /// <param name="m_pt"></param>
        /// <returns></returns>
        public static List<PointD> PlusShape(double m_h, double m_b, double m_x, double m_y, PointD centerPt, PointD m_pt)
        {
            // The vertical bar is m_y wide and spans m_h centred on centerPt.Y, but is offset by
            // m_pt.X in x. The horizontal bar is m_x tall and spans m_b centred on centerPt.X, but
            // is offset by m_pt.Y in y. With m_pt (0, 0) the cross is symmetric; there are twelve
            // corners.
            List<PointD> pts = new List<PointD>();
            pts.Add(new PointD(centerPt.X + m_pt.X - 0.5 * m_y, centerPt.Y - 0.5 * m_h));
            pts.Add(new PointD(centerPt.X + m_pt.X + 0.5 * m_y, centerPt.Y - 0.5 * m_h));
            pts.Add(new PointD(centerPt.X + m_pt.X + 0.5 * m_y, centerPt.Y + m_pt.Y - 0.5 * m_x));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b, centerPt.Y + m_pt.Y - 0.5 * m_x));
            pts.Add(new PointD(centerPt.X + 0.5 * m_b, centerPt.Y + m_pt.Y + 0.5 * m_x));
            pts.Add(new PointD(centerPt.X + m_pt.X + 0.5 * m_y, centerPt.Y + m_pt.Y + 0.5 * m_x));
            pts.Add(new PointD(centerPt.X + m_pt.X + 0.5 * m_y, centerPt.Y + 0.5 * m_h));
            pts.Add(new PointD(centerPt.X + m_pt.X - 0.5 * m_y, centerPt.Y + 0.5 * m_h));
            pts.Add(new PointD(centerPt.X + m_pt.X - 0.5 * m_y, centerPt.Y + m_pt.Y + 0.5 * m_x));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b, centerPt.Y + m_pt.Y + 0.5 * m_x));
            pts.Add(new PointD(centerPt.X - 0.5 * m_b, centerPt.Y + m_pt.Y - 0.5 * m_x));
            pts.Add(new PointD(centerPt.X + m_pt.X - 0.5 * m_y, centerPt.Y + m_pt.Y - 0.5 * m_x));
            return pts;
        }

        /// <summary>
        /// V形截面
        /// </summary>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <param name="v"></param>
        /// <param name="b"></param>
        /// <param name="thetaDegree"></param>
        /// <param name="centerPt"></param>
        /// <returns></returns>
        public static List<PointD> VShape(double t1, double t2, double v, double b, double thetaDegree, PointD centerPt)
        {
            // The six vertices are filled out of order (0 and 3 from face crossings, 1 and 5 from
            // leg lengths, 2 and 4 from perpendiculars), and the array order gives the outline.
            PointD[] pts = new PointD[6];
            // The leg centrelines are refLine1, running from centerPt along +x, and refLine2,
            // obtained from it by RotateLine with thetaDegree. Each leg's faces are offsets of its
            // centreline by half its thickness.
            LineD refLine1 = new LineD(centerPt.X, centerPt.Y, centerPt.X + 500, centerPt.Y);
            LineD refLine2 = refLine1.RotateLine(thetaDegree, 500);

            // pLine11/pLine21 and pLine12/pLine22 pair opposite-signed offsets of the two legs,
            // and their crossings, pts[0] and pts[3], are the corners where the leg faces meet.
            LineD pLine11 = refLine1.ParallelLine(t1 / 2);
            LineD pLine21 = refLine2.ParallelLine(-t2 / 2);

            LineD pLine12 = refLine1.ParallelLine(-t1 / 2);
            LineD pLine22 = refLine2.ParallelLine(t2 / 2);

            pLine11.Intersect(pLine21, out pts[0], 0);
            pLine12.Intersect(pLine22, out pts[3], 0);


            // The assignment inside the argument sets pts[1] to pts[0] moved b along x before the
            // line is built, so the first leg's edge is b long.
            LineD newline = new LineD(pts[0], pts[1] = new PointD(pts[0].X + b, pts[0].Y));
            // RotateLine with thetaDegree and v gives the second leg's edge from this line and
            // writes its far end to pts[5].
            LineD newPLine2 = newline.RotateLine(thetaDegree, v, out pts[5]);

            // Perpendiculars built with each edge's length and the offsets -t1 and t2 end at
            // pts[2] and pts[4], closing each leg across its thickness.
            LineD m_PerpLine1 = newline.GetPerpLine(newline.Length, -t1);
            LineD m_PerpLine2 = newPLine2.GetPerpLine(newPLine2.Length, t2);

            pts[2] = m_PerpLine1.EndPoint;
            pts[4] = m_PerpLine2.EndPoint;

            return new List<PointD>(pts);
        }
    }
}
