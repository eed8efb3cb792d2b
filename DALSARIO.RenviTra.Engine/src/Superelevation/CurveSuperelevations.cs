using System;
using System.Collections.Generic;

using DALSARIO.Geometry;
using DALSARIO.Parameters.Road;

namespace DALSARIO.RenviTra.Engine.Superelevation
{
    /// <summary>
    /// Stores a set of <see cref="SuperElevationItem"/> objects for curve superelevation and shoulder superelevation
    /// calculations for one <see cref="IHorzCurve"/> of a <see cref="RoadString"/>
    /// </summary>
    public class CurveSuperelevations
    {
        /// <summary>
        /// One instance holds both carriageway and shoulder superelevation items for a single
        /// horizontal curve. Generate must run before the getters, which return null until then.
        /// </summary>
        private readonly IHorzCurve _curve;
        private readonly double _startChainage;

        //storage for each subsection's superEs, one per side
        private IList<SuperElevationItem> _cwLeft;
        private IList<SuperElevationItem> _cwRight;
        private IList<SuperElevationItem> _shoulderLeft;
        private IList<SuperElevationItem> _shoulderRight;

        /// <summary>
        /// Creates a new curve superelevation set
        /// </summary>
        /// <param name="curve">The <see cref="IHorzCurve"/> from which to gather superelevation data</param>
        /// <param name="startChainage">The chainage the curve begins at</param>
        public CurveSuperelevations(IHorzCurve curve, double startChainage)
        {
            _curve = curve;
            _startChainage = startChainage;
        }

        /// <summary>
        /// Generates the shoulder and cw superelevation sets conforming to the specified parameters
        /// </summary>
        public void Generate(double shoulderXFall,
            ShoulderSuperelevationType highSide,
            ShoulderSuperelevationType lowSide,
            double maxRollover)
        {
            //if curve is invalid (ConstructionLine), no actual cwSuperE data for the
            // cw road, just data for the shoulder and substitute cw
            if (_curve.SuperElevation.Type == SuperelevationValueType.Invalid)
            {
                // All four fields share one empty list, so an invalid curve contributes no items.
                _shoulderLeft = _shoulderRight = _cwLeft = _cwRight = new List<SuperElevationItem>();
                return;
            }

            _cwLeft = GenCW(true);
            _cwRight = GenCW(false);
            _shoulderLeft = GenShoulder(true, shoulderXFall, highSide, lowSide, maxRollover);
            _shoulderRight = GenShoulder(false, shoulderXFall, highSide, lowSide, maxRollover);
        }

        /// <summary>
        /// Returns the generated cw superelevation values for the specified side
        /// </summary>
        public IList<SuperElevationItem> GetCWSuperelevations(bool leftside)
        {
            return leftside ? _cwLeft : _cwRight;
        }

        /// <summary>
        /// Returns the generated shoulder superelevation values for the specified side
        /// </summary>
        public IList<SuperElevationItem> GetShoulderSuperelevations(bool leftside)
        {
            return leftside ? _shoulderLeft : _shoulderRight;
        }

        //Generates the shoulder superelevation output set for the specified side
        private IList<SuperElevationItem> GenShoulder(
            bool leftSide,
            double xFall,
            ShoulderSuperelevationType highSide,
            ShoulderSuperelevationType lowSide,
            double maxRollover)
        {
            var outList = new List<SuperElevationItem>();

            // The side away from the turn direction is the high side.
            bool isHighSide = _curve.IsLeftTurning ^ leftSide;

            //the superE value of the curve
            var superE = leftSide
                ? _curve.SuperElevation.LeftSuperE
                : _curve.SuperElevation.RightSuperE;

            //whether we need a shoulder superE for this side
            bool useProper = false;
            double shoulderSuperE = 0;

            //determine if we need specialized shoulder superelevation handling
            if (isHighSide
                && highSide == ShoulderSuperelevationType.Fixed
                && maxRollover > 0
                && superE >= maxRollover - xFall)
            {
                useProper = true;
                shoulderSuperE = maxRollover;
            }
            else if ((isHighSide && highSide != ShoulderSuperelevationType.Fixed)
                || (!isHighSide && lowSide != ShoulderSuperelevationType.Fixed && superE < -xFall))
            {
                useProper = true;
                shoulderSuperE = 0;
            }

            if (useProper)
            {
                var cwArray = GetCWSuperelevations(leftSide);

                // An empty list is returned when GenCW produced nothing for this side.
                if (cwArray.Count == 0) return outList;

                //single ended
                if (cwArray.Count == 2)
                {
                    var line = new LineD(cwArray[0].ToPointD(), cwArray[1].ToPointD());
                    // This is the fraction along the carriageway transition where its
                    // superelevation equals shoulderSuperE - xFall. For example, from -0.03 to
                    // 0.06 with target -0.02, (0.01) / 0.09 = 0.111.
                    var point = line.Interpolate((shoulderSuperE - xFall - cwArray[0].SuperE) / (cwArray[1].SuperE - cwArray[0].SuperE));

                    // The full-superelevation point keeps its chainage and the interpolated point
                    // takes the crossfall, whichever end of the curve the transition is at.
                    if (cwArray[0].Type == SuperEType.FullSuperE)
                    {
                        outList.Add(new SuperElevationItem(cwArray[0].Chainage, cwArray[0].SuperE - shoulderSuperE, cwArray[0].Type, _curve.Mark));
                        outList.Add(new SuperElevationItem(point.X, -xFall, cwArray[1].Type, _curve.Mark));
                    }
                    else
                    {
                        outList.Add(new SuperElevationItem(point.X, -xFall, cwArray[0].Type, _curve.Mark));
                        outList.Add(new SuperElevationItem(cwArray[1].Chainage, cwArray[1].SuperE - shoulderSuperE, cwArray[1].Type, _curve.Mark));
                    }
                }
                //double ended
                else
                {
                    var line1 = new LineD(cwArray[0].ToPointD(), cwArray[1].ToPointD());
                    var point1 = line1.Interpolate((shoulderSuperE - xFall - cwArray[0].SuperE) / (cwArray[1].SuperE - cwArray[0].SuperE));
                    var line2 = new LineD(cwArray[2].ToPointD(), cwArray[3].ToPointD());
                    var point2 = line2.Interpolate((shoulderSuperE - xFall - cwArray[2].SuperE) / (cwArray[3].SuperE - cwArray[2].SuperE));

                    outList.Add(new SuperElevationItem(point1.X, -xFall, cwArray[0].Type, _curve.Mark));
                    outList.Add(new SuperElevationItem(cwArray[1].Chainage, cwArray[1].SuperE - shoulderSuperE, cwArray[1].Type, _curve.Mark));
                    outList.Add(new SuperElevationItem(cwArray[2].Chainage, cwArray[2].SuperE - shoulderSuperE, cwArray[2].Type, _curve.Mark));
                    outList.Add(new SuperElevationItem(point2.X, -xFall, cwArray[3].Type, _curve.Mark));
                }
            }

            return outList;
        }

        //Generates the cw superelevation set for the application on the specified side
        private IList<SuperElevationItem> GenCW(bool leftSide)
        {
            var res = new List<SuperElevationItem>();

            //the designed superE for the transition
            var superE = leftSide
                ? _curve.SuperElevation.LeftSuperE
                : _curve.SuperElevation.RightSuperE;

            //infall handling
            double xFall = GetXFall(_curve.LineIn, leftSide);
            // Entry transition: normal crossfall `off` before the curve start and full
            // superelevation `on` after it.
            AddForTransition(_curve, xFall, superE, _curve.SpiralLengthIn, (double on, double off) =>
            {
                res.Add(new SuperElevationItem(_startChainage - off, xFall, SuperEType.NC, _curve.Mark));
                res.Add(new SuperElevationItem(_startChainage + on, superE, SuperEType.FullSuperE, _curve.Mark));
            });

            //outfall handling
            xFall = GetXFall(_curve.LineOut, leftSide);
            // Exit transition, mirrored about the curve end.
            AddForTransition(_curve, xFall, superE, _curve.SpiralLengthOut, (double on, double off) =>
            {
                res.Add(new SuperElevationItem(
                    _startChainage + _curve.Length - on, superE, SuperEType.FullSuperE, _curve.Mark));
                res.Add(new SuperElevationItem(
                    _startChainage + _curve.Length + off, xFall, SuperEType.NC, _curve.Mark));
            });

            return res;
        }

        private void AddForTransition(IHorzCurve curve, double xFall, double superE, double spiralLength, Action<double,double> AddAction)
        {
            //if constant superE, nothing but end points are needed
            if (xFall == superE) return;

            //otherwise calculate what we need

            double onCurve, offCurve;
            if (spiralLength > 0)
            {
                // With a spiral, the whole runoff lies on the spiral and the runout is scaled from
                // it.
                onCurve = spiralLength;
                offCurve = GetRunoutLength(xFall, superE, onCurve);
            }
            else
            {
                var allLength = curve.ComputeTransitionLength(xFall - superE);
                // Without a spiral, RunoffLengthRatio is the percentage of the superelevation
                // length placed off the curve.
                onCurve = curve.ComputeTransitionLength(superE) * (1 - RoadString.RunoffLengthRatio / 100);
                offCurve = allLength - onCurve;
            }

            AddAction.Invoke(onCurve, offCurve);
        }

        private static double GetXFall(ConstructionLine line, bool leftSide)
        {
            return leftSide ? line.CrossfallRateLeft : line.CrossfallRateRight;
        }

        /// <summary>
        /// Calculates the runout (off curve) lenght given both crossfalls and the runoff (on curve) length
        /// </summary>
        public static double GetRunoutLength(double eNC, double e, double runoffLength)
        {
            // Returns 0 when e is 0, which avoids dividing by zero.
            if (e == 0) return 0;
            // Runout length is proportional to the change in slope. For example, eNC -0.03, e 0.06
            // and runoff 60 give 0.09 * 60 / 0.06 - 60 = 30.
            return Math.Abs(e - eNC)*(runoffLength/Math.Abs(e)) - runoffLength;
        }
    }
}
