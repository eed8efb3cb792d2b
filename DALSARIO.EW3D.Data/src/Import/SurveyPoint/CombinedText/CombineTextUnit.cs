/*
 * Holds one text label with its point, its angle in radians and a line built from both, and
 * decides whether two labels sit on one row close enough to be read as a pair. Equality uses the
 * point after Round(0) together with the exact label, and the hash is built from the same two
 * values.
 */
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.CombinedText
{
    public class CombineTextUnit
    {
        public CombineTextUnit(PointD point, double angle, string label)
        {
            Point = point;
            Line = new LineD(point, angle);
            Angle = angle;
            Label = label;
            ContainsDot = Label.Contains(".");
        }

        public PointD Point { get; } // in real meters;
        public double Angle { get; } // in radius;
        public LineD Line { get; } // derived from text position and angle;
        public string Label { get; }
        public bool ContainsDot { get; }

        /// <summary>
        /// Null on either side, or any difference between the two double angles, gives false before
        /// the line overlap test with tolerance 1 runs.
        /// </summary>
        public static bool CanClash(CombineTextUnit ctu1, CombineTextUnit ctu2)
        {
            if (ctu1 == null || ctu2 == null)
                return false;
            if (ctu1.Angle != ctu2.Angle)
                return false;
            return ctu1.Line.IsLineOverlapEx(ctu2.Line, 1d);
        }


        public static bool Clash(CombineTextUnit ctu1, CombineTextUnit ctu2, double allowedDist)
        {
            if (!CanClash(ctu1, ctu2))
                return false;
            // Both points are mapped onto ctu1's line. Their gap, scaled by that line's Length,
            // must be at most allowedDist, inclusive.
            var ls = ctu1.Line.MapPointToLinePos(ctu1.Point);
            var rs = ctu1.Line.MapPointToLinePos(ctu2.Point);
            return System.Math.Abs(ls - rs) * ctu1.Line.Length <= allowedDist;
        }

        public override bool Equals(object obj)
        {
            var other = obj as CombineTextUnit;
            if (other == null)
            {
                return false;
            }
            return Point.Round(0).Equals(other.Point.Round(0)) && Label == other.Label;
        }

        public override int GetHashCode()
        {
            return Point.Round(0).GetHashCode() ^ Label.GetHashCode();
        }
    }
}
