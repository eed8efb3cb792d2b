/*
 * Finds where a horizontal plane at height zc cuts a closed polygon and returns the cut as a
 * segment in plan. Each edge runs from vertex i to the next vertex, with the last edge wrapping
 * back to 0, and gets a ratio from Gett that FindInterpolatedValue turns into x and y. The
 * Polygon3D overload compares with zero tolerance, the plain array overload uses the current
 * Epsilon.Value, and both delegate to the overload that takes a tolerance.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.Contours
{
    using System;

    internal static class ContourHelper
    {
        /// <summary>
        /// Returns the fraction along the edge where zc falls: zi=2, zj=6, zc=3 gives 0.25. A flat
        /// edge gives -1 when zc is off its height, which the caller skips as no crossing, and null
        /// when zc equals it, meaning the whole edge is the cut.
        /// </summary>
        private static double? Gett(double zc, double zi, double zj)
        {
            if (zi == zj)
            {
                if (zc != zi)
                {
                    return -1;
                }
                return null;
            }
            return (zc - zi) / (zj - zi);
        }

        public static double FindInterpolatedValue(double t, double xi, double xj)
        {
            return xi + t * (xj - xi);
        }

        public static bool GetCutLine(double zc, Polygon3D poly, out PointD pt1, out PointD pt2, out int[] cs)
        {

            double[] xx = poly.Select(p => p.X).ToArray();
            double[] yy = poly.Select(p => p.Y).ToArray();
            double[] zz = poly.Select(p => p.Z).ToArray();
            return GetCutLine(zc, zz, xx, yy, out pt1, out pt2, out cs, new EpsilonObj(0));
        }

        public static bool GetCutLine(double zc, double[] zz, double[] xx, double[] yy, out PointD pt1, out PointD pt2, out int[] cs)
        {
            return GetCutLine(zc, zz, xx, yy, out pt1, out pt2, out cs, new EpsilonObj(Epsilon.Value));
        }

        /// <summary>
        /// cs receives the start vertex of each crossed edge and stays {0, 0} when only one
        /// distinct point is found.
        /// </summary>
        public static bool GetCutLine(double zc, double[] zz, double[] xx, double[] yy, out PointD pt1, out PointD pt2, out int[] cs, EpsilonObj eps)
        {
            cs = new int[2];
            pt1 = PointD.Empty;
            pt2 = PointD.Empty;
            // An empty zz fails here on reading zzOrder[0].
            double[] zzOrder = zz.OrderBy(z => z).ToArray();
            var minZ = zzOrder[0];
            var maxZ = zzOrder[zzOrder.Length - 1];


            // A level equal to the minimum or maximum counts only within eps, so a polygon
            // touching the level at a single vertex still yields a point.
            if ((zc > minZ && zc < maxZ) ||
                (eps.IsValueZero(zc - maxZ) ||
                 (eps.IsValueZero(zc - minZ))))
            {
                List<PointD> pts = new List<PointD>();
                List<int> ctList = new List<int>();
                for (int i = 0; i < zz.Length; i++)
                {
                    int j = (i + 1) % zz.Length;
                    double? tRatio = Gett(zc, zz[i], zz[j]);

                    // A flat edge at the level returns at once, even if earlier edges already
                    // produced points.
                    if (!tRatio.HasValue)
                    {
                        pt1 = new PointD(xx[i], yy[i]);
                        pt2 = new PointD(xx[j], yy[j]);
                        cs[0] = i;
                        cs[1] = j;
                        return true;
                    }

                    if (!(tRatio.Value < 0 || tRatio.Value > 1))
                    {
                        var tRatioValue = tRatio.Value;
                        double tx = FindInterpolatedValue(tRatioValue, xx[i], xx[j]);
                        double ty = FindInterpolatedValue(tRatioValue, yy[i], yy[j]);
                        var pttemp = new PointD(tx, ty);

                        // A vertex lying on the level is hit twice, at t=1 on its incoming edge
                        // and t=0 on its outgoing one, and this check drops the second copy.
                        Epsilon.WithValue(eps.Value, () =>
                        {
                            if (!pts.Contains(pttemp))
                            {
                                pts.Add(pttemp);
                                ctList.Add(i);
                            }
                        });
                    }
                }

                if (pts.Count == 0)
                {
                    return false;
                }
                if (pts.Count == 1)
                {
                    pt1 = pts[0];
                    pt2 = pts[0];
                    return true;
                }
                // When there are more than two crossings, only the first two in edge order are
                // returned.
                pt1 = pts[0];
                pt2 = pts[1];
                cs[0] = ctList[0];
                cs[1] = ctList[1];
                return true;

            }
            return false;
        }

    }
}
