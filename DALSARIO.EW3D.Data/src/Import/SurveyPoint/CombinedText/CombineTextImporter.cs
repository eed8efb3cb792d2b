/*
 * Turns survey text labels into 3D points whose Z is the label's number, joining a dotless label
 * with the next label on its row as "first.second" when the window allows it. Import walks the
 * windows in sorted order, keeps their position in iCur and marks consumed units in a BitArray, so
 * a unit already taken as another unit's Next is skipped. Units that are neither consumed nor
 * discarded go to a residue list and are parsed alone after the pass. Output is lazy: nothing runs
 * until the result is enumerated.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.CombinedText
{
    public class CombineTextImporter
    {
        private readonly IEnumerable<CombineTextUnit> _textUnits;
        private readonly double _distance;
        private readonly TextProcessor _textProcessor;

        public CombineTextImporter(IEnumerable<CombineTextUnit> textUnits, double distance, TextProcessor textProcessor)
        {
            _textUnits = textUnits;
            _distance = distance;
            _textProcessor = textProcessor;
        }

        /// <summary>
        /// _textUnits is enumerated once by Count and again by the groups, so it must yield the
        /// same units both times. taken is indexed by sorted position, which stays in range because
        /// each unit appears as Current exactly once.
        /// </summary>
        public IEnumerable<Point3D> Import()
        {
            var groups = new CombineTextGroups(_textUnits);
            var taken = new BitArray(_textUnits.Count());
            var residue = new List<CombineTextUnit>();
            var iCur = 0;

            foreach (var group in groups)
            {
                Point3D pt;
                // A unit already marked taken was consumed as the Next of the previous window and
                // is not handled again.
                var handled = !taken[iCur] && group.ShouldHandle(_distance);
                if (handled)
                {
                    if (!CanCombine(group))
                    {
                        if (ParseSingle(group.Current, out pt))
                        {
                            // output the 3d point;
                            yield return pt;
                            taken[iCur] = true;
                        }
                    }
                    // combine text;
                    else if (ParseCombined(group.Current, group.Next, out pt))
                    {
                        yield return pt;
                        taken[iCur] = true;
                        // Next is non-null here because CanCombine required CanClash, so iCur + 1
                        // is within the BitArray.
                        taken[iCur + 1] = true;
                    }
                }
                // Units not consumed here are retried alone after the pass, so each one still
                // yields a point when its label parses; a unit rejected above that clashes with a
                // neighbour is ambiguous and is discarded.
                if (!taken[iCur] && (handled || !CombineTextUnit.Clash(group.Previous, group.Current, _distance) && !CombineTextUnit.Clash(group.Current, group.Next, _distance)))
                {
                    residue.Add(group.Current);
                }
                ++iCur;
            }
            // Residue points come after every point from the pass, in the order their units were
            // queued.
            foreach (var unit in residue)
            {
                if (ParseSingle(unit, out var pt))
                {
                    yield return pt;
                }
            }
        }

        /// <summary>
        /// ShouldHandle already rejected a dotless Current whose same-row Next is not within
        /// distance, so true here means the two labels clash.
        /// </summary>
        private static bool CanCombine(CombineTextGroup group)
        {
            return CombineTextUnit.CanClash(group.Current, group.Next) && !group.Current.ContainsDot;
        }

        /// <summary>
        /// Z comes from the preprocessed label through double.TryParse with the current culture,
        /// and X and Y come from the unit's point. On failure pt is default.
        /// </summary>
        private bool ParseSingle(CombineTextUnit unit, out Point3D pt)
        {
            if (double.TryParse(_textProcessor.TxtPreProcessor.Process(unit.Label), out var prevVal))
            {
                pt = new Point3D(unit.Point.X, unit.Point.Y, prevVal);
                return true;
            }
            pt = default;
            return false;
        }

        /// <summary>
        /// Example: "123" and "456" become "123.456", placed at the first unit's X and Y. Only the
        /// first point from GetPoint is used.
        /// </summary>
        private bool ParseCombined(CombineTextUnit first, CombineTextUnit second, out Point3D pt)
        {
            var combined = first.Label + "." + second.Label;
            var result = _textProcessor.GetPoint(combined, first.Point.X, first.Point.Y);
            if (result.Any())
            {
                pt = result.First();
                return true;
            }
            pt = default;
            return false;
        }
    }
}
