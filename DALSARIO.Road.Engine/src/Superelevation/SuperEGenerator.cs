/*
 * Builds carriageway and shoulder superelevation profiles along a road string's horizontal
 * alignment, one for each side that has road offsets. Generate computes a CurveSuperelevations
 * object for every curve at that curve's start chainage, and GetOutput strings their items
 * together for each side. For open alignments, GetOutput also adds normal-crossfall items from the
 * first and last lines at chainage 0 and at the total length. Unless trimming is turned off,
 * TrimSuperEItems then resolves items whose chainages overlap or run backwards. It also clips the
 * list to the range 0 to the total length through TrimEnds, RemoveExcessItems and TrimPoint.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;

namespace DALSARIO.Road.Engine.Superelevation
{
    public class SuperEGenerator
    {
        /// <summary>
        /// Shoulder calculation types for the high and low sides, copied from the superelevation
        /// parameters and passed unchanged to every curve.
        /// </summary>
        private readonly ShoulderSuperelevationType _highShoulderCalculation;
        private readonly ShoulderSuperelevationType _lowShoulderCalculation;
        private readonly HorizontalAlignmentParams _horzParams;
        private readonly SuperelevationParams SuperEParams;

        /// <summary>
        /// Maximum rollover divided by 100 in the constructor, so a parameter of 8 is stored as
        /// 0.08.
        /// </summary>
        private readonly double _maxRollover;

        public SuperEGenerator(HorizontalAlignmentParams horzParams, SuperelevationParams superEParams)
        {
            _horzParams = horzParams;
            SuperEParams = superEParams;
            _highShoulderCalculation = SuperEParams.HighSideSupereType;
            _lowShoulderCalculation = SuperEParams.LowSideSupereType;
            _maxRollover = SuperEParams.MaxRollover / 100.0;
        }

        /// <summary>
        /// Returns empty outputs when the alignment has no lines. Otherwise the curve data is
        /// computed once and shared by both sides, and a side stays unset when the road has no
        /// offsets on it.
        /// </summary>
        public SuperEOutputs Generate(Engine.EntityEngines.RoadStringEngine rs, bool trim = true)
        {
            if (!rs.HorizontalAlignment.Lines.Any())
                return new SuperEOutputs();

            bool left = false, right = false;
            rs.Road.HasRoadOffsets(out left, out right);
            var curveSeData = LoadCurves(rs);
            var outputs = new SuperEOutputs();
            if (left)
            {
                outputs.LeftSide = GetOutput(rs, curveSeData, true, trim);
            }
            if (right)
            {
                outputs.RightSide = GetOutput(rs, curveSeData, false, trim);
            }

            return outputs;
        }

        private Dictionary<HorzCurveEngine, CurveSuperelevations> LoadCurves(RoadStringEngine rs)
        {
            var curveData = new Dictionary<HorzCurveEngine, CurveSuperelevations>();
            // Running chainage of each curve's start; for a closed alignment it begins negative,
            // at minus the last curve's out tangent length.
            var chainage = rs.HorizontalAlignment.IsClosed ? -rs.HorizontalAlignment.Curves.Last().TangentLengthOut : 0;

            foreach (var curve in rs.HorizontalAlignment.Curves)
            {
                // Moves to the curve start. For example, on an open alignment a line of 100 with
                // tangent in 30 gives 70; a curve of 50 with tangent out 30 leaves 90; a next line
                // of 200 with tangent in 40 then puts the next curve at 250.
                chainage += curve.LineIn.Length - curve.TangentLengthIn;
                var sem = new CurveSuperelevations(_horzParams, curve, chainage);

                // The same shoulder crossfall is passed for both the high and the low side.
                sem.Generate(rs.Road.SuperelevationProperties.ShoulderCrossfall,
                    rs.Road.SuperelevationProperties.ShoulderCrossfall, _highShoulderCalculation, _lowShoulderCalculation,
                    _maxRollover);

                // Keyed by curve engine instance, so GetOutput must look up the same curve objects
                // from the alignment.
                curveData.Add(curve, sem);

                chainage += curve.Length - curve.TangentLengthOut;
            }

            return curveData;
        }

        private SuperEOutput GetOutput(RoadStringEngine rs, Dictionary<HorzCurveEngine, CurveSuperelevations> curveData, bool leftSide, bool trim)
        {
            var outputD = new List<SuperElevationItem>();
            var outputShoulder = new List<SuperElevationItem>();

            // Shoulder end items use the road shoulder crossfall with its sign flipped.
            var shoulderSE = -rs.Road.SuperelevationProperties.ShoulderCrossfall;
            var startSE = GetXFall(rs.HorizontalAlignment.Lines.First(), leftSide);

            // Add normal start items if open alignment
            if (!rs.HorizontalAlignment.IsClosed)
            {
                // Open alignments are anchored at chainage 0 with the first line's crossfall on
                // this side, while closed alignments use only the curve items.
                outputD.Add(new SuperElevationItem(0, startSE));
                outputShoulder.Add(new SuperElevationItem(0, shoulderSE));
            }

            // Collate all curves into full lists
            foreach (var curve in rs.HorizontalAlignment.Curves)
            {
                // Curves are appended in alignment order, so items of neighbouring curves can
                // overlap or run backwards in chainage; trimming resolves this.
                var sem = curveData[curve];
                outputD.AddRange(sem.GetCWSuperelevations(leftSide));
                outputShoulder.AddRange(sem.GetShoulderSuperelevations(leftSide));
            }

            // Total length is both the chainage of the finishing items and the upper limit used
            // when trimming.
            var chainage = rs.HorizontalAlignment.TotalLength;
            var endSE = GetXFall(rs.HorizontalAlignment.Lines.Last(), leftSide);
            // Add normal finish items if open alignment
            if (!rs.HorizontalAlignment.IsClosed)
            {
                outputD.Add(new SuperElevationItem(chainage, endSE));
                outputShoulder.Add(new SuperElevationItem(chainage, shoulderSE));
            }

            if (!trim) return new SuperEOutput
            {
                [SuperEEntries.CarriageWay] = outputD,
                [SuperEEntries.Shoulder] = outputShoulder
            };

            // Carriageway and shoulder lists are trimmed independently and may end with different
            // item counts.
            var trimmedOutputs = TrimSuperEItems(outputD, chainage);
            var trimmedOutputShoulder = TrimSuperEItems(outputShoulder, chainage);
            return new SuperEOutput
            {
                [SuperEEntries.CarriageWay] = trimmedOutputs,
                [SuperEEntries.Shoulder] = trimmedOutputShoulder
            };
        }

        private double GetXFall(HorzLineEngine line, bool leftSide) => leftSide ? line.Crossfall.Left : line.Crossfall.Right;

        /// <summary>
        /// Walks only the inner items, keeping an item when chainage increases, the higher SuperE
        /// of a pair at equal chainage, or a computed crossing item when chainages run backwards.
        /// It then clips the kept items and restores the raw ends where the clipped list stops
        /// short of 0 or length.
        /// </summary>
        private IList<SuperElevationItem> TrimSuperEItems(IList<SuperElevationItem> rawItems, double length)
        {
            // remove (trim or replace) items outside of alignment extent
            // insert items where crossing zero superE (e.g. NCC to CC)

            IList<SuperElevationItem> finalOutput = new List<SuperElevationItem>();
            if (!rawItems.Any()) return finalOutput;

            // The loop never copies the raw first and last items; they are only put back
            // afterwards.
            var start = rawItems.First();
            var finish = rawItems.Last();

            for (int ii = 1; ii < rawItems.Count - 1; ii++)
            {
                // check if item(s) out of order (in chainage i.e. crossing over)
                if (rawItems[ii].Chainage > rawItems[ii + 1].Chainage)
                {
                    // there may still be 2 points after crossing to check (i.e. more 'k0' items)
                    if (ii + 2 < rawItems.Count)
                    {
                        // projected lines extending from last primary and last replaced items
                        var line = new LineD(rawItems.First().ToPointD(), rawItems[ii].ToPointD());
                        // Once an item is kept, the projection starts from the last kept item
                        // instead of the raw first item.
                        if (finalOutput.Any())
                            line = new LineD(finalOutput.Last().ToPointD(), rawItems[ii].ToPointD());
                        var line1 = new LineD(rawItems[ii + 1].ToPointD(), rawItems[ii + 2].ToPointD());

                        // determine if lines cross
                        var point = new PointD();
                        // Intersects the segment ending at the item before the reversal with the
                        // segment through the next two items.
                        bool hasIntersection = line.Intersect(line1, out point);
                        // if they cross, and crossing point within chainage extents of primary item pair
                        if (hasIntersection && XMath.IsWithinRange(point.X, line.StartPoint.X, line.EndPoint.X))
                        {
                            // add crossing point to output
                            finalOutput.Add(new SuperElevationItem(point.X, point.Y / 1000.0, rawItems[ii + 1].Type, rawItems[ii + 1].Curve));
                        }
                        // Together with the loop's own increment this also consumes item ii+1,
                        // which served only to build the crossing segment.
                        ii++; // move counter over 1 to point at next 'k0'
                    }
                    else
                    {
                        // the primary items only second-to-last or last item(s), add primary item(s)
                        finalOutput.Add(rawItems[ii]);
                    }
                }
                // items are overlapping - check if primary first and add item with max SuperE
                else if (rawItems[ii].Chainage == rawItems[ii + 1].Chainage)
                {
                    // For example, 0.03 and 0.05 at the same chainage keep 0.05, and both items
                    // are consumed.
                    if (rawItems[ii].SuperE > rawItems[ii + 1].SuperE)
                        finalOutput.Add(rawItems[ii]);
                    else
                        finalOutput.Add(rawItems[ii + 1]);
                    ii++; // move counter over 1 to point at next 'k0'
                }
                // else items are in sequential order (no crossing), add primary item
                else
                {
                    finalOutput.Add(rawItems[ii]);
                }
            }

            // ensure extents of alignment are snapped to ends of pavement
            // let's remove items outside of alignment extents, or update those
            // crossing either start or end

            if (finalOutput.Any())
            {
                finalOutput = TrimEnds(finalOutput, length);
                // If the trimmed list starts after 0, the raw first item goes back in front; on an
                // open alignment that is the chainage 0 item.
                if (finalOutput.First().Chainage > 0)
                    finalOutput.Insert(0, start);
                // Likewise the raw last item is appended when the list ends before length.
                if (finalOutput.Last().Chainage < length)
                    finalOutput.Add(finish);
            }
            else if (rawItems.Any())
            {
                // Reached when the loop kept nothing, as with two raw items, which are then
                // returned as they are.
                finalOutput.Add(start);
                finalOutput.Add(finish);
            }

            return finalOutput;
        }

        /// <summary>
        /// Drops leading and trailing items outside 0 to chainage but keeps the one just outside
        /// each end, so the end segments straddle the limits. TrimPoint then moves those outer
        /// items onto the limits.
        /// </summary>
        private IList<SuperElevationItem> TrimEnds(IList<SuperElevationItem> input, double chainage)
        {
            bool ShouldTrim(double d) => d < 0 || d > chainage;

            // For example, with chainages -20, -5, 10, 30, the item at index 1 (-5) is outside, so
            // -20 is removed; 10 is inside, leaving -5, 10, 30.
            var output = RemoveExcessItems(input, ShouldTrim, 1, 1);
            // Does the same from the end by checking the second-to-last item: with length 100,
            // items 80, 105, 120 become 80, 105.
            output = RemoveExcessItems(output, ShouldTrim, output.Count - 2, -1);

            // Tests the original input's first chainage; the list never drops below two items, so
            // output[1] exists.
            if (input.First().Chainage < 0)
            {
                TrimPoint(output[0], output[1], true, 0);
            }

            if (input.Last().Chainage > chainage)
            {
                TrimPoint(output[output.Count - 2], output[output.Count - 1], false, chainage);
            }

            return output;
        }

        /// <summary>
        /// Works on a copy and steps from start by direction while the checked original item fails
        /// shouldTrim and more than two items remain. Forward it removes index 0; backward it
        /// removes the current last index and moves start down with it.
        /// </summary>
        private IList<SuperElevationItem> RemoveExcessItems(IList<SuperElevationItem> input, System.Predicate<double> shouldTrim, int start, int direction)
        {
            var output = new List<SuperElevationItem>(input);
            for (var i = start; shouldTrim(input[i].Chainage) && output.Count > 2;)
            {
                output.RemoveAt(start - direction);
                i += direction;
                if (direction < 0) start += direction;
            }

            return output;
        }

        private void TrimPoint(SuperElevationItem first, SuperElevationItem second, bool trimFirst, double trimChainage)
        {
            var line = new LineD(first.ToPointD(), second.ToPointD());
            // Fraction along the segment where X reaches trimChainage; for example, first at -20,
            // second at 10 and trimming to 0 gives 20/30, about 0.667.
            var point = line.Interpolate((trimChainage - line.StartPoint.X) / (line.EndPoint.X - line.StartPoint.X));
            // Only the outer item is changed: first when trimming the start, second at the end.
            // Its SuperE takes Y divided by 1000, as in the crossing case.
            var item = trimFirst ? first : second;
            item.Chainage = point.X;
            item.SuperE = point.Y / 1000.0;
        }
    }
}
