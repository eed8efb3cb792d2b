/*
 * Models a four-armed junction between two roads and computes, for each corner, where a circular
 * fillet of that corner's MainRadius touches the two roads. Each GetR*Points method takes Road1's
 * outer carriageway edge on one side and intersects it with both of Road2's outer carriageway
 * edges. It keeps one crossing by its chainage along Road1's edge, builds two rays from that
 * crossing and places the tangent points at R / tan(θ/2) along them. The results carry the tangent
 * points, their chainages on each road's own geometry and the crossing itself, while ID, GetRoads
 * and GetJunctionProperties expose the roads and the four radius elements.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.RenviTra.Engine;

namespace DALSARIO.RenviTra.Engine.Junctions
{
    public class JunctionX : IJunction
    {
        /// <summary>
        /// Creates the four corner radii, so GetJunctionProperties and the GetR*Points methods
        /// never see them null. Road1 and Road2 stay null until assigned, and every GetR*Points
        /// method dereferences them without a check, so both must be set first.
        /// </summary>
        public JunctionX()
        {
            Radius1 = new JunctionElement();
            Radius2 = new JunctionElement();
            Radius3 = new JunctionElement();
            Radius4 = new JunctionElement();
        }

        public RoadString Road1 { get; set; }
        public RoadString Road2 { get; set; }
        public JunctionElement Radius1 { get; set; }
        public JunctionElement Radius2 { get; set; }
        public JunctionElement Radius3 { get; set; }
        public JunctionElement Radius4 { get; set; }

        /// <summary>
        /// Takes the last CarriageWay2 among Road1's left offsets, treated as the outermost one.
        /// LastOrDefault yields null when there is none, and the GetR*Points methods turn that into
        /// a null result. The three helpers below do the same for the other road sides.
        /// </summary>
        private RoadOffsetBaseEx getRd1LtOuterCW()
        {
            return Road1.RoadOffsets2.GetLeftOffsets().Where(x => x is CarriageWay2).LastOrDefault(); 
        }

        private RoadOffsetBaseEx getRd1RtOuterCW()
        {
            return Road1.RoadOffsets2.GetRightOffsets().Where(x => x is CarriageWay2).LastOrDefault(); 
        }

        private RoadOffsetBaseEx getRd2LtOuterCW()
        {
            return Road2.RoadOffsets2.GetLeftOffsets().Where(x => x is CarriageWay2).LastOrDefault(); 
        }

        private RoadOffsetBaseEx getRd2RtOuterCW()
        {
            return Road2.RoadOffsets2.GetRightOffsets().Where(x => x is CarriageWay2).LastOrDefault(); 
        }

        /// <summary>
        /// Computes the corner on Road1's left outer edge, using whichever Road2 edge that left
        /// edge crosses first by chainage. Returns the tangent points of a Radius1 fillet there,
        /// with their chainages on both roads.
        /// </summary>
        public JunctionGeometry GetR1Points()
        {
            RoadOffsetBaseEx rd1LtCW, rd1RtCW, rd2LtCW, rd2RtCW;
            rd1LtCW = getRd1LtOuterCW();
            rd1RtCW = getRd1RtOuterCW();
            rd2LtCW = getRd2LtOuterCW();
            rd2RtCW = getRd2RtOuterCW();

            // All four outer carriageways must exist even though this corner uses three edges; any
            // missing one gives null instead of a partial result.
            if(rd1LtCW == null || rd1RtCW == null || rd2LtCW == null || rd2RtCW == null)
            {
                return null;
            }

            List<PointD>
                r1Left_Line, r2Lt_Line, r2Rt_Line;
            r1Left_Line = new List<PointD>(Road1.GetCWGeometry(RoadOffsetDirection.Left, rd1LtCW).Get2DPoints());
            r2Lt_Line = new List<PointD>(Road2.GetCWGeometry(RoadOffsetDirection.Left, rd2LtCW).Get2DPoints());
            r2Rt_Line = new List<PointD>(Road2.GetCWGeometry(RoadOffsetDirection.Right, rd2RtCW).Get2DPoints());

            PointD intpt = PointD.Empty;
            LineD v12, v13;
            double roadPos12 = 0.0, roadPos13 = 0.0;
            IList<double> chainageA0, chainageB0, chainageA1, chainageB1;
            // Through the out lists, SpatialIntersect also returns each crossing's chainage along
            // the first and the second line. Only the first entry of each is used below, and an
            // empty chainage list makes First throw InvalidOperationException.
            IList<PointD> ptL12 = PointDExtension.SpatialIntersect(r1Left_Line, r2Lt_Line, out chainageA0, out chainageB0);
            IList<PointD> ptL13 = PointDExtension.SpatialIntersect(r1Left_Line, r2Rt_Line, out chainageA1, out chainageB1);
            bool currentRoad2FlagisLT = true;

            // Picks the crossing nearer the start of Road1's left edge. E.g. A0=120 and A1=95
            // takes the right-edge crossing at 95 and clears the flag; equal chainages keep the
            // left edge.
            if (chainageA0.First() > chainageA1.First())
            {
                currentRoad2FlagisLT = false;
                roadPos12 = chainageA1.First();
                roadPos13 = chainageB1.First();
                intpt = ptL13.First();                
            }
            else
            {
                roadPos12 = chainageA0.First();
                roadPos13 = chainageB0.First();
                intpt = ptL12.First();
            }

            // The ±1 chainage steps sample a point one unit along each edge from the crossing, and
            // the sign picks which arm of each edge bounds this corner. The two LineD values then
            // act as rays from the crossing.
            if (currentRoad2FlagisLT)
            {               
                PointD pt1 = r2Lt_Line.GetPointAt(roadPos13 + 1);
                v13 = new LineD(intpt, pt1);
                PointD pt2 = r1Left_Line.GetPointAt(roadPos12 - 1);
                v12 = new LineD(intpt, pt2);
            }
            else
            {
                PointD pt1 = r2Rt_Line.GetPointAt(roadPos13 - 1);
                v13 = new LineD(intpt, pt1);
                PointD pt2 = r1Left_Line.GetPointAt(roadPos12 + 1);
                v12 = new LineD(intpt, pt2);
            }
            // FixAngle adjusts the included angle before use; Math.Tan treats the result as
            // radians.
            double includedAngle = XMath.IncludedAngle(v13.EndPoint, intpt, v12.EndPoint);
            includedAngle = XMath.FixAngle(includedAngle);

            // Tangent length of a circle of radius R touching both rays is R / tan(θ/2). With R=10
            // and θ=π/2, tan(π/4)=1 gives 10; θ=π/3 gives about 17.32. Abs keeps the length
            // positive when tan(θ/2) is negative, and θ=0 makes it infinite for a nonzero radius.
            double sdist = System.Math.Abs(Radius1.MainRadius / System.Math.Tan(includedAngle / 2));
            // Both rays get the same distance sdist, so the tangent points sit equally far from
            // the crossing, as a fillet touching both edges requires.
            PointD pointOnMin = v13.Interpolate_Abs(sdist);
            PointD pointOnMajor = v12.Interpolate_Abs(sdist);

            // Chainages are measured on each road's own geometry from GetGeometry(false), not on
            // the carriageway edges, so they differ from roadPos12 and roadPos13.
            double chainageOnMajor = Road1.GetGeometry(false).Get2DPoints().MapPointToLinePos(pointOnMajor);
            double chainageOnMinor = Road2.GetGeometry(false).Get2DPoints().MapPointToLinePos(pointOnMin);

            return new JunctionGeometry()
            {
                PointOnMajor = pointOnMajor,
                PointOnMinor = pointOnMin,
                ChainageOnMajor = chainageOnMajor,
                ChainageOnMinor = chainageOnMinor,
                IntersectionPoint = intpt
            };
        }

        /// <summary>
        /// Same steps as GetR1Points, but on Road1's right outer edge with Radius2. The earlier
        /// crossing along that edge is still chosen, while the ±1 signs differ so the rays bound
        /// this corner.
        /// </summary>
        public JunctionGeometry GetR2Points()
        {
            RoadOffsetBaseEx rd1LtCW, rd1RtCW, rd2LtCW, rd2RtCW;
            rd1LtCW = getRd1LtOuterCW();
            rd1RtCW = getRd1RtOuterCW();
            rd2LtCW = getRd2LtOuterCW();
            rd2RtCW = getRd2RtOuterCW();

            if (rd1LtCW == null || rd1RtCW == null || rd2LtCW == null || rd2RtCW == null)
            {
                return null;
            }

            List<PointD>
                r1Right_Line, r2Lt_Line, r2Rt_Line;
            r1Right_Line = new List<PointD>(Road1.GetCWGeometry(RoadOffsetDirection.Right, rd1RtCW).Get2DPoints());
            r2Lt_Line = new List<PointD>(Road2.GetCWGeometry(RoadOffsetDirection.Left, rd2LtCW).Get2DPoints());
            r2Rt_Line = new List<PointD>(Road2.GetCWGeometry(RoadOffsetDirection.Right, rd2RtCW).Get2DPoints());

            PointD intpt = PointD.Empty;
            LineD v12, v13;
            double roadPos12 = 0.0, roadPos13 = 0.0;
            IList<double> chainageA0, chainageB0, chainageA1, chainageB1;
            IList<PointD> ptL12 = PointDExtension.SpatialIntersect(r1Right_Line, r2Lt_Line, out chainageA0, out chainageB0);
            IList<PointD> ptL13 = PointDExtension.SpatialIntersect(r1Right_Line, r2Rt_Line, out chainageA1, out chainageB1);
            bool currentRoad2FlagisLT = true;

            if (chainageA0.First() > chainageA1.First())
            {
                currentRoad2FlagisLT = false;
                roadPos12 = chainageA1.First();
                roadPos13 = chainageB1.First();
                intpt = ptL13.First();
            }
            else
            {
                roadPos12 = chainageA0.First();
                roadPos13 = chainageB0.First();
                intpt = ptL12.First();
            }

            if (currentRoad2FlagisLT)
            {
                PointD pt1 = r2Lt_Line.GetPointAt(roadPos13 - 1);
                v13 = new LineD(intpt, pt1);
                PointD pt2 = r1Right_Line.GetPointAt(roadPos12 - 1);
                v12 = new LineD(intpt, pt2);
            }
            else
            {
                PointD pt1 = r2Rt_Line.GetPointAt(roadPos13 + 1);
                v13 = new LineD(intpt, pt1);
                PointD pt2 = r1Right_Line.GetPointAt(roadPos12 + 1);
                v12 = new LineD(intpt, pt2);
            }
            double includedAngle = XMath.IncludedAngle(v13.EndPoint, intpt, v12.EndPoint);
            includedAngle = XMath.FixAngle(includedAngle);

            double sdist = System.Math.Abs(Radius2.MainRadius / System.Math.Tan(includedAngle / 2));
            PointD pointOnMin = v13.Interpolate_Abs(sdist);
            PointD pointOnMajor = v12.Interpolate_Abs(sdist);

            double chainageOnMajor = Road1.GetGeometry(false).Get2DPoints().MapPointToLinePos(pointOnMajor);
            double chainageOnMinor = Road2.GetGeometry(false).Get2DPoints().MapPointToLinePos(pointOnMin);

            return new JunctionGeometry()
            {
                PointOnMajor = pointOnMajor,
                PointOnMinor = pointOnMin,
                ChainageOnMajor = chainageOnMajor,
                ChainageOnMinor = chainageOnMinor,
                IntersectionPoint = intpt
            };
        }

        /// <summary>
        /// Uses Road1's right edge like GetR2Points but keeps the crossing farther along it. When
        /// A0 &gt; A1 the left-edge crossing is taken and the flag cleared; otherwise the
        /// right-edge one is taken. The fillet uses Radius4's MainRadius.
        /// </summary>
        public JunctionGeometry GetR3Points()
        {
            RoadOffsetBaseEx rd1LtCW, rd1RtCW, rd2LtCW, rd2RtCW;
            rd1LtCW = getRd1LtOuterCW();
            rd1RtCW = getRd1RtOuterCW();
            rd2LtCW = getRd2LtOuterCW();
            rd2RtCW = getRd2RtOuterCW();

            if (rd1LtCW == null || rd1RtCW == null || rd2LtCW == null || rd2RtCW == null)
            {
                return null;
            }

            List<PointD>
                r1Right_Line, r2Lt_Line, r2Rt_Line;
            r1Right_Line = new List<PointD>(Road1.GetCWGeometry(RoadOffsetDirection.Right, rd1RtCW).Get2DPoints());
            r2Lt_Line = new List<PointD>(Road2.GetCWGeometry(RoadOffsetDirection.Left, rd2LtCW).Get2DPoints());
            r2Rt_Line = new List<PointD>(Road2.GetCWGeometry(RoadOffsetDirection.Right, rd2RtCW).Get2DPoints());

            PointD intpt = PointD.Empty;
            LineD v12, v13;
            double roadPos12 = 0.0, roadPos13 = 0.0;
            IList<double> chainageA0, chainageB0, chainageA1, chainageB1;
            IList<PointD> ptL12 = PointDExtension.SpatialIntersect(r1Right_Line, r2Lt_Line, out chainageA0, out chainageB0);
            IList<PointD> ptL13 = PointDExtension.SpatialIntersect(r1Right_Line, r2Rt_Line, out chainageA1, out chainageB1);
            bool currentRoad2FlagisLT = true;

            if (chainageA0.First() > chainageA1.First())
            {
                currentRoad2FlagisLT = false;
                roadPos12 = chainageA0.First();
                roadPos13 = chainageB0.First();
                intpt = ptL12.First(); 
            }
            else
            {
                roadPos12 = chainageA1.First();
                roadPos13 = chainageB1.First();
                intpt = ptL13.First();
            }

            // Here a true flag means the right-edge crossing was taken, so r2Rt_Line is sampled in
            // this branch and r2Lt_Line in the other.
            if (currentRoad2FlagisLT)
            {
                PointD pt1 = r2Rt_Line.GetPointAt(roadPos13 - 1);
                v13 = new LineD(intpt, pt1);
                PointD pt2 = r1Right_Line.GetPointAt(roadPos12 + 1);
                v12 = new LineD(intpt, pt2);
            }
            else
            {
                PointD pt1 = r2Lt_Line.GetPointAt(roadPos13 + 1);
                v13 = new LineD(intpt, pt1);
                PointD pt2 = r1Right_Line.GetPointAt(roadPos12 - 1);
                v12 = new LineD(intpt, pt2);
            }
            double includedAngle = XMath.IncludedAngle(v13.EndPoint, intpt, v12.EndPoint);
            includedAngle = XMath.FixAngle(includedAngle);

            double sdist = System.Math.Abs(Radius4.MainRadius / System.Math.Tan(includedAngle / 2));
            PointD pointOnMin = v13.Interpolate_Abs(sdist);
            PointD pointOnMajor = v12.Interpolate_Abs(sdist);

            double chainageOnMajor = Road1.GetGeometry(false).Get2DPoints().MapPointToLinePos(pointOnMajor);
            double chainageOnMinor = Road2.GetGeometry(false).Get2DPoints().MapPointToLinePos(pointOnMin);

            return new JunctionGeometry()
            {
                PointOnMajor = pointOnMajor,
                PointOnMinor = pointOnMin,
                ChainageOnMajor = chainageOnMajor,
                ChainageOnMinor = chainageOnMinor,
                IntersectionPoint = intpt
            };
        }

        /// <summary>
        /// Mirror of GetR3Points on Road1's left edge: the crossing farther along that edge is
        /// kept, the ±1 signs are swapped, and the fillet uses Radius3's MainRadius.
        /// </summary>
        public JunctionGeometry GetR4Points()
        {
            RoadOffsetBaseEx rd1LtCW, rd1RtCW, rd2LtCW, rd2RtCW;
            rd1LtCW = getRd1LtOuterCW();
            rd1RtCW = getRd1RtOuterCW();
            rd2LtCW = getRd2LtOuterCW();
            rd2RtCW = getRd2RtOuterCW();


            if (rd1LtCW == null || rd1RtCW == null || rd2LtCW == null || rd2RtCW == null)
            {
                return null;
            }
            List<PointD>
                r1Left_Line, r2Lt_Line, r2Rt_Line;
            r1Left_Line = new List<PointD>(Road1.GetCWGeometry(RoadOffsetDirection.Left, rd1LtCW).Get2DPoints());
            r2Lt_Line = new List<PointD>(Road2.GetCWGeometry(RoadOffsetDirection.Left, rd2LtCW).Get2DPoints());
            r2Rt_Line = new List<PointD>(Road2.GetCWGeometry(RoadOffsetDirection.Right, rd2RtCW).Get2DPoints());

            PointD intpt = PointD.Empty;
            LineD v12, v13;
            double roadPos12 = 0.0, roadPos13 = 0.0;
            IList<double> chainageA0, chainageB0, chainageA1, chainageB1;
            IList<PointD> ptL12 = PointDExtension.SpatialIntersect(r1Left_Line, r2Lt_Line, out chainageA0, out chainageB0);
            IList<PointD> ptL13 = PointDExtension.SpatialIntersect(r1Left_Line, r2Rt_Line, out chainageA1, out chainageB1);
            bool currentRoad2FlagisLT = true;

            if (chainageA0.First() > chainageA1.First())
            {
                currentRoad2FlagisLT = false;
                roadPos12 = chainageA0.First();
                roadPos13 = chainageB0.First();
                intpt = ptL12.First();
            }
            else
            {
                roadPos12 = chainageA1.First();
                roadPos13 = chainageB1.First();
                intpt = ptL13.First();
            }

            if (currentRoad2FlagisLT)
            {
                PointD pt1 = r2Rt_Line.GetPointAt(roadPos13 + 1);
                v13 = new LineD(intpt, pt1);
                PointD pt2 = r1Left_Line.GetPointAt(roadPos12 + 1);
                v12 = new LineD(intpt, pt2);
            }
            else
            {
                PointD pt1 = r2Lt_Line.GetPointAt(roadPos13 - 1);
                v13 = new LineD(intpt, pt1);
                PointD pt2 = r1Left_Line.GetPointAt(roadPos12 - 1);
                v12 = new LineD(intpt, pt2);
            }
            double includedAngle = XMath.IncludedAngle(v13.EndPoint, intpt, v12.EndPoint);
            includedAngle = XMath.FixAngle(includedAngle);

            double sdist = System.Math.Abs(Radius3.MainRadius / System.Math.Tan(includedAngle / 2));
            PointD pointOnMin = v13.Interpolate_Abs(sdist);
            PointD pointOnMajor = v12.Interpolate_Abs(sdist);

            double chainageOnMajor = Road1.GetGeometry(false).Get2DPoints().MapPointToLinePos(pointOnMajor);
            double chainageOnMinor = Road2.GetGeometry(false).Get2DPoints().MapPointToLinePos(pointOnMin);

            return new JunctionGeometry()
            {
                PointOnMajor = pointOnMajor,
                PointOnMinor = pointOnMin,
                ChainageOnMajor = chainageOnMajor,
                ChainageOnMinor = chainageOnMinor,
                IntersectionPoint = intpt
            };
        }

        /// <summary>
        /// Joins the road Marks as "Mark1 - Mark2". With only Road1 set the result ends in " - ",
        /// with only Road2 it is just its Mark, and with neither it is empty.
        /// </summary>
        public string ID
        {
            get
            {
                string rtid = string.Empty;
                if (Road1 != null) rtid += Road1.Mark + " - ";
                if (Road2 != null) rtid += Road2.Mark;
                return rtid;
            }
        }

        public string Mark { get; set; }

        public PointD Location { get; set; }

        /// <summary>
        /// Yields Road1 then Road2 as stored, including null when either is unset.
        /// </summary>
        public IEnumerable<RoadString> GetRoads()
        {
            yield return Road1;
            yield return Road2;
        }

        /// <summary>
        /// Yields the radii in property order. GetR3Points reads Radius4 and GetR4Points reads
        /// Radius3, so this order does not follow the method numbering.
        /// </summary>
        public IEnumerable<JunctionElement> GetJunctionProperties()
        {
            yield return Radius1;
            yield return Radius2;
            yield return Radius3;
            yield return Radius4;
        }
    }
}
