/*
 * Samples a polyline segment by segment: the first vertex is emitted once, then each segment's
 * interior samples and end vertex, so shared vertices appear once. A NaN or zero PolylineInterval
 * keeps only the vertices. An empty vertex list yields nothing, and a single point from
 * GetAllPoints is emitted alone because the loop then never runs.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors
{
    public class vdPolylineProcessor : EntityProcessor<vdPolyline>
    {
        private readonly SurveyPointImportOptions _options;
        public vdPolylineProcessor(SurveyPointImportOptions options)
        {
            _options = options;
        }

        protected override IEnumerable<Point3D> GetPoint(vdPolyline polyline)
        {

            if (polyline.VertexList.Count == 0)
            {
                yield break;
            }
            var density = double.IsNaN(_options.PolylineInterval)
                ? 0
                : _options.PolylineInterval;
            var allVertexes = polyline.GetAllPoints();
            if (allVertexes.Count == 1)
            {
                yield return allVertexes[0].ToPoint3D();
            }
            for (var i = 0; i < allVertexes.Count - 1; ++i)
            {
                var myLine = new Line3D(allVertexes[i].ToPoint3D(), allVertexes[i + 1].ToPoint3D());
                // Only the first segment's start is emitted here. GetPoints skips each segment's
                // start, which is the previous segment's end.
                if (i == 0)
                {
                    yield return myLine.StartPoint;
                }
                foreach (var p in GetPoints(myLine, density))
                {
                    yield return p;
                }
            }
        }

        /// <summary>
        /// Example: vertices A, B, C with interval 0 give A, B, C. A segment of length 10 with
        /// interval 4 adds samples at 4 and 8, then its end vertex.
        /// </summary>
        private static IEnumerable<Point3D> GetPoints(Line3D myLine, double minDist)
        {
            if (minDist == 0)
            {
                yield return myLine.EndPoint;
                yield break;
            }
            var currDist = 0d;
            do
            {
                var curr = myLine.Interpolate_Abs(currDist);
                if (currDist != 0)
                {
                    yield return new Point3D(curr);
                }
                currDist += minDist;
            } while (currDist <= myLine.Length);
            yield return myLine.EndPoint;
        }
    }
}
