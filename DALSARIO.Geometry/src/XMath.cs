/*
 * Static helpers for numbers and 2D/3D geometry: clamping and rounding to decimals, powers of ten
 * or arbitrary factors, min/max folds, tolerance-based range tests, line intersection and
 * distances, angle normalisation and polar conversion, local-frame transforms, bulge-arc geometry,
 * reflection, rotation and polygon checks. Angles are radians unless a method says otherwise.
 * FixAngle is the shared normaliser through which GetAngle, IncludedAngle and the PolarToXYRad
 * overloads pass their angles. Tolerances come from the writable statics DefaultLinearEquality and
 * DefaultAngularEquality, from the Epsilon and EpsilonObj helpers, or from explicit parameters, so
 * changing a default shifts the result of each method that reads it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DALSARIO.Geometry
{
    public static class XMath 
    {
        /// <summary>
        /// A truncated π used by Deg2Rad and Rad2Deg, and matching the Radian_* constants below, so
        /// the FixAngle snap targets agree with each other; the area helpers, Angle and XYToPolar
        /// use Math.PI instead.
        /// </summary>
        public const double PI = 3.1415926535898;
        /// <summary>
        /// Shared, writable tolerances: GetAngle reads DefaultLinearEquality to treat coincident
        /// points as angle 0, and FixAngle reads DefaultAngularEquality for its wrap and snap
        /// tests, so assigning them changes results process-wide.
        /// </summary>
        public static double DefaultLinearEquality = 0.00000001;
        public static double DefaultAngularEquality = 0.000001;

        /// <summary>
        /// Quarter-turn snap targets for FixAngle, each a multiple of the truncated PI above.
        /// </summary>
        public const double Radian_180 = 3.1415926535898;
        public const double Radian_90 = 1.5707963267948;
        public const double Radian_270 = 4.7123889803844;
        public const double Radian_360 = 6.2831853071796;

        #region Clamping

        /// <summary>
        /// Returns min when value sorts below it, max when above, and otherwise value itself.
        /// Example: Clamp(12, 0, 10) gives 10. Because min is tested first, with min &gt; max any
        /// value below min still yields min.
        /// </summary>
        public static T Clamp<T>(T value, T min, T max) where T : IComparable
        {
            if (value.CompareTo(min) < 0)
                return min;
            else if (value.CompareTo(max) > 0)
                return max;
            else
                return value;
        }


        #endregion

        #region Rounding

        /// <summary>
        /// 四舍五入
        /// </summary>
        /// <param name="val"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static double Round(double val, int decimals)
        {
            // Rounds half away from zero, unlike Math.Round's default round-half-to-even. The
            // magnitude is scaled, first rounded to 2 decimals so a product that lands a hair
            // under .5 through representation error is lifted back to .5, then floored and bumped
            // when the fraction is at least 0.5; the sign is reapplied at the end. Example:
            // Round(2.345, 2) → 234.5 → 235 → 2.35.
            double factor = System.Math.Pow(10, decimals);
            double scaled = System.Math.Round(System.Math.Abs(val) * factor, 2);
            double floor = Math.Floor(scaled);
            // Half-up on the magnitude; since the sign is restored afterwards, Round(-2.345, 2)
            // gives -2.35.
            if (scaled - floor >= 0.5)
            {
                floor = floor + 1;
            }
            if (val >= 0)
            {
                return floor / factor;
            }
            else
            {
                return -floor / factor;
            }
        }

        /// <summary>
        /// Powers of ten indexed by exponent for RoundToSignificant; invpower holds the matching
        /// reciprocals at the same indices.
        /// </summary>
        private static readonly double[] power = new double[] 
        {
            1, 10, 100, 1000, 10000, 100000, 1000000
        };

        private static readonly double[] invpower = new double[] 
        {
             1,	0.1,	0.01,	0.001,	0.0001,	0.00001,	0.000001
        };

        /// <summary>
        /// nonsig &gt; 0 rounds to a multiple of 10^nonsig, nonsig &lt; 0 rounds to -nonsig decimal
        /// places, and 0 rounds to a whole number, with Math.Round's default to-even rule at ties.
        /// Examples: (1234, 2) → Round(12.34) = 12 → 1200; (1250, 2) → Round(12.5) = 12 → 1200;
        /// (1.2345, -2) → Round(123.45) = 123 → 1.23.
        /// </summary>
        public static double RoundToSignificant(double num, int nonsig)
        {
            int absnon = Math.Abs(nonsig);
            if (absnon > power.Length)
                throw new ArgumentOutOfRangeException("nonsig", nonsig, "Value must be between [" + (-absnon) + ", " + (absnon) + "].");
            if (nonsig == 0)
                return Math.Round(num);
            else if (nonsig > 0)
                return System.Math.Round(num * invpower[absnon]) * power[absnon];
            else
                return System.Math.Round(num * power[absnon]) * invpower[absnon];
        }

        /// <summary>
        /// Rounds away from zero to a multiple of rf, using Ceiling for non-negative values and
        /// Floor for negative ones. Example with rf 5: 7 → 10, and -7 → Floor(-1.4) = -2 → -10. A
        /// non-positive rf returns the value unchanged.
        /// </summary>
        public static double RoundBigToFactor(double orivalue, double rf)
        {
            if (rf <= 0)
                return orivalue;
            return orivalue < 0 ? Math.Floor(orivalue / rf) * rf : Math.Ceiling(orivalue / rf) * rf;
        }

        /// <summary>
        /// Mirror of RoundBigToFactor that rounds toward zero: with rf 5, 7 → 5 and -7 →
        /// Ceiling(-1.4) = -1 → -5.
        /// </summary>
        public static double RoundSmallToFactor(double orivalue, double rf)
        {
            if (rf <= 0)
                return orivalue;
            return orivalue < 0 ? Math.Ceiling(orivalue / rf) * rf : Math.Floor(orivalue / rf) * rf;
        }

        /// <summary>
        /// Nearest multiple of rf through XMath.Round, so ties go away from zero: 7.5 with rf 5 →
        /// Round(1.5, 0) = 2 → 10, and -7.5 → -10.
        /// </summary>
        public static double RoundToFactor(double orivalue, double rf)
        {
            if (rf <= 0)
                return orivalue;
            return XMath.Round(orivalue / rf, 0) * rf;
        }



        #endregion

        #region Overloading Max and Min

        /// <summary>
        /// The int and double Max/Min overloads all fold through CompareValue, so an empty argument
        /// list throws InvalidOperationException instead of returning a default.
        /// </summary>
        public static int Max(params int[] aListOfDoubles)
        {
            return CompareValue(Math.Max, aListOfDoubles);
        }

        public static int Min(params int[] aListOfDoubles)
        {
            return CompareValue(Math.Min, aListOfDoubles);
        }

        public static double Max(params double[] aListOfDoubles)
        {
            return CompareValue(Math.Max, aListOfDoubles);
        }

        /// <summary>
        /// Materialises the sequence once and reuses the params overload, so an empty sequence also
        /// throws.
        /// </summary>
        public static double Max(IEnumerable<double> aListOfDoubles)
        {
            return Max(aListOfDoubles.ToArray());
        }

        public static double Min(params double[] aListOfDoubles)
        {
            return CompareValue(Math.Min, aListOfDoubles);
        }

        public static double Min(IEnumerable<double> aListOfDoubles)
        {
            return Min(aListOfDoubles.ToArray());
        }

        /// <summary>
        /// Left fold: starts from the first element and combines it with each later one through
        /// compareFunc (Math.Max or Math.Min). With those functions, a NaN anywhere in the list
        /// makes the result NaN.
        /// </summary>
        private static double CompareValue(Func<double, double, double> compareFunc, params double[] aListOfDoubles)
        {
            if (aListOfDoubles.Length == 0)
                throw new InvalidOperationException();

            if (aListOfDoubles.Length == 1)
                return aListOfDoubles[0];

            double val = aListOfDoubles[0];
            for (int i = 1; i < aListOfDoubles.Length; i++)
            {
                val = compareFunc(val, aListOfDoubles[i]);
            }
            return val;

        }

        /// <summary>
        /// Integer twin of the double fold above, with the same handling of empty and
        /// single-element lists.
        /// </summary>
        private static int CompareValue(Func<int, int, int> compareFunc, params int[] aListOfInts)
        {
            if (aListOfInts.Length == 0)
                throw new InvalidOperationException();

            if (aListOfInts.Length == 1)
                return aListOfInts[0];

            int val = aListOfInts[0];
            for (int i = 1; i < aListOfInts.Length; i++)
            {
                val = compareFunc(val, aListOfInts[i]);
            }
            return val;

        }

        #endregion

        #region Minimum And Maximum

        /// <summary>
        /// Single pass seeded from the first element, so an empty array throws from values[0]. The
        /// first element is then compared with itself, which changes nothing.
        /// </summary>
        public static void MinMax(double[] values, out double min, out double max)
        {
            min = max = values[0];

            foreach (double d in values)
            {
                if (d < min) min = d;
                if (d > max) max = d;
            }
        }

        /// <summary>
        /// Same scan for a List; an empty list throws ArgumentOutOfRangeException from the indexer.
        /// </summary>
        public static void MinMax(List<double> values, out double min, out double max)
        {
            min = max = values[0];

            foreach (double d in values)
            {
                if (d < min) min = d;
                if (d > max) max = d;
            }
        }

        /// <summary>
        /// Returns whichever argument has the larger magnitude, keeping its sign; ties go to
        /// value1, so AbsMax(-3, 3) is -3.
        /// </summary>
        public static double AbsMax(double value1, double value2)
        {
            if (Math.Abs(value1) >= Math.Abs(value2))
                return value1;
            return value2;
        }

        /// <summary>
        /// Returns the argument with the smaller magnitude, keeping its sign; ties go to value2, so
        /// AbsMin(-3, 3) is 3.
        /// </summary>
        public static double AbsMin(double value1, double value2)
        {
            if (Math.Abs(value1) < Math.Abs(value2))
                return value1;
            return value2;
        }

        #endregion

        #region Other Math Operations

        /// <summary>
        /// Circle area π·d²/4 with Math.PI. AreaOfRadius doubles the radius and reuses this, and
        /// DiameterOfArea inverts it: an area of π gives a diameter of 2.
        /// </summary>
        public static double AreaOfDiameter(double dia)
        {
            return (Math.PI / 4.0) * dia * dia;
        }
        public static double AreaOfRadius(double rad)
        {
            return AreaOfDiameter(2.0 * rad);
        }
        public static double DiameterOfArea(double area)
        {
            return (2 * Math.Sqrt(area / Math.PI));
        }
        #endregion

        #region Determining Range
        /// <summary>
        /// Inclusive range test with tolerance: a value within Epsilon of either bound counts as
        /// inside even when it lies slightly outside. It assumes Small ≤ Big; with the bounds
        /// reversed, only the tolerance checks can succeed.
        /// </summary>
        public static bool IsWithinRange(this double Test, double Small, double Big)
        {
            if (Epsilon.IsValueZero(Test - Small)) return true;
            else if (Epsilon.IsValueZero(Test - Big)) return true;
            else if (Small <= Test && Test <= Big) return true;
            else return false;
        }

        /// <summary>
        /// Open range test: values within Epsilon of either bound are rejected before the plain
        /// inclusive comparison, so the bounds and their near neighbours are excluded.
        /// </summary>
        public static bool IsWithinRangeExclude(this double Test, double Small, double Big)
        {
            if (Epsilon.IsValueZero(Test - Small)) return false;
            else if (Epsilon.IsValueZero(Test - Big)) return false;
            else if (Small <= Test && Test <= Big) return true;
            else return false;
        }

        #endregion

        #region Interpolation

        /// <summary>
        /// Linear interpolation, or extrapolation, of the value at dis between (dis1, value1) and
        /// (dis2, value2). Example: dis1 0, dis2 10, values 100 and 200, dis 2.5 → 100 + 100·2.5/10
        /// = 125. Equal dis1 and dis2 divide by zero.
        /// </summary>
        public static double LinearInterpolate(double dis1, double dis2, double value1, double value2, double dis)
        {
            return value1 + (value2 - value1) * (dis - dis1) / (dis2 - dis1);
        }


        #endregion

        #region Measurement

        public static double Distance2D(PointD pt1, PointD pt2)
        {
            double vecX = pt2.X - pt1.X;
            double vecY = pt2.Y - pt1.Y;
            return Math.Sqrt(vecX * vecX + vecY * vecY);
        }

        public static double Distance3D(Point3D pt1, Point3D pt2)
        {
            return Distance3D(pt1.X, pt1.Y, pt1.Z, pt2.X, pt2.Y, pt2.Z);
        }


        public static double Distance3D(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            double vecX = x2 - x1;
            double vecY = y2 - y1;
            double vecZ = z2 - z1;
            return Math.Sqrt(vecX * vecX + vecY * vecY + vecZ * vecZ);
        }

        #endregion

        #region Line Handling 

        public static void Swap<T>(ref T n1, ref T n2)
        {
            T temp = n1;
            n1 = n2;
            n2 = temp;
        }

        /// <summary>
        /// Intersects the infinite lines through both segments by solving L1Start + u·(L1End −
        /// L1Start) = L2Start + v·(L2End − L2Start) with 2D cross products. u and v are not
        /// clamped, so values outside [0, 1] put the crossing beyond a segment end. Example: L1
        /// (0,0)-(2,0) and L2 (1,-1)-(1,1) give div 4, u 0.5, v 0.5 and the point (1,0).
        /// </summary>
        public static bool LineIntersect(double tol, out PointD IntersectPoint, PointD L1StartPoint, PointD L1EndPoint, PointD L2StartPoint, PointD L2EndPoint, out double L1IntersectPos, out double L2IntersectPos)
        {
            // The out values are assigned before the parallel early return, so callers receive
            // defined values on both paths.
            IntersectPoint = new PointD();

            double x, y;
            double x32 = L2EndPoint.X - L2StartPoint.X;
            double y32 = L2EndPoint.Y - L2StartPoint.Y;
            double x21 = L1EndPoint.X - L1StartPoint.X;
            double y21 = L1EndPoint.Y - L1StartPoint.Y;
            // div is the cross product of the two direction vectors; it scales with both segment
            // lengths, so tol is compared with an unnormalised value, not with an angle.
            double div = x21 * y32 - y21 * x32;
            EpsilonObj eq = new EpsilonObj(tol);

            L1IntersectPos = 0.0;
            L2IntersectPos = 0.0;
            if (eq.IsValueZero(div))
                return false;

            x = L1StartPoint.X - L2StartPoint.X;
            y = L1StartPoint.Y - L2StartPoint.Y;

            double u = (y * x32 - x * y32) / div;
            double v = (y * x21 - x * y21) / div;

            double x_isct = L1StartPoint.X + u * x21;
            double y_isct = L1StartPoint.Y + u * y21;
            IntersectPoint.X = x_isct;
            IntersectPoint.Y = y_isct;
            L1IntersectPos = u;
            L2IntersectPos = v;
            return true;
        }

        public static bool LineIntersect(out PointD IntersectPoint, PointD L1StartPoint, PointD L1EndPoint, PointD L2StartPoint, PointD L2EndPoint, out double L1IntersectPos, out double L2IntersectPos)
        {
            // Convenience overload with a fixed tolerance of 0.01 on div.
            return LineIntersect(0.01, out IntersectPoint, L1StartPoint, L1EndPoint, L2StartPoint, L2EndPoint, out L1IntersectPos, out L2IntersectPos);
        }

        /// <summary>
        /// Signed perpendicular distance from point to the infinite line through StartPoint and
        /// EndPoint: the cross product of the line direction with (Start − point), divided by the
        /// line length. Example: line (0,0)-(1,0) and point (0,1) give -1, and (0,-1) gives +1. A
        /// zero-length line divides by zero.
        /// </summary>
        public static double PendDistToLine(PointD point, PointD StartPoint, PointD EndPoint)
        {
            double vx = EndPoint.X - StartPoint.X;
            double vy = EndPoint.Y - StartPoint.Y;
            double wy = StartPoint.Y - point.Y;
            double wx = StartPoint.X - point.X;
            double c1 = Math.Sqrt((vx * vx + vy * vy));
            double b = (wy * vx - wx * vy) / (c1 * c1);
            return b * c1;
        }

        public static PointD MidPoint(PointD pt1, PointD pt2)
        {
            PointD ptmid = new PointD((pt2.X + pt1.X) * 0.5, (pt2.Y + pt1.Y) * 0.5);
            return ptmid;
        }

        public static Point3D MidPoint(Point3D pt1, Point3D pt2)
        {
            Point3D ptmid = new Point3D((pt2.X + pt1.X) * 0.5,
                    (pt2.Y + pt1.Y) * 0.5, (pt2.Z + pt1.Z) * 0.5);
            return ptmid;
        }

        /// <summary>
        /// Point at fraction R along ld, not clamped: R 0 gives StartPoint, 1 gives EndPoint, and 2
        /// lies one length past the end.
        /// </summary>
        public static PointD Interpolate(LineD ld, double R)
        {
            PointD pt = new PointD(ld.StartPoint.X + R * (ld.EndPoint.X - ld.StartPoint.X), ld.StartPoint.Y + R * (ld.EndPoint.Y - ld.StartPoint.Y));

            return pt;
        }

        /// <summary>
        /// Length shared by the intervals [s1x1, s1x2] and [s2x1, s2x2], each with its lower end
        /// first. The swap moves the interval that starts first into s1, and if the other starts at
        /// or after its end the overlap is 0. Examples: (0,5) and (3,8) → 2; (0,10) and (3,8) → 5;
        /// (6,9) and (0,5) → swapped → 0.
        /// </summary>
        public static double OverlapLength(double s1x1, double s1x2, double s2x1, double s2x2)
        {
            if (s1x1 > s2x1)
            {
                XMath.Swap(ref s1x1, ref s2x1);
                XMath.Swap(ref s1x2, ref s2x2);
            }

            double overlap = 0.0;

            if (s2x1 >= s1x2) return overlap;

            if (s2x1 >= s1x1 && s2x1 < s1x2)
                if (s2x2 > s1x2) overlap = (s1x2 - s2x1);
                else overlap = (s2x2 - s2x1);

            return overlap;

        }

        /// <summary>
        /// Signed angle from l1 to l2 for lines sharing a start point; returns -1 when PointD's ==
        /// operator finds the start points different. Results within Epsilon of 0 or π come back
        /// exactly as 0 or Math.PI. The sign comes from l1.IsPtOnRightSide on l2's end point,
        /// negative when it reports true, so results lie in [-π, π].
        /// </summary>
        public static double Angle(LineD l1, LineD l2)
        {
            EpsilonObj sEps = new EpsilonObj(0.0001);

            bool bRes = l1.StartPoint == l2.StartPoint;
            if (!bRes)
                return -1;

            PointD vector1 = l1.UnitVector();
            PointD vector2 = l2.UnitVector();

            double cos = PointD.Dot(vector1, vector2);
            // Snaps the dot product of the unit vectors to ±1 within 0.0001, so Acos never
            // receives a value just outside [-1, 1], where it would return NaN.
            if (sEps.IsValueZero(cos - 1.0))
                cos = 1;
            else if (sEps.IsValueZero(cos + 1.0))
                cos = -1;

            // Above fixing takes care of most of the acos() semantics such as (-1.000000001, )
            double res = Math.Acos(cos);

            if (Math.Abs(res) < Epsilon.Value)
                return 0.0;
            else if (Math.Abs(res - Math.PI) < Epsilon.Value)
                return Math.PI;

            if (l1.IsPtOnRightSide(l2.EndPoint))
                return -res;
            else
                return +res;
        }

        #endregion

        #region String Conversion, Angle Conversion
        /// <summary>
        /// Degrees to radians with the truncated XMath.PI, consistent with Rad2Deg and the Radian_*
        /// constants.
        /// </summary>
        public static double Deg2Rad(double angle)
        {
            return angle * XMath.PI / 180;

        }


        public static double Rad2Deg(double angle)
        {
            return angle * 180 / XMath.PI;
        }

        /// <summary>
        /// Formats an angle given in degrees as degrees, minutes and seconds. The angle becomes
        /// whole seconds with half-away-from-zero rounding, the sign is kept apart, and the
        /// absolute seconds are split by integer division. Example: 12.5125 → 45045 s → 12°30'45";
        /// -0.5 → -0°30'0".
        /// </summary>
        public static string DegreeToString(double angle)
        {
            int deg = 0, min = 0;
            double degree = angle * 60 * 60;

            degree = XMath.Round(degree,0);
            string sign = degree < 0 ? "-" : "";
            long secs = (long)Math.Abs(degree);

            deg = (int)(secs / 3600);
            // degree is reused for the whole minutes, because (secs % 3600) / 60 is long division
            // before the assignment, and min receives the leftover seconds, which are printed
            // after the double-quote mark.
            degree = (secs % 3600) / 60;
            min = (int)(secs % 60);

            return (sign + deg.ToString() + "°" + ((int)degree).ToString() + "'" + min.ToString() + "\"");
        }



        /// <summary>
        /// Returns true if 2 double are within "eq" value
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <param name="eq"></param>
        /// <returns></returns>
        public static bool AreEqual(double val1, double val2, double eq)
        {
            // Inclusive: a difference exactly equal to eq counts as equal.
            return (Math.Abs(val1 - val2) <= eq);
        }

        /// <summary>
        /// Fix angle from [0, 2*PI]
        /// </summary>
        /// <param name="inangle"></param>
        /// <returns></returns>
        public static double FixAngle(double inangle)
        {

            // Normalises a radian angle into [0, 2π] and snaps any value within
            // DefaultAngularEquality of 0, π/2, π, 3π/2 or 2π to that constant. An input near 2π
            // is returned as 2π here, before the modulo would turn it into a value near 0.
            double AngularEquality = XMath.DefaultAngularEquality;


            if (AreEqual(inangle, XMath.Radian_360, AngularEquality))
            {
                return XMath.Radian_360;
            }


            double angle = inangle;
            // C#'s % keeps the dividend's sign, so negative inputs land in (-2π, 0] and get one
            // turn added below; small negatives within the tolerance are left for the zero snap.
            // Example: -π/2 → 4.71238898… → snapped to Radian_270.
            angle %= XMath.Radian_360;
            if (angle > (XMath.Radian_360 + AngularEquality))
            {
                angle -= XMath.Radian_360;
            }


            if ((angle + AngularEquality) < 0)
            {
                angle += XMath.Radian_360;
            }

            if (AreEqual(angle, 0.0, AngularEquality))
            {
                return 0.0;
            }
            else if (AreEqual(angle, XMath.Radian_90, AngularEquality))
            {
                return XMath.Radian_90;
            }
            else if (AreEqual(angle, XMath.Radian_180, AngularEquality))
            {
                return XMath.Radian_180;
            }
            else if (AreEqual(angle, XMath.Radian_270, AngularEquality))
            {
                return XMath.Radian_270;
            }
            else if (AreEqual(angle, XMath.Radian_360, AngularEquality))
            {
                return XMath.Radian_360;
            }

            return angle;
        }
        /// <summary>
        /// Calculates the included angle between 2 vectors (2d) centered at p1, return in between [0, 2*Pi]
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <returns></returns>
        public static double IncludedAngle(PointD p1, PointD p2, PointD p3)
        {
            // The vertex is p2: the counterclockwise turn from bearing p2→p1 to bearing p2→p3,
            // each taken from GetAngle in [0, 2π]. Zero, near-zero or negative differences get one
            // turn added, so results lie roughly in (0, 2π] and coincident rays give 2π. Example:
            // p1 (1,0), p2 (0,0), p3 (0,1) → π/2; swapping p1 and p3 gives 3π/2.
            double a = (XMath.GetAngle(p2, p3) - XMath.GetAngle(p2, p1));

            if (a <= 0.0 || XMath.AreEqual(a, 0.0, 0.000001))
            {
                a += XMath.Radian_360;
            }

            return a;
        }

        /// <summary>
        /// Calculates the angle of a line connecting p1 to p2 [0, 2*Pi] radian
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static double GetAngle(PointD p1, PointD p2)
        {
            // Coincident points, within DefaultLinearEquality, have no direction and report 0.
            // Otherwise FixAngle maps Atan2's (-π, π] into [0, 2π], so straight down is 3π/2
            // instead of -π/2.
            if (XMath.AreEqual(p1.Distance(p2), 0.0, XMath.DefaultLinearEquality))
            {
                return 0.0;
            }

            return FixAngle(Math.Atan2(p2.Y - p1.Y, p2.X - p1.X));
        }


        /// <summary>
        /// Same bearing in the XY plane; Z differences do not affect the angle.
        /// </summary>
        public static double GetAngle(Point3D p1, Point3D p2)
        {
            if (XMath.AreEqual(p1.Distance(p2), 0.0, XMath.DefaultLinearEquality))
            {
                return 0.0;
            }

            return (FixAngle(Math.Atan2(p2.Y - p1.Y, p2.X - p1.X)));
        }

        /// <summary>
        /// Takes the angle in degrees, unlike the PolarToXYRad overloads, which take radians and
        /// pass them through FixAngle first.
        /// </summary>
        public static PointD PolarToXY(double distance, double angle)
        {
            double angleInRadian = XMath.Deg2Rad(angle);
            double y = distance * Math.Sin(angleInRadian);
            double x = distance * Math.Cos(angleInRadian);
            return new PointD(x, y);
        }

        public static PointD PolarToXYRad(double distance, double angle)
        {
            angle = FixAngle(angle);
            double y = distance * Math.Sin(angle);
            double x = distance * Math.Cos(angle);
            return new PointD(x, y);
        }

        /// <summary>
        /// Offsets the polar vector from org; the Point3D overload below does the same in the XY
        /// plane and copies org.Z.
        /// </summary>
        public static PointD PolarToXYRad(PointD org, double distance, double angle)
        {
            angle = FixAngle(angle);
            double y = distance * Math.Sin(angle) + org.Y;
            double x = distance * Math.Cos(angle) + org.X;
            return new PointD(x, y);
        }

        public static Point3D PolarToXYRad(Point3D org, double distance, double angle)
        {
            angle = FixAngle(angle);
            double y = distance * Math.Sin(angle) + org.Y;
            double x = distance * Math.Cos(angle) + org.X;
            return new Point3D(x, y, org.Z);
        }


        /// <summary>
        /// Converts coordinates of a point into (distance, angle) radian tupple and returns the value in distance.
        /// </summary>
        /// <param name="pt">Coordinates of the point</param>
        /// <param name="angle">Angle of the point</param>
        /// <returns>Distance of the angle</returns>
        public static double XYToPolar(PointD pt, out double angle)
        {
            // Quadrant-corrected arctangent: Atan covers (-π/2, π/2), adding π handles X < 0, and
            // adding 2π lifts the remaining negatives, so the angle comes back in degrees in [0,
            // 360). Example: (-1,-1) → π/4 + π → 225°; (1,-1) → -π/4 + 2π → 315°. The return value
            // is the distance from the origin.
            double res = Math.Atan(pt.Y / pt.X);
            if (pt.X < 0)
                res = Math.PI + res;
            if (res < 0)
                res = (2 * Math.PI) + res;
            angle = XMath.Rad2Deg(res);
            return (Math.Sqrt(pt.X * pt.X + pt.Y * pt.Y));
        }


        #endregion

        #region Transformation
        /// <summary>
        /// Performs a similarity transform to get to new co-ordinate 
        /// if Plane2DToGlobal is true transform from plane2d to global coordinate system
        /// if false transform from global to plane2d coordinate system
        /// </summary>
        /// <param name="point"></param>
        /// <param name="matrixvalue"></param>
        /// <param name="Plane2DToGlobal"></param>
        /// <returns></returns>
        public static Point3D TransformPoint(Point3D botleftpt, Point3D point, double[,] matrixvalue, bool Plane2DToGlobal)
        {
            // matrixvalue is meant to hold orthonormal local axes in its rows, as
            // TransformationMatrixLambda builds them. Plane2DToGlobal computes the sum of
            // point[row]·matrix[row, ·], which is matrixᵀ·point, and then adds botleftpt as the
            // origin. The other branch subtracts the origin first and applies matrix·(point −
            // origin). With orthonormal rows the two branches undo each other.
            Point3D ptret = new Point3D(0, 0, 0);

            if (Plane2DToGlobal)
            {
                double[] oldpos = new double[3] { point.X, point.Y, point.Z };
                for (int row = 0; row < 3; row++)
                {
                    ptret.X = ptret.X + (matrixvalue[row, 0] * oldpos[row]);
                    ptret.Y = ptret.Y + (matrixvalue[row, 1] * oldpos[row]);
                    ptret.Z = ptret.Z + (matrixvalue[row, 2] * oldpos[row]);
                }
                return ptret + botleftpt;
            }
            else
            {
                double[] oldpos = new double[3] { point.X - botleftpt.X, point.Y - botleftpt.Y, point.Z - botleftpt.Z };
                for (int col = 0; col < 3; col++)
                {
                    ptret.X = ptret.X + (matrixvalue[0, col] * oldpos[col]);
                    ptret.Y = ptret.Y + (matrixvalue[1, col] * oldpos[col]);
                    ptret.Z = ptret.Z + (matrixvalue[2, col] * oldpos[col]);
                }
                return ptret;

            }

        }
        /// <summary>
        /// Builds a right-handed orthonormal frame from three points. Row 0 is the unit vector
        /// pt1→pt2 (local x), row 2 is the normalised cross product of that axis with pt1→pt3
        /// (local z, the plane normal), and row 1 is z × x (local y), which puts pt3 on the
        /// positive-y side. Coincident pt1 and pt2, or collinear points, make a denominator zero
        /// and fill the matrix with NaN or infinities.
        /// </summary>
        public static double[,] TransformationMatrixLambda(Point3D pt1, Point3D pt2, Point3D pt3)
        {
            double[,] lambda = new double[3, 3];

            //Calculate vx vector
            double vx1 = pt2.X - pt1.X;
            double vx2 = pt2.Y - pt1.Y;
            double vx3 = pt2.Z - pt1.Z;
            double denom = Math.Sqrt(vx1 * vx1 + vx2 * vx2 + vx3 * vx3);
            lambda[0, 0] = vx1 / denom;
            lambda[0, 1] = vx2 / denom;
            lambda[0, 2] = vx3 / denom;

            //Calculate vz vector (vx cross vec(pt1 pt3)
            double tvx1, tvx2, tvx3, vx4 = pt3.X - pt1.X, vx5 = pt3.Y - pt1.Y, vx6 = pt3.Z - pt1.Z;
            tvx1 = lambda[0, 1] * vx6 - lambda[0, 2] * vx5;
            tvx2 = lambda[0, 2] * vx4 - lambda[0, 0] * vx6;
            tvx3 = lambda[0, 0] * vx5 - lambda[0, 1] * vx4;

            denom = Math.Sqrt(tvx1 * tvx1 + tvx2 * tvx2 + tvx3 * tvx3);
            lambda[2, 0] = tvx1 / denom;
            lambda[2, 1] = tvx2 / denom;
            lambda[2, 2] = tvx3 / denom;

            //Calculate sy vector = vz cross vx
            lambda[1, 0] = lambda[2, 1] * lambda[0, 2] - lambda[0, 1] * lambda[2, 2];
            lambda[1, 1] = lambda[0, 0] * lambda[2, 2] - lambda[2, 0] * lambda[0, 2];
            lambda[1, 2] = lambda[2, 0] * lambda[0, 1] - lambda[0, 0] * lambda[2, 1];

            return lambda;

        }

        #endregion

        #region Overlapping

        public static bool IsPointInRectangle(System.Drawing.Point pt, System.Drawing.Rectangle rect)
        {

            return IsPointInRectangle(pt.X, pt.Y, rect);
        }

        /// <summary>
        /// Half-open test following System.Drawing's convention that Right and Bottom lie outside:
        /// for a 10×10 rectangle at (0,0), the point (10,5) is not inside.
        /// </summary>
        public static bool IsPointInRectangle(int x, int y, System.Drawing.Rectangle rect)
        {
            if ((x >= rect.X) && (y >= rect.Y) &&
                (x < rect.Right) && (y < rect.Bottom))
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        #endregion
        #region 减少浮点误差，如0.1*0.29=0.028999999999999998的问题
        /// <summary>
        /// Counts the decimal digits of each factor from its invariant-culture text with up to 15
        /// fractional places, then rounds the product to their sum, capped at 15 because Math.Round
        /// accepts at most 15 digits. Example: 0.1 × 0.29 → 1 + 2 digits → rounded to 3 places →
        /// 0.029. Whole numbers have no '.' and count 0 digits.
        /// </summary>
        public static double mul(double a, double b)
        {
            //相乘小数位置相加
            int c = 0;
            if (a.ToString("0.###############", CultureInfo.InvariantCulture).IndexOf(".") != -1)
            {
                c = a.ToString("0.###############", CultureInfo.InvariantCulture).Split('.')[1].Length;
            }
            int d = 0;
            if (b.ToString("0.###############", CultureInfo.InvariantCulture).IndexOf(".") != -1)
            {
                d = b.ToString("0.###############", CultureInfo.InvariantCulture).Split('.')[1].Length;
            }
            return Math.Round(a * b, Math.Min(c + d, 15));
        }

        /// <summary>
        /// Multiplies by the reciprocal, so the digit count comes from the text of 1/b: 1/4 = 0.25
        /// adds 2 digits, while 1/3 has 15 and hits the cap.
        /// </summary>
        public static double div(double a, double b)
        {
            return mul(a, (1 / b));
        }
        #endregion

        #region 计算弧向外突多少
        /// <summary>
        /// 计算弧向外突多少
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <param name="Altitude"></param>
        /// <param name="Radius"></param>
        /// <param name="IncludedAngle"></param>
        /// <returns></returns>
        public static PointD CalculateBulge(PointD pt1, PointD pt2, double Altitude, bool IsBulgeLeft, out double Radius, out double IncludedAngle)
        {
            // From a chord pt1–pt2 and the arc height Altitude over it, solves r = ((c/2)² + h²) /
            // (2|h|). Example: chord 2 and h 0.5 → r 1.25, apo 0.75, angle 2·atan(1/0.75) ≈
            // 1.8546; h 2 → r 1.25 again, but |h| > r, so the angle becomes ≈ 4.4286 and apo
            // -0.75. A zero Altitude divides by zero.
            LineD ld = new LineD(pt1, pt2);
            double Chord = ld.Length;

            Radius = ((((Chord * 0.5) * (Chord * 0.5)) + (Altitude * Altitude)) / (2.0 * Math.Abs(Altitude)));
            // apo is the centre's distance from the chord, equal to |r − h|. The Atan form gives
            // the included angle up to a semicircle; larger arcs take the reflex angle and the
            // centre moves to the other side of the chord.
            double apo = Math.Sqrt(Radius * Radius - (Chord * 0.5) * (Chord * 0.5));
            if (Epsilon.IsValueZero(apo))
                IncludedAngle = Math.PI;
            else
                IncludedAngle = System.Math.Atan((Chord * 0.5) / apo) * 2;
            if (Math.Abs(Altitude) > Radius)
            {
                IncludedAngle = 2.0 * Math.PI - IncludedAngle;
                apo = -apo;
            }

            // The sign of the offset passed to GetPerpPoint, with 0.5, picks the side: IsBulgeLeft
            // keeps apo as computed, and otherwise it is negated.
            if (IsBulgeLeft)
                return ld.GetPerpPoint(apo, 0.5);
            else
                return ld.GetPerpPoint(-apo, 0.5);
        }

        /// <summary>
        /// Reflects (inx, iny) across the line through the origin with direction (mirrorx,
        /// mirrory), using [[a²−b², 2ab], [2ab, b²−a²]]/(a²+b²), so the direction need not be unit
        /// length. Example: mirror (1,1) and input (1,0) → (0,1). A zero mirror vector divides by
        /// zero.
        /// </summary>
        public static void Reflect(double inx, double iny, double mirrorx, double mirrory, ref double outx, ref double outy)
        {
            double twomulXmulY = mirrorx * mirrory * 2.0;
            double xsqr = mirrorx * mirrorx;
            double ysqr = mirrory * mirrory;
            double denom = 1.0 / (xsqr + ysqr);
            outx = (((xsqr - ysqr) * inx) + (twomulXmulY * iny)) * denom;
            outy = ((twomulXmulY * inx) + ((ysqr - xsqr) * iny)) * denom;
        }
        #endregion

        #region 实现凸边形的旋转效果（指定任意角度和任意中心点
        /// <summary>
        /// 指定一个凸多边形(存储于ptList列表)和一个角度值(rotationAngleR)，使多边形按照规定好的角度范围进行选择，
        /// 并将旋转后的每个点的坐标存储于返回列表中
        /// </summary>
        /// <param name="ptList"></param>
        /// <param name="rotationAngleR"></param>
        /// <returns></returns>
        public static List<PointD> Rotate(List<PointD> ptList, double rotationAngleR)
        {

            // Rotates about the average of the vertices, not the area centroid; Aggregate without
            // a seed throws on an empty list.
            PointD cg = ptList.Aggregate((row1, row2) => row1 + row2) / ptList.Count;

            return XMath.Rotate(ptList, rotationAngleR, cg);
        }

        /// <summary>
        /// Builds a new list in which each vertex is passed through PointD.Rotate about ct; this
        /// method only reads ptList.
        /// </summary>
        public static List<PointD> Rotate(List<PointD> ptList, double rotationAngleR, PointD ct)
        {
            List<PointD> list = new List<PointD>();
            for (int i = 0; i < ptList.Count; ++i)
                list.Add(PointD.Rotate(ptList[i], ct, rotationAngleR));
            return list;
        }
        #endregion

        #region 以链表中某个索引位序的顶点对region进行旋转
        /// <summary>
        /// 改变region中每个顶点的顺序，以列表中的某个索引位序作为一个新的region起始顶点
        ///     比如ptList=(A, B, C), index=1 => ptList=(B, C, A); index=2 => ptList=(C, A, B)
        /// </summary>
        /// <param name="newStartIndex"></param>
        /// <param name="ptList"></param>
        /// <returns></returns>
        public static List<PointD> ShufflePointList(int newStartIndex, List<PointD> ptList)
        {
            // i runs from newStartIndex to Count + newStartIndex − 1, and i % Count wraps it, so
            // each point appears once; index 0 returns a copy in the same order.
            if (newStartIndex < 0 || newStartIndex >= ptList.Count)
                throw new ArgumentOutOfRangeException("The index can start at a non existing point!");
                
            List<PointD> newList = new List<PointD>();
            for (int i = newStartIndex; i < ptList.Count + newStartIndex; i++)
                newList.Add(ptList[i % ptList.Count]);
            return newList;
        }
        #endregion

        #region 计算两个向量的夹角

        /// <summary>
        /// Unsigned angle in degrees, 0 to 180, from the dot product divided by the product of the
        /// norms. The cosine is clamped to [-1, 1] because rounding can push it just outside, where
        /// Acos returns NaN. A zero-length vector makes the ratio NaN.
        /// </summary>
        public static double GetAngleBetween2Vec2D(PointD vek1, PointD vek2)
        {
            double lngeVek1 = vek1.Norm();
            double lngeVek2 = vek2.Norm();
            double cosphi = PointD.Dot(vek1, vek2) / (lngeVek1 * lngeVek2);
            if (cosphi > 1)
            { cosphi = 1; }
            else if (cosphi < -1)
            { cosphi = -1; }

            double phi = (double)Math.Acos((double)cosphi);
            phi = (double)(phi * (double)(180 / Math.PI));
            return phi;
        }
        #endregion

        #region 检测多边形是否有交错
        /// <summary>
        /// Tests every pair of edges, including the closing edge from the last vertex back to the
        /// first through the modulo. Adjacent edges always meet at their shared vertex, so an
        /// intersection found with IntersectionType.OnBoth counts only when sEpsilon.IsBetween
        /// accepts r1 or r2; pairs with no intersection are then checked for collinear overlap.
        /// </summary>
        private static bool IsPolyLineSelfIntersect(PolygonD poly)
        {
            for (int i = 0; i < poly.PCount - 1; ++i)
            {
                LineD l0 = new LineD(poly[i], poly[(i + 1) % poly.PCount]);
                for (int j = i + 1; j < poly.PCount; ++j)
                {
                    LineD l1 = new LineD(poly[j], poly[(j + 1) % poly.PCount]);
                    double r1, r2;
                    // tol is the smaller of the shorter edge's length and Epsilon.Value, so a
                    // short edge tightens the overlap tolerance.
                    double tol = Math.Min(Math.Min(l0.Length, l1.Length), Epsilon.Value);
                    if (l0.Intersection(IntersectionType.OnBoth, l1, out r1, out r2))
                    {
                        EpsilonObj sEpsilon = new EpsilonObj(Epsilon.Value);
                        if (sEpsilon.IsBetween(r1) || sEpsilon.IsBetween(r2))
                        {
                            return true;
                        }
                    }
                    else if (l0.IsLineOverlap(l1, tol, out double ovr))
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Quadratic pairwise scan with PointD's == operator; a repeated vertex reports true
        /// whether or not the two copies are adjacent.
        /// </summary>
        private static bool CheckPolyOverlapPoint(PolygonD poly)
        {
            // check if two polypoints coincide
            for (int i = 0; i < poly.PCount; i++)
            {
                for (int j = i + 1; j < poly.PCount; j++)
                    if (poly[i] == poly[j])
                        return true;
            }
            return false;
        }
        #endregion

        #region 叉乘的逆运算
        /// <summary>
        /// product为求出来的向量就是此方法中的p
        /// v2为平面上的点，目的就是求出的p向量同v2向量组成的叉乘后得到的新向量就是product
        /// 可以求的当知道叉乘的结果是和平面内一条向量求叉乘时，可以让向量垂直于平面
        /// </summary>
        /// <param name="product"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static Point3D InverseCrossProduct(Point3D product, Point3D v2)
        {
            // Solves for p with p × v2 = product: the off-diagonal terms form the matrix that maps
            // p to p × v2. Taking the dot product of the system with v2 gives v2·p = v2·product /
            // |v2|², so when product is perpendicular to v2, the result is too and reproduces
            // product. A zero v2 makes the matrix singular.
            double[,] tempMat = new double[3, 3];
            // The cross-product matrix plus v2·v2ᵀ is invertible and gives the solution perpendicular to v2.
            tempMat[0, 0] = v2.X * v2.X; tempMat[0, 1] = v2.Z + v2.X * v2.Y;  tempMat[0, 2] = -v2.Y + v2.X * v2.Z;
            tempMat[1, 0] = -v2.Z + v2.Y * v2.X; tempMat[1, 1] = v2.Y * v2.Y; tempMat[1, 2] = v2.X + v2.Y * v2.Z;
            tempMat[2, 0] = v2.Y + v2.Z * v2.X; tempMat[2, 1] = -v2.X + v2.Z * v2.Y; tempMat[2, 2] = v2.Z * v2.Z;
            MatrixD invMat = new MatrixD(tempMat);
            invMat.Invert();
            // Multiplies product by the inverted matrix read back from Melem, giving the
            // components of p.
            double x = invMat.Melem[0, 0] * product.X + invMat.Melem[0, 1] * product.Y + invMat.Melem[0, 2] * product.Z;
            double y = invMat.Melem[1, 0] * product.X + invMat.Melem[1, 1] * product.Y + invMat.Melem[1, 2] * product.Z;
            double z = invMat.Melem[2, 0] * product.X + invMat.Melem[2, 1] * product.Y + invMat.Melem[2, 2] * product.Z;
            return new Point3D(x, y, z);
        }

        #endregion
    }
}
