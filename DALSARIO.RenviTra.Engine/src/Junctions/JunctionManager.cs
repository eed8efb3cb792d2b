/*
 * Creates and checks T and X junctions between two roads and turns a T junction into platforms
 * through BetaJunctionGenerator. A T junction is accepted only when the minor road's first or last
 * 2D point lies on the major road within the given road width. HasJunction applies the same
 * end-point test to give a hint while a road is drawn. Two extension methods split a polyline into
 * segments and collect the crossings between two segment lists, measuring distance along the
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;

namespace DALSARIO.RenviTra.Engine.Junctions
{
    /// <summary>
    /// contain useful hints for when a road is being drawn so as to predict
    /// if a junction will occur.
    /// </summary>
    public sealed class JunctionHint
    {
        public JunctionHintType Type { get; private set; }

        /// <summary>
        /// When creating junction at the end of a road
        /// </summary>
        public bool AtFront { get; private set; }

        /// <summary>
        /// Intersection point 
        /// </summary>
        public PointD IntersectionPt { get; private set; }

        /// <summary>
        /// road chainage at which THE FIRST intersection
        /// occurs
        /// </summary>
        public double IntersectionChainage { get; private set; }

        /// <summary>
        /// constructor to initialize a junction hint
        /// </summary>
        public JunctionHint(JunctionHintType t, bool front, PointD pt, double ch)
        {
            Type = t;
            AtFront = front;
            IntersectionChainage = ch;
            IntersectionPt = pt;
        }
    }//class JunctionHint

    /// <summary>
    /// This class houses methods to create various types of 
    /// Junction and also to validate against various types of road
    /// nuisance.
    /// </summary>
    public static class JunctionManager
    {
        /// <summary>
        /// r1 becomes the major road and r2 the minor; startEnd tells whether the minor starts at
        /// the junction. Returns null rather than throwing when neither minor end touches the major
        /// road.
        /// </summary>
        public static IJunction CreateJunctionT(RoadString r1, RoadString r2, 
            bool startEnd, bool leftOfMajor, double iCh, PointD loc, double roadwidth)
        {
            if (r1 == null || r2 == null)
                throw new ArgumentException();

            JunctionT jx = new JunctionT ();
            jx.MajorRoad = r1;
            jx.MinorRoad = r2;
            jx.AtStartOfMinor = startEnd;
            jx.AtLeftOfMajor = leftOfMajor;
            jx.IntersectionChainage = iCh;
            jx.Location = loc;
            if (! ValidateTJunctionInput (jx, roadwidth))
                return null;

            //initialize
            initRadius (jx, jx.LeftRadius);
            initRadius (jx, jx.RightRadius);

            return jx;
        }//CreateJunctionT

        /// <summary>
        /// Sets a corner element's main radius to 8; CreateJunctionT applies it to both the left
        /// and the right corner.
        /// </summary>
        private static void initRadius(IJunction junc, JunctionElement j)
        {
            j.MainRadius = 8;
        }

        /// <summary>
        /// X junctions get no geometry check; only null roads are rejected.
        /// </summary>
        public static IJunction CreateJunctionX(RoadString r1, RoadString r2)
        {
            if (r1 == null || r2 == null)
                throw new ArgumentException();

            JunctionX jx = new JunctionX {Road1 = r1, Road2 = r2};

            return jx;
        }//CreateJunctionX

        /// <summary>
        /// Tests r2's first point, then its last, against r1 within roadwidth. Returns false with a
        /// null hint when neither lies on r1, otherwise a JunctionT hint whose AtFront is true for
        /// a match at the first point.
        /// </summary>
        public static bool HasJunction(RoadString r1, 
                RoadString r2, double roadwidth, out JunctionHint hint)
        {
            if (r1 == null || r2 == null)
                throw new NullReferenceException();

            PointD intersectionPt = PointD.Empty;
            JunctionHintType type = JunctionHintType.NoJunction;
            double at = -1;
            bool atFront = false;

            IList<PointD> geom = r2.GetGeometry (false).Get2DPoints ();
            PointD first = geom.First ();
            PointD last = geom.Last ();

            bool? isFront = null;
            PointD pt = PointD.Empty;
            double locPosFactor = 0;
            RoadOffsetDirection offDir;
            if (r1.IsPointOnRoad(first, roadwidth, out locPosFactor, out offDir))
            {
                isFront = true;
                LineD priorLine = new LineD(first, geom[1]);
            }
            else if (r1.IsPointOnRoad(last, roadwidth, out locPosFactor, out offDir))
            {
                isFront = false;
                LineD priorLine = new LineD(geom[geom.Count - 2], last);
            }

            if (!isFront.HasValue)
            {
                hint = null;
                return false;
            }

            atFront = isFront.Value;
            intersectionPt = pt;
            type = JunctionHintType.JunctionT;

            hint = new JunctionHint(type, atFront, intersectionPt, at);
            return isFront.HasValue;
        }//HasJunction

        /// <summary>
        /// Throws NullReferenceException for a null junction or road rather than returning false;
        /// the first end is tested before the last, and either match passes.
        /// </summary>
        public static bool ValidateTJunctionInput(JunctionT j, double roadwidth)
        {
            if (j == null)
                throw new NullReferenceException ();

            if (j.MajorRoad == null || j.MinorRoad == null)
                throw new NullReferenceException ("Either Major or Minor road is null.");

            IList<PointD> minorGeom = j.MinorRoad.GetGeometry (false).Get2DPoints ();
            PointD first = minorGeom.First ();
            PointD last = minorGeom.Last ();

            if (j.MajorRoad.IsPointOnRoad (first, roadwidth))
                return true;
            if (j.MajorRoad.IsPointOnRoad (last, roadwidth))
                return true;

            return false;
        }//ValidateTJunctionInput

        /// <summary>
        /// ZinMeter decides whether elevations are scaled along with plan coordinates.
        /// </summary>
        public static List<RoadPlatform> GenJunctionTPlatforms(JunctionT jt, bool ZinMeter, out IList<bool[]> slopeInfo)
        {
            IJunctionGenerator jg = new BetaJunctionGenerator {ZIsInMeter = ZinMeter};
            return jg.Generate (jt, out slopeInfo);
        }

        /// <summary>
        /// n points give n - 1 segments joining neighbours, e.g. 4 points give 3; zero or one point
        /// gives an empty list.
        /// </summary>
        public static void PrepLineSegments(this IList<PointD> geom, out IList<LineD> lineSegments)
        {
            lineSegments = new List<LineD>();
            for (var i = 0; i < geom.Count - 1; i++)
                lineSegments.Add(new LineD(geom[i], geom[i + 1]));
        }

        /// <summary>
        /// Tests every segment of geom against every segment of lineSegments, so cost grows with
        /// the product of their counts. Points and positions are added in pairs, ordered by the
        /// segment of geom.
        /// </summary>
        public static bool Intersect(this IList<LineD> geom, 
            IList<LineD> lineSegments, 
            out IList<PointD> intersectionPoints,
            out IList<double> intersectionPos)
        {
            var intersectionPts = new List<PointD>();
            var intersectionPostion = new List<double>();
            var intersectionPostionOn2 = new List<double>();
            double locationOn1 = 0;
            double locationOn2 = 0;

            for (var i = 0; i < geom.Count; i++)
            {
                var lineSeg1 = geom[i];

                for (var j = 0; j < lineSegments.Count; j++)
                {
                    var lineSeg2 = lineSegments[j];

                    PointD intPt;
                    double loc1, loc2;
                    if (lineSeg1.Intersect(lineSeg2, out intPt, out loc1, out loc2))
                    {
                        intersectionPts.Add(intPt);
                        // loc1 is scaled by the segment length, so it acts as a fraction along the
                        // segment; adding the earlier segments' length gives the distance along
                        // the whole polyline. Example: segments of 10 and 5 with a hit at 0.4 on
                        // the second give 10 + 0.4 × 5 = 12.
                        var pos1 = loc1*lineSeg1.Length + locationOn1;
                        intersectionPostion.Add(pos1);
                        var pos2 = loc2 * lineSeg2.Length + locationOn2;
                        intersectionPostionOn2.Add(pos2);
                    }
                    locationOn2 += lineSeg2.Length;
                }
                locationOn1 += lineSeg1.Length;
            }

            intersectionPoints = intersectionPts;
            intersectionPos = intersectionPostion;
            // True when at least one crossing was found; both output lists are set even when
            // empty.
            return (intersectionPts.Count > 0);
        }
    }//class JunctionManager
}
