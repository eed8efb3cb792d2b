using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Parameters.Road;

namespace DALSARIO.RenviTra.Engine.Superelevation
{
    /// <summary>
    /// Generates a set of superelevation and shoulder curve slope data for the specified
    /// <see cref="RoadString"/> using the specified parameters;
    /// Includes independent values for each left/right road (with the right values
    /// being null if <see cref="RoadString.IsSingleEnded"/> (see <see cref="RoadString.GetLaneCount()"/>)
    /// </summary>
    public class SuperEGenerator : ISuperEGenerator
    {
        //SHOULDER SUPEREKEYS
        //3 different values to determine handling:
        //
        //1). HighSide: Crossfall to Full & Normal / Flatten On Steep
        //2). LowSide: Crossfall to Full / Normal
        //3). MaxRollover: Used for HighSide: Flatten On Steep; both in percent;
        //   max outside slope for the special type listed please see calculator standard,

        readonly ShoulderSuperelevationType _highShoulderCalculation;
        readonly ShoulderSuperelevationType _lowShoulderCalculation;
        readonly double _maxRollover;

        /// <summary>
        /// Creates a new superelevation generator set with the specified parameters
        /// </summary>
        public SuperEGenerator(
            ShoulderSuperelevationType highSide,
            ShoulderSuperelevationType lowSide,
            double maxRollover)
        {
            _highShoulderCalculation = highSide;
            _lowShoulderCalculation = lowSide;
            // Stored as a decimal so it is in the same units as the curve superelevation values.
            _maxRollover = maxRollover / 100; //convert from percent to decimal
        }

        /// <summary>
        /// Generates a set of superelevation and shoulder slope data for the specified
        /// <see cref="RoadString"/>
        /// </summary>
        public SuperEOutputs Generate(RoadString rs)
        {
            // With no horizontal lines, both sides are left null.
            if (!rs.HorzLines.Any()) return new SuperEOutputs();

            //determine if left/right roads exist for the roadstring
            bool hasLeftSide, hasRightSide;
            rs.HasRoadOffsets(out hasLeftSide, out hasRightSide);

            //load data into an object for easy handling from the source roadstring
            Dictionary<IHorzCurve, CurveSuperelevations> curveData = LoadCurves(rs);

            //setup the output objects
            var res = new SuperEOutputs();

            if (hasLeftSide) res.LeftSide = GetOutput(rs, curveData, true);
            if (hasRightSide) res.RightSide = GetOutput(rs, curveData, false);
            

            return res;
        }

        #region generator helper methods

        //creates a curve data object for all the horzcurves
        Dictionary<IHorzCurve, CurveSuperelevations> LoadCurves(IRoadString rs)
        {
            var dict = new Dictionary<IHorzCurve, CurveSuperelevations>();

            // For a closed string, chainage starts negative by the last curve's exit tangent so
            // that the first curve wraps over zero.
            double startChainage = rs.IsClosed
                ? -rs.HorzCurves.Last().TangentLengthOut
                : 0;
            foreach (var curve in rs.HorzCurves)
            {
                // Advances to the start of this curve: the incoming line minus the part of it
                // taken up by the tangent.
                startChainage += curve.LineIn.Length - curve.TangentLengthIn;
            
                var set = new CurveSuperelevations(curve, startChainage);
                set.Generate(rs.ShoulderCrossSlope, _highShoulderCalculation, _lowShoulderCalculation, _maxRollover);

                dict.Add(curve, set);

                startChainage += curve.Length - curve.TangentLengthOut;
            }

            return dict;
        }

        //converts the road data into an output data set
        SuperEOutput GetOutput(
            IRoadString rs,
            Dictionary<IHorzCurve, CurveSuperelevations> curveData,
            bool leftSide)
        {
            //tracking collections for each major item
            var carriageway = new List<SuperElevationItem>();
            var shoulder = new List<SuperElevationItem>();

            //local variables
            double shoulderSuperE = -rs.ShoulderCrossSlope;
            double xFall = GetXFall(rs.HorzLines.First(), leftSide);

            //add initial values if needed
            if (!rs.IsClosed)
            {
                carriageway.Add(new SuperElevationItem(0, xFall, SuperEType.NC));
                shoulder.Add(new SuperElevationItem(0, shoulderSuperE, SuperEType.NC));
            }

            //main items
            foreach (var curve in rs.HorzCurves)
            {
                var curveSet = curveData[curve];
                carriageway.AddRange(curveSet.GetCWSuperelevations(leftSide));
                shoulder.AddRange(curveSet.GetShoulderSuperelevations(leftSide));
            }

            //add on ending values if needed
            double length = rs.GetLength();
            xFall = GetXFall(rs.HorzLines.Last(), leftSide);
            if (!rs.IsClosed)
            {
                carriageway.Add(new SuperElevationItem(length, xFall, SuperEType.NC));
                shoulder.Add(new SuperElevationItem(length, shoulderSuperE, SuperEType.NC));
            }

            //trim raw data
            var rawCW = TrimSuperEItems(carriageway, length);
            var rawShoulder = TrimSuperEItems(shoulder, length);

            //return the finalized output
            return new SuperEOutput()
            {
                [SuperEEntries.CarriageWay] = rawCW,
                [SuperEEntries.Shoulder] = rawShoulder
            };
        }

        //gets either left/right xfall for the construction line
        double GetXFall(ConstructionLine line, bool leftSide)
        {
            return leftSide ? line.CrossfallRateLeft : line.CrossfallRateRight;
        }

        //removes excess data points from the superE set
        IList<SuperElevationItem> TrimSuperEItems(IList<SuperElevationItem> rawItems, double length)
        {
            IList<SuperElevationItem> results = new List<SuperElevationItem>();

            //if no data, return empty
            if (!rawItems.Any()) return results;

            var firstSuperE = rawItems.First();
            var lastSuperE = rawItems.Last();

            // The first and last items are not scanned here; they are reinserted after trimming
            // when needed.
            for (int i = 1; i < rawItems.Count - 1; i++)
            {
                // A falling chainage means the transitions of adjacent curves overlap. The pair is
                // replaced by the intersection of the two transition lines.
                if (rawItems[i].Chainage > rawItems[i + 1].Chainage)
                {
                    if (i + 2 < rawItems.Count)
                    {
                        var line1 = new LineD(rawItems.First().ToPointD(), rawItems[i].ToPointD());
                        if (results.Any())
                        {
                            line1 = new LineD(results.Last().ToPointD(), rawItems[i].ToPointD());
                        }
                        var line2 = new LineD(rawItems[i + 1].ToPointD(), rawItems[i + 2].ToPointD());

                        PointD intPt = new PointD();
                        if (line1.Intersect(line2, out intPt))
                        {
                            if (intPt.X.IsWithinRange(line1.StartPoint.X, line1.EndPoint.X))
                            {
                                // Y is divided by 1000 to undo the scale that ToPointD applies,
                                // the same as in TrimPoint.
                                results.Add(new SuperElevationItem(
                                    intPt.X, intPt.Y / 1000, rawItems[i + 1].Type, rawItems[i + 1].CurveMark));
                            }
                        }
                        // Skips i+1 because it was consumed by the intersection.
                        i++;
                    }
                    else
                    {
                        results.Add(rawItems[i]);
                    }
                }
                else if (rawItems[i].Chainage == rawItems[i + 1].Chainage)
                {
                    //handle completely duplicate transition endpoints from adjacent curves
                    if (rawItems[i].SuperE > rawItems[i + 1].SuperE)
                    {
                        results.Add(rawItems[i]);
                    }
                    else
                    {
                        results.Add(rawItems[i + 1]);
                    }
                    i++;
                }
                else
                {
                    results.Add(rawItems[i]);
                }
            }

            //see if any data exists
            if (results.Any())
            {
                //trim ends can produce null outputs
                results = TrimEnds(results, length);

                // Endpoints removed by the scan are restored so that the set still covers 0 to
                // length.
                if (results.First().Chainage > 0) results.Insert(0, firstSuperE);
                if (results.Last().Chainage < length) results.Add(lastSuperE);
            }
            else if (rawItems.Any())
            {
                results.Add(firstSuperE);
                results.Add(lastSuperE);
            }

            return results;
        }

        //removes data points outside the bounds of the selected area of the curve
        IList<SuperElevationItem> TrimEnds(IList<SuperElevationItem> input, double chainage)
        {
            //a function that will tell us whether or not an item should be trimmed off
            Predicate<double> shouldTrim = d =>
            {
                return (d < 0 || d > chainage);
            };

            // Items outside 0 to length are removed from the front, then from the back, always
            // leaving at least two.
            var results = RemoveExcessItems(input, shouldTrim, 1, 1);
            results = RemoveExcessItems(results, shouldTrim, results.Count - 2, -1);

            //handle the cutoff on the new ends
            if (input.First().Chainage < 0) TrimPoint(results[0], results[1], true, 0);
            if (input.Last().Chainage > chainage) TrimPoint(results[results.Count - 2], results[results.Count - 1],
                false, chainage);

            return results;
        }

        //trims off 'excess' items
        IList<SuperElevationItem> RemoveExcessItems(
            IList<SuperElevationItem> input, Predicate<double> shouldTrim, int start, int direction)
        {
            List<SuperElevationItem> results = new List<SuperElevationItem>(input);
            int i = start;
            // The Count > 2 limit keeps a segment available for TrimPoint.
            while (shouldTrim.Invoke(input[i].Chainage) && results.Count > 2)
            {
                results.RemoveAt(start - direction);
                i += direction;
                if (direction < 0) start += direction;
            }
            return results;
        }

        //takes the two items and trims them creates a new point between the two to insert at the 
        //specified trimChainage (either first or second item included in the trim, but not both)
        void TrimPoint(SuperElevationItem first, SuperElevationItem second, bool trimFirst, double trimChainage)
        {
            var line = new LineD(first.ToPointD(), second.ToPointD());
            // This is the fraction of the segment at trimChainage. For example, chainage -10 to 30
            // trimmed at 0 gives 0.25.
            var newPoint = line.Interpolate((trimChainage - line.StartPoint.X) / (line.EndPoint.X - line.StartPoint.X));

            var trim = trimFirst ? first : second;
            trim.Chainage = newPoint.X;
            trim.SuperE = newPoint.Y / 1000;
        }

        #endregion
    }
}
