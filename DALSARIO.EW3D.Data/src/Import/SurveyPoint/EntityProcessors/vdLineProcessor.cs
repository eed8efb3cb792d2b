/*
 * Samples a line into survey points spaced by PolylineInterval from the options and always ends
 * with the end point. A NaN or zero interval gives just the two end points, and a zero-length line
 * gives none.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors
{
    public class VdLineProcessor : EntityProcessor<vdLine>
    {
        private readonly SurveyPointImportOptions _options;

        public VdLineProcessor(SurveyPointImportOptions options)
        {
            _options = options;
        }

        protected override IEnumerable<Point3D> GetPoint(vdLine line)
        {
            if (line.Length() == 0)
                yield break;

            var density = double.IsNaN(_options.PolylineInterval)
                ? 0
                : _options.PolylineInterval;
            var myLine = new Line3D(line.StartPoint.ToPoint3D(), line.EndPoint.ToPoint3D());
            foreach (var p in GetPoints(myLine, density))
            {
                yield return p;
            }
        }

        /// <summary>
        /// The loop runs while the distance is at most Length, and EndPoint is appended after it.
        /// Example: length 10 with interval 4 gives points at 0, 4 and 8, then EndPoint.
        /// </summary>
        private static IEnumerable<Point3D> GetPoints(Line3D myLine, double minDist)
        {
            if (minDist == 0)
            {
                yield return myLine.StartPoint;
                yield return myLine.EndPoint;
                yield break;
            }
            var currDist = 0d;
            do
            {
                var curr = myLine.Interpolate_Abs(currDist);
                yield return new Point3D(curr);
                currDist += minDist;
            }
            while (currDist <= myLine.Length);
            yield return myLine.EndPoint;
        }
    }
}
