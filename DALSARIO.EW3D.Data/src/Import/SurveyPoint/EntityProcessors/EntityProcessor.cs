/*
 * Base for the entity processors: the untyped GetPoint casts the object to T, which throws on a
 * mismatched type, and forwards to the typed override.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors
{
    public abstract class EntityProcessor<T> : IEntityProcessor
    {
        public IEnumerable<Point3D> GetPoint(object entity)
        {
            return GetPoint((T)entity);
        }

        protected abstract IEnumerable<Point3D> GetPoint(T entity);
    }
}
