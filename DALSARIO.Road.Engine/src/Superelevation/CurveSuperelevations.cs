/*
 * Builds superelevation profiles for one horizontal curve: for each side, one list of
 * chainage/superelevation points for the carriageway and one for the shoulder. Generate must run
 * before the getters are read, and it builds both carriageway lists first because the shoulder
 * generator reads them back through GetCWSuperelevations. Carriageway points come from either an
 * automatic or a manual run-off/run-out rule. That rule is applied once to the entry spiral and
 * once to the exit spiral, with chainages measured from the start chainage given at construction.
 * Shoulder points are derived from the carriageway points only when a rollover case applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;

namespace DALSARIO.Road.Engine.Superelevation
{
    public class CurveSuperelevations
    {
        private readonly HorzCurveEngine _curve;
        /// <summary>
        /// Chainage where the curve begins; entry ramp points are placed around it, and exit ramp
        /// points around it plus the curve length.
        /// </summary>
        private readonly double _startChainage;

        /// <summary>
        /// Filled only by Generate and null before that, so the getters return null if they are
        /// called first.
        /// </summary>
        private IList<SuperElevationItem> _cwLeft;
        private IList<SuperElevationItem> _cwRight;
        private IList<SuperElevationItem> _shoulderLeft;
        private IList<SuperElevationItem> _shoulderRight;
        /// <summary>
        /// Supplies the run-out calculation method and the run-off fractions on the curve and on
        /// the tangent.
        /// </summary>
        private readonly HorizontalAlignmentParams _horzParams;

        public CurveSuperelevations(HorizontalAlignmentParams horzParams, HorzCurveEngine curve, double startChainage)
        {
            _horzParams = horzParams;
            _curve = curve;
            _startChainage = startChainage;
        }

        /// <summary>
        /// The high-side and low-side shoulder types and maxRollover apply to both sides; each
        /// side's shoulder picks which of them applies from its own fall and superelevation.
        /// </summary>
        public void Generate(double shoulderXLeftFall, double shoulderXRightFall, 
            ShoulderSuperelevationType highSide,
            ShoulderSuperelevationType lowSide,
            double maxRollover)
        {
            // With an Invalid superelevation all four fields are set to one shared empty list
            // instance, so the getters return the same object.
            if (_curve.Superelevation.Type == SuperelevationValueType.Invalid)
            {
                _cwRight = _cwLeft = _shoulderLeft = _shoulderRight = new List<SuperElevationItem>();
                return;
            }

            // The carriageway lists must be built before GenShoulder runs, because it reads them
            // through GetCWSuperelevations.
            _cwLeft = GenCW(true);
            _cwRight = GenCW(false);

            _shoulderLeft = GenShoulder(true, shoulderXLeftFall, highSide, lowSide, maxRollover);
            _shoulderRight = GenShoulder(false, shoulderXRightFall, highSide, lowSide, maxRollover);
        }

        /// <summary>
        /// Returns the list built by the last Generate call itself, not a copy.
        /// </summary>
        public IList<SuperElevationItem> GetCWSuperelevations(bool leftside)
        {
            return leftside ? _cwLeft : _cwRight;
        }

        public IList<SuperElevationItem> GetShoulderSuperelevations(bool leftside)
        {
            return leftside ? _shoulderLeft : _shoulderRight;
        }


        /// <summary>
        /// Returns an empty list unless a rollover case applies. Otherwise it places shoulder
        /// points on the carriageway ramps: -xFall where the shoulder leaves its own fall, and
        /// superE minus rolloverValue at the full-superelevation points.
        /// </summary>
        private IList<SuperElevationItem> GenShoulder(bool leftSide,
            double xFall,
            ShoulderSuperelevationType highSide,
            ShoulderSuperelevationType lowSide,
            double maxRollover)
        {
            IList<SuperElevationItem> resulting = new List<SuperElevationItem>();
            // The XOR is true for the right side of a left-turning curve and for the left side of
            // a right-turning one; that side is treated as the high side.
            bool isHighSide = _curve.IsLeftTurning ^ leftSide;
            var superE = leftSide ? _curve.Superelevation.LeftSuperE : _curve.Superelevation.RightSuperE;
            var rollover = false;
            double rolloverValue = 0;
            // A high side that follows the carriageway rolls over only once superE reaches
            // maxRollover - xFall. For example, maxRollover 0.07 and xFall 0.02 need a superE of
            // at least 0.05. A zero or negative maxRollover turns this case off.
            if (isHighSide && highSide == ShoulderSuperelevationType.FollowCarriageway
                && maxRollover > 0 && superE >= maxRollover- xFall)
            {
                rollover = true;
                rolloverValue = maxRollover;
            }
            else if (((isHighSide && highSide != ShoulderSuperelevationType.FollowCarriageway)
                || (!isHighSide && lowSide != ShoulderSuperelevationType.FollowCarriageway
                && superE<-xFall)))
            {
                rollover = true;
                rolloverValue = 0;
            }
            if(rollover)
            {
               
                // Only the XFall and MaxRollover points are kept, giving two points per ramp: two
                // for a single ramp, four for entry then exit.
                var cw =GetCWSuperelevations(leftSide).Where(cc => cc.Type != SuperEType.Level && cc.Type != SuperEType.Transition).ToList();
                switch (cw.Count)
                {
                    case 0:
                        return resulting;
                    // A single ramp's order tells which ramp it is: MaxRollover first means the
                    // exit ramp, so the interpolated -xFall point goes on the XFall end.
                    case 2:
                        {
                            var line = new LineD(cw[0].ToPointD(), cw[1].ToPointD());
                            // The fraction is where rolloverValue - xFall lies between the two
                            // carriageway values. For example, ends of 0.02 and 0.06 with
                            // rolloverValue 0.07 and xFall 0.02 give (0.07-0.02-0.02)/0.04 = 0.75.
                            var newChainagePoint = line.Interpolate((rolloverValue - xFall - cw[0].SuperE) / (cw[1].SuperE - cw[0].SuperE));
                            if (cw[0].Type == SuperEType.MaxRollover)
                            {
                                resulting.Add(new SuperElevationItem(cw[0].Chainage, cw[0].SuperE - rolloverValue, cw[0].Type,
                                    _curve));
                                resulting.Add(new SuperElevationItem(newChainagePoint.X, -xFall, cw[1].Type, _curve));
                            }
                            else
                            {
                                resulting.Add(new SuperElevationItem(newChainagePoint.X, -xFall, cw[0].Type,
                                    _curve));
                                resulting.Add(new SuperElevationItem(cw[1].Chainage, cw[1].SuperE - rolloverValue, cw[1].Type, _curve));
                            }
                        }
                        break;
                    // Indexes 0 and 1 are the entry ramp (XFall, then MaxRollover), and indexes 2
                    // and 3 are the exit ramp (MaxRollover, then XFall), as GenCW adds them.
                    default:
                        {
                            var lineA = new LineD(cw[0].ToPointD(), cw[1].ToPointD());

                            // When both ends have the same superelevation the interpolation would
                            // divide by zero, so the ramp's XFall end is used: the start here, the
                            // end on the exit ramp.
                            var newChainagePoint = cw[1].SuperE == cw[0].SuperE
                                ? lineA.StartPoint
                                : lineA.Interpolate((rolloverValue - xFall - cw[0].SuperE) / (cw[1].SuperE - cw[0].SuperE));

                            var lineB = new LineD(cw[2].ToPointD(), cw[3].ToPointD());
                            var newChainagePointB = cw[3].SuperE == cw[2].SuperE
                                ? lineB.EndPoint
                                : lineB.Interpolate((rolloverValue - xFall - cw[2].SuperE) / (cw[3].SuperE - cw[2].SuperE));



                            // The shoulder leaves -xFall at the interpolated entry chainage and
                            // returns to it at the interpolated exit chainage. Between those
                            // points it stays rolloverValue below the carriageway superelevation.
                            resulting.Add(new SuperElevationItem(newChainagePoint.X, -xFall, cw[0].Type,
                                _curve));
                            
                            resulting.Add(new SuperElevationItem(cw[1].Chainage, cw[1].SuperE - rolloverValue, cw[1].Type, _curve));
                            resulting.Add(new SuperElevationItem(cw[2].Chainage, cw[2].SuperE - rolloverValue, cw[2].Type, _curve));
                            
                            resulting.Add(new SuperElevationItem(newChainagePointB.X, -xFall, cw[3].Type,
                                _curve));
                        }
                        break;
                }
            }
            return resulting;
        }

        /// <summary>
        /// Entry ramp points are added before exit ramp points. Each ramp has an XFall point
        /// carrying the tangent crossfall at its tangent end and a MaxRollover point carrying
        /// superE at its curve end.
        /// </summary>
        private IList<SuperElevationItem> GenCW(bool leftSide)
        {
            IList<SuperElevationItem> res = new List<SuperElevationItem>();
            var superE = leftSide ? _curve.Superelevation.LeftSuperE : _curve.Superelevation.RightSuperE;
            // Same high-side rule as GenShoulder: the XOR picks the side on the outside of the
            // turn.
            var highSide = _curve.IsLeftTurning ^ leftSide;
            
            if (_horzParams.RunOutCalculation == RunOutCalculationMethod.AutoCalculate)
            {
                TransitionAutoCalculate(leftSide, superE, res);
            }
            else
            {
                if (highSide)
                {
                    // The entry ramp uses the incoming tangent's crossfall, and the exit ramp uses
                    // the outgoing tangent's.
                    var xFall = GetXFall(_curve.LineIn, leftSide);
                    AddForTransitionManualCalculate_HighSide(xFall, superE, _curve.SpiralIn,
                        (runoffLength, runoutLength) =>
                        {
                            // Run-out reaches back along the tangent from the curve start, and
                            // run-off reaches forward onto the curve.
                            var startPoint = _startChainage - runoutLength;
                            var endPoint = _startChainage + runoffLength;
                            res.Add(new SuperElevationItem(startPoint, xFall, SuperEType.XFall, _curve));
                            // The Transition point sits at -xFall, 2 × UserDefinedRunoutLength
                            // past the ramp start. With a tangent length of 62 and
                            // UserDefinedRunoutLength 20, it lands 22 before the curve start.
                            res.Add(new SuperElevationItem(startPoint + 2 * _curve.SpiralIn.UserDefinedRunoutLength, -xFall,
                                SuperEType.Transition, _curve));
                            res.Add(new SuperElevationItem(endPoint, superE, SuperEType.MaxRollover, _curve));
                        });

                    xFall = GetXFall(_curve.LineOut, leftSide);
                    AddForTransitionManualCalculate_HighSide(xFall, superE, _curve.SpiralOut,
                        (runoffLength, runoutLength) =>
                        {
                            // The exit ramp mirrors the entry ramp, measured from the curve end at
                            // _startChainage + _curve.Length.
                            var startPoint = _startChainage + _curve.Length - runoffLength;
                            var endPoint = _startChainage + _curve.Length + runoutLength;
                            res.Add(new SuperElevationItem(startPoint, superE, SuperEType.MaxRollover, _curve));
                            res.Add(new SuperElevationItem(endPoint - 2 * _curve.SpiralOut.UserDefinedRunoutLength, -xFall,
                                SuperEType.Transition, _curve));
                            res.Add(new SuperElevationItem(endPoint, xFall, SuperEType.XFall, _curve));
                        });
                }
                else
                {
                    var xFall = GetXFall(_curve.LineIn, leftSide);
                    // The low side gets no Transition point, so its carriageway line runs straight
                    // from xFall to superE.
                    AddForTransitionManualCalculate_LowSide(xFall, superE, _curve.SpiralIn,
                        (runoffLength, runoutLength) =>
                        {
                            var startPoint = _startChainage - runoutLength;
                            var endPoint = _startChainage + runoffLength;
                            res.Add(new SuperElevationItem(startPoint, xFall, SuperEType.XFall, _curve));
                            res.Add(new SuperElevationItem(endPoint, superE, SuperEType.MaxRollover, _curve));
                        });

                    xFall = GetXFall(_curve.LineOut, leftSide);
                    AddForTransitionManualCalculate_LowSide(xFall, superE, _curve.SpiralOut,
                        (runoffLength, runoutLength) =>
                        {
                            var startPoint = _startChainage + _curve.Length - runoffLength;
                            var endPoint = _startChainage + _curve.Length + runoutLength;
                            res.Add(new SuperElevationItem(startPoint, superE, SuperEType.MaxRollover, _curve));
                            res.Add(new SuperElevationItem(endPoint, xFall, SuperEType.XFall, _curve));
                        });
                }
            }

            return res;
        }

        /// <summary>
        /// Auto mode treats both sides alike, with two points per ramp and no Transition point.
        /// </summary>
        private void TransitionAutoCalculate(bool leftSide, double superE, IList<SuperElevationItem> res)
        {
            var xFall = GetXFall(_curve.LineIn, leftSide);
            AddForTransitionAutoCalculate(_curve, xFall, superE, _curve.SpiralIn, (runoffLength, runoutLength) =>
            {
                var startPoint = _startChainage - runoutLength;
                var endPoint = _startChainage + runoffLength;
                res.Add(new SuperElevationItem(startPoint, xFall, SuperEType.XFall, _curve));
                res.Add(new SuperElevationItem(endPoint, superE, SuperEType.MaxRollover, _curve));
            });
            xFall = GetXFall(_curve.LineOut, leftSide);
            AddForTransitionAutoCalculate(_curve, xFall, superE, _curve.SpiralOut, (runoffLength, runoutLength) =>
            {
                var startPoint = _startChainage + _curve.Length - runoffLength;
                var endPoint = _startChainage + _curve.Length + runoutLength;
                res.Add(new SuperElevationItem(startPoint, superE, SuperEType.MaxRollover, _curve));
                res.Add(new SuperElevationItem(endPoint, xFall, SuperEType.XFall, _curve));
            });
        }

        /// <summary>
        /// On a spiral, run-off is the spiral's own RunoffLength. Otherwise it is the curve's
        /// transition length for superE times the on-curve fraction.
        /// </summary>
        private void AddForTransitionAutoCalculate(HorzCurveEngine curve, double xFall, double superE, HorzSpiralEngine horzSpiral,
            System.Action<double, double> addAction)
        {
            var runoffLength = horzSpiral.CurveType == HorizontalCurveType.Spiral
                ? horzSpiral.RunoffLength
                : curve.ComputeTransitionLength(superE) * _horzParams.RunoffOnCurveFraction;

            var runoutLength = CalculateRunOutLength(curve, xFall, superE, horzSpiral, runoffLength);

            addAction(runoffLength, runoutLength);
        }

        /// <summary>
        /// For a spiral the run-out is passed negated. The lambda's start - runoutLength therefore
        /// moves the XFall point toward the curve by UserDefinedRunoutLength.
        /// </summary>
        private void AddForTransitionManualCalculate_LowSide(double xFall, double superE, HorzSpiralEngine horzSpiral,
            System.Action<double, double> addAction)
        {
            if (horzSpiral.CurveType == HorizontalCurveType.Spiral)
            {
                addAction(horzSpiral.RunoffLength, -horzSpiral.UserDefinedRunoutLength);
            }
            else
            {
                // Run-off scales UserDefinedRunoutLength by superE/xFall. For example, superE
                // 0.06, xFall 0.02 and length 20 give 60; fractions of 0.3 and 0.7 then give 18 on
                // the curve and 42 - 20 = 22 on the tangent.
                var runoffLength = Math.Abs(superE / xFall) * horzSpiral.UserDefinedRunoutLength;
                var actualRunoffOnCurveLength = runoffLength * _horzParams.RunoffOnCurveFraction;
                var actualRunoffOnTangentLength = runoffLength * _horzParams.RunoffOnTangentFraction - horzSpiral.UserDefinedRunoutLength;
                addAction(actualRunoffOnCurveLength, actualRunoffOnTangentLength);
            }
        }

        /// <summary>
        /// Unlike the low side, UserDefinedRunoutLength is added to the tangent length rather than
        /// subtracted, so the same numbers give 42 + 20 = 62.
        /// </summary>
        private void AddForTransitionManualCalculate_HighSide(double xFall, double superE, HorzSpiralEngine horzSpiral, System.Action<double, double> addAction)
        {
            // When the crossfall already equals superE the lambda is never called, so this ramp
            // adds no points.
            if (xFall == superE) return;

            if (horzSpiral.CurveType == HorizontalCurveType.Spiral)
            {
                addAction(horzSpiral.RunoffLength, horzSpiral.UserDefinedRunoutLength);
            }
            else
            {

                var runoffLength = Math.Abs(superE / xFall) * horzSpiral.UserDefinedRunoutLength;

                var actualRunoffOnCurveLength = runoffLength * _horzParams.RunoffOnCurveFraction;
                var actualRunoffOnTangentLength = runoffLength * _horzParams.RunoffOnTangentFraction +
                                                        horzSpiral.UserDefinedRunoutLength;

                addAction(actualRunoffOnCurveLength, actualRunoffOnTangentLength);
            }
        }
        
        /// <summary>
        /// For a spiral the run-out is derived from the run-off. Otherwise it is the transition
        /// length for xFall - superE, less the run-off.
        /// </summary>
        private double CalculateRunOutLength(HorzCurveEngine curve, 
            double xFall, 
            double superE, 
            HorzSpiralEngine horzSpiral,
            double runoffLength)
        {
            var runoutLength = horzSpiral.CurveType ==
                HorizontalCurveType.Spiral
                ? GetRunOutLength(xFall, superE, runoffLength)
                : curve.ComputeTransitionLength(xFall - superE) - runoffLength;
            return runoutLength;
        }

        /// <summary>
        /// Reads the tangent's crossfall for the requested side.
        /// </summary>
        private static double GetXFall(HorzLineEngine line, bool leftSide)
        {
            return leftSide ? line.Data.Crossfall.Left : line.Data.Crossfall.Right;
        }

        /// <summary>
        /// Scales the run-off by the change from eNC to e relative to e, then subtracts the
        /// run-off. For example, e 0.06, eNC -0.02 and run-off 60 give 0.08 × 1000 - 60 = 20. A
        /// zero e returns 0 instead of dividing by zero.
        /// </summary>
        private static double GetRunOutLength(double eNC, double e, double runoffLength)
        {
            if (e == 0)
                return 0;
            return Math.Abs(e - eNC)*(runoffLength/Math.Abs(e)) - runoffLength;
        }
    }
}
