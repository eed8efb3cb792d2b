/*
 * Finds the height of one vertical alignment point so that the road's elevation there matches
 * another road's at a T junction. OtherRoad picks that road and chainage: the start or end
 * junction's major road for the first or last point, or, for an inner point, a minor road whose
 * junction lies within 0.1 of the point's X. FindIdealHeight applies trial heights to a cloned
 * alignment engine through SetY and bisects for roots of the elevation difference. It returns the
 * first candidate the clone accepts, and the live point's Y is only read. CanAdjust and Chainage
 * report whether and where this applies.
 */
using DALSARIO.Geometry;
using DALSARIO.Geometry.EquationSolver;
using DALSARIO.Library.Serialization;
using DALSARIO.BrivoVik;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Data.Parameters;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;
using DALSARIO.Road.Engine.EntityEngines.Junctions;
using DALSARIO.Road.Engine.EntityEngines.Vertical;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Road.Engine
{
    public class VerticalPointAutoAdjust
    {
        private readonly IEnumerable<JunctionTEngine> _junctions;
        private readonly RoadStringEngine _rs;
        private readonly VerticalPoint _point;
        private readonly bool _updateVCL;
        private readonly PlatformSettings _platformParams;
        private readonly IMasterParameter _masterParameter;

        public VerticalPointAutoAdjust(RoadStringEngine rs, IMasterParameter masterParameter, PlatformSettings platformParams, VerticalPoint point, IEnumerable<JunctionTEngine> junctions, bool updateVCL)
        {
            _platformParams = platformParams;
            _masterParameter = masterParameter;
            _rs = rs;
            _point = point;
            _junctions = junctions;
            _updateVCL = updateVCL;
        }

        /// <summary>
        /// Rebuilt on every access. Null when the alignment has fewer than two points or no
        /// junction matches.
        /// </summary>
        private OtherRoadInfo OtherRoad
        {
            get
            {
                if (_rs.VerticalAlignment.Points.Count < 2)
                    return null;

                if (_point == _rs.VerticalAlignment.Points.First())
                {
                    if (_rs.JunctionStart == null)
                        return null;

                    return new OtherRoadInfo() { RoadString = _rs.JunctionStart.MajorRoad, Chainage = _rs.JunctionStart.IntersectionChainage };
                }
                else if (_point == _rs.VerticalAlignment.Points.Last())
                {
                    if (_rs.JunctionEnd == null)
                        return null;

                    return new OtherRoadInfo() { RoadString = _rs.JunctionEnd.MajorRoad, Chainage = _rs.JunctionEnd.IntersectionChainage };
                }
                else
                {
                    // Here this road is the major road, so the other road is the minor one, met at
                    // its start (chainage 0) or its end (its Length).
                    var junction = _junctions.FirstOrDefault(j => j.MajorRoad == _rs && Math.Abs(j.IntersectionChainage - _point.X) < 0.1);
                    if (junction == null)
                        return null;

                    return new OtherRoadInfo() { RoadString = junction.MinorRoad, Chainage = junction.Junction.AtStartOfMinor ? 0 : junction.MinorRoad.Length };
                }
            }
        }

        bool IsStartPoint => HasEndPoints && _rs.VerticalAlignment.Points[0] == _point;

        bool IsEndPoint => HasEndPoints && _rs.VerticalAlignment.Points.Last() == _point;

        /// <summary>
        /// Closed alignments have no end points, so only junction-linked points count on them.
        /// </summary>
        bool HasEndPoints => !_rs.VerticalAlignment.Data.IsClosed && _rs.VerticalAlignment.Points.Count > 1;

        public bool CanAdjust => OtherRoad != null || IsStartPoint || IsEndPoint;
        public double Chainage
        {
            get
            {
                // With no junction road, only open end points have a chainage; other points get
                // NaN, matching CanAdjust being false.
                if (OtherRoad == null)
                {
                    if (IsStartPoint)
                        return 0;

                    if (IsEndPoint)
                        return _rs.Length;

                    return double.NaN;
                }

                if (_point == _rs.VerticalAlignment.Points.First())
                    return 0;

                if (_point == _rs.VerticalAlignment.Points.Last())
                    return _rs.Length;

                // For an inner point, OtherRoad found a junction with this same predicate, so
                // First finds one too.
                var junction = _junctions.First(
                    j => j.MajorRoad == _rs && Math.Abs(j.IntersectionChainage - _point.X) < 0.1);

                return junction.IntersectionChainage;
            }
        }


        /// <summary>
        /// Applies a trial height, then restores each curve's original K (with _updateVCL) or
        /// original Length. engine.Curves and origCurves are paired by index before RefreshGeometry
        /// recomputes the clone.
        /// </summary>
        void SetY(VerticalPoint point, double y, List<VerticalCurve> origCurves, VerticalAlignmentEngine engine)
        {
            Epsilon.WithValue(1e-20, () => point.Y = y);

            if (_updateVCL)
            {
                for (int i = 0; i < origCurves.Count; i++)
                    engine.Curves[i].Data.Length.K = origCurves[i].Length.K;
            }
            else
            {
                for (int i = 0; i < origCurves.Count; i++)
                    engine.Curves[i].Data.Length.Length = origCurves[i].Length.Length;
            }

            engine.RefreshGeometry();
        }

        public double FindIdealHeight()
        {
            // Nothing to solve when there is no other road or the elevations already agree within
            // 5e-5.
            if (OtherRoad == null || Math.Abs(_rs.GetElevation(_point.X) - OtherRoad.IntersectionElevation) < 5e-5)
                return _point.Y;

            // Trial heights go to this clone, built from CreateClone of the road's alignment data.
            // pointClone is found by the live point's index, so both point lists must share order.
            var engineClone = new VerticalAlignmentEngine(
                _rs.HorizontalAlignment,
                _masterParameter,
                _rs.Road.VerticalAlignment.CreateClone(),
                _platformParams,
                (l, m) => new VerticalLineEngine(l, m, _rs.HorizontalAlignment),
                (c, m) =>
                    new VerticalCurveEngine(c, m, _rs.HorizontalAlignment, new VerticalAlignmentParams(),
                        new DesignProvider(_rs.HorizontalAlignment)));

            var pointClone = engineClone.Points[_rs.VerticalAlignment.Points.IndexOf(_point)];
            var designProvider = new DesignProvider(_rs.HorizontalAlignment);

            foreach (var curveClone in engineClone.Curves)
                curveClone.Data.DesignProvider = designProvider;

            var otherRoad = OtherRoad;
            var origY = _point.Y;

            // Zero when the clone's elevation at the point's X equals the other road's elevation,
            // which is the root the solver searches heights for.
            Func<double, double> func = delegate (double elevation)
            {
                SetY(pointClone, elevation, _rs.Road.VerticalAlignment.Curves.ToList(), engineClone);
                var elevationAtX = engineClone.GetElevation(pointClone.X);
                return elevationAtX - otherRoad.IntersectionElevation;
            };

            var baseValue = func(origY);
            var origSolver = new BisectionSolver
                             {
                                 Tolerance = 5e-5,
                                 ToleranceOnX = false,
                                 Function = func
                             };

            // The first bracket runs from origY to int.MaxValue when the difference at origY is
            // positive, otherwise from int.MinValue to origY.
            origSolver.topX = baseValue > 0 ? _point.Y : int.MinValue;
            origSolver.bottomX = baseValue > 0 ? int.MaxValue : _point.Y;
            double intersectionPoint = origSolver.FindRoot();
            bool useNegative = intersectionPoint > otherRoad.IntersectionElevation;

            // Finds a height with the required sign between the opposite extreme and the first
            // root. That gives the bracket for roadPoint; middlePoint is then solved between the
            // two roots.
            double groundPoint = FindPointWithSign(func, useNegative ? int.MinValue : int.MaxValue, intersectionPoint, useNegative);

            origSolver.topX = useNegative ? int.MinValue : groundPoint;
            origSolver.bottomX = useNegative ? groundPoint : int.MaxValue;
            double roadPoint = origSolver.FindRoot();

            origSolver.topX = Math.Max(intersectionPoint, roadPoint);
            origSolver.bottomX = Math.Min(intersectionPoint, roadPoint);
            double middlePoint = origSolver.FindRoot();

            // Candidates are tried middle first, then the outer root nearer to it. Example: middle
            // 10.0, road 10.3 and intersection 10.1 give [10.0, 10.1, 10.3].
            var toRound = new List<double> { middlePoint, roadPoint, intersectionPoint };
            if (Math.Abs(roadPoint - middlePoint) > Math.Abs(intersectionPoint - middlePoint))
            {
                toRound[1] = intersectionPoint;
                toRound[2] = roadPoint;
            }

            for (int i = 0; i < toRound.Count; i++)
            {
                try
                {
                    // Applies the height rounded to three decimals but returns the unrounded
                    // value. An exception moves on to the next candidate, except on the last,
                    // where the filter lets it propagate.
                    SetY(pointClone, Math.Round(toRound[i], 3), _rs.Road.VerticalAlignment.Curves.ToList(), engineClone);
                    return toRound[i];
                }
                catch when (i != toRound.Count - 1)
                {
                    // Ignored, try next point
                }
            }

            return _point.Y;
        }

        /// <summary>
        /// Probes the quarter points of [x1, x2] and returns the first whose value has the wanted
        /// sign (≤0 for findNegative, ≥0 otherwise). Example: x1 = int.MinValue and x2 = 10 give
        /// probes at −1610612733.5 and −536870904.5. From a range near 2.1e9, it throws after about
        /// 42 halvings, once the width falls under 5e-4.
        /// </summary>
        static double FindPointWithSign(Func<double, double> func, double initial1, double initial2,
            bool findNegative)
        {
            double x1 = initial1, x2 = initial2;

            while (true)
            {
                if (Math.Abs(x1 - x2) < 5e-4)
                    throw new ProjectOperationException("Failed to locate suitable elevation for selected point.");

                double avg = (x1 + x2) / 2;
                double x3 = (x1 + avg) / 2;
                double val1 = func(x3);
                if ((findNegative && val1 <= 0) || (!findNegative && val1 >= 0))
                    return x3;

                double x4 = (x2 + avg) / 2;
                double val2 = func(x4);
                if ((findNegative && val2 <= 0) || (!findNegative && val2 >= 0))
                    return x4;

                // Keeps the half holding the probe nearer the wanted sign: with findNegative, val1
                // < val2 keeps [x1, avg]; otherwise val2 < val1 does.
                bool ascending = (findNegative ? val1 < val2 : val2 < val1);
                if (ascending)
                    x2 = avg;
                else
                    x1 = avg;
            }
        }

        class OtherRoadInfo
        {
            public RoadStringEngine RoadString { get; set; }

            public double Chainage { get; set; }

            /// <summary>
            /// Read from the other road's profile at each access, so it follows that road's current
            /// geometry.
            /// </summary>
            public double IntersectionElevation => RoadString.GetElevation(Chainage);
        }
    }
}
