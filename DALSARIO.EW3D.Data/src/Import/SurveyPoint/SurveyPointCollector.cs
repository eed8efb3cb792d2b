/*
 * Gathers 3D points from drawing entities and returns them as survey points. Each Collect overload
 * takes the entity's defining points (line ends, polyline vertices, point location, circle centre,
 * text insertion point) and passes them to AddUnique on one shared gPoints list. Inserts are
 * exploded, and each part is sent back through dynamic dispatch, so nested parts reach the
 * matching overload. Translate and Scale change the stored points in place, so they show up in any
 * enumeration of Get that runs afterwards.
 */
using DALSARIO.EW3D.Data.Entities;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    internal class SurveyPointCollector : IEntityCollector<Entities.SurveyPoint>, ITransformable
    {
        /// <summary>
        /// Passed to every AddUnique call when merging near-coincident points; the default is 0.01
        /// drawing units.
        /// </summary>
        private readonly double tolerance;

        private readonly gPoints points = new gPoints();

        public SurveyPointCollector(double tolerance = 0.01)
        {
            this.tolerance = tolerance;
        }

        public void Collect(vdLine line)
        {
            points.AddUnique(line.StartPoint, tolerance);
            points.AddUnique(line.EndPoint, tolerance);
        }

        public void Collect(vdPolyline polyline)
        {
            foreach (gPoint point in polyline.VertexList.Cast<gPoint>())
            {
                points.AddUnique(point, tolerance);
            }
        }

        public void Collect(vdPoint point)
        {
            points.AddUnique(point.InsertionPoint, tolerance);
        }

        public void Collect(vdCircle circle)
        {
            points.AddUnique(circle.Center, tolerance);
        }

        public void Collect(vdText text)
        {
            points.AddUnique(text.InsertionPoint, tolerance);
        }

        public void Collect(vdMText text)
        {
            points.AddUnique(text.InsertionPoint, tolerance);
        }

        /// <summary>
        /// Fallback for figure types without their own overload, reached through the dynamic
        /// dispatch of exploded insert parts; such figures add no points.
        /// </summary>
        public void Collect(vdFigure figure)
        {

        }

        public void Collect(vdInsert insert)
        {           
            // The cast selects vdFigure.Explode; an exploded part that is itself a vdInsert comes
            // back into this method, so nested blocks are expanded recursively.
            foreach (object elem in ((vdFigure)insert).Explode())
            {
                Collect((dynamic)elem);
            }
        }

        public IEnumerable<Entities.SurveyPoint> Get()
        {
            // The query is lazy, so each enumeration builds new SurveyPoint objects from the
            // points stored at that moment.
            return points.Cast<gPoint>().Select(p => new Entities.SurveyPoint(p.x, p.y, p.z));
        }

        public void Translate(double dx, double dy, double dz)
        {
            points.Translate(dx, dy, dz);
        }

        public void Scale(double xScale, double yScale, double zScale)
        {
            points.Scale(xScale, yScale, zScale);
        }
    }
}
