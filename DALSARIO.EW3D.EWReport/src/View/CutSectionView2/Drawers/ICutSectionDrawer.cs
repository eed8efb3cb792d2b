/*
 * Contract for a drawer that turns a drawing context into geometry; the context type parameter is
 * contravariant.
 */
namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    using System.Collections.Generic;

    using DALSARIO.VectorDrawUtilities.Entity;

    public interface ICutSectionDrawer<in T>
        where T : DrawingContext
    {
        IEnumerable<VGeometry> Draw(T context);
    }
}
