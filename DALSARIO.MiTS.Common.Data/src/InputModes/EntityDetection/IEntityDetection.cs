using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;

namespace DALSARIO.MiTS.Common.Data.InputModes.EntityDetection
{
    /// <summary>
    /// Finds entities by location.
    /// </summary>
    public interface IEntityDetection<TE>
    {
        /// <summary>Entities whose bounds meet the square of half-side tolerance around location.</summary>
        IEnumerable<TE> EntitiesNear(PointD location, double tolerance);

        IEnumerable<TE> GetEntities(RectangleD region, Func<TE, bool> selector);
    }

    /// <summary>
    /// The quad tree's handle on one entity.
    /// </summary>
    public interface IEntityQuadObject<T> : IQuadObject
    {
        T Entity { get; }
    }
}
