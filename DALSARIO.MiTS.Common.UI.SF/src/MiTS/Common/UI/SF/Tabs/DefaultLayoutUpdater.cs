/*
 * Keeps the OutputView given to Register and, on Scale, multiplies the zoom of every viewport in
 * every layout of that view's document by one factor. Register must run before Scale, because
 * Scale reads the stored view's document. Each viewport's view center is moved into its local
 * frame, scaled there and moved back to world coordinates, then its view size is scaled by the
 * same factor before the viewport is updated.
 */
using DALSARIO.Geometry;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    public class DefaultLayoutUpdater : ILayoutUpdater 
    {
        protected OutputView _view;

        public virtual void Register(OutputView view, System.Windows.DependencyPropertyChangedEventArgs e) 
        {
            this._view = view;
        }
        public virtual void Scale(double scaleFactor) 
        {
            foreach (vdLayout layout in this._view.Document.LayOuts)
            {
                foreach (vdFigure figure in layout.Entities)
                {
                    vdViewport viewport = figure as vdViewport;
                    if (null != viewport)
                    {
                        //Step 1. Compute viewCenter in model
                        var view_center_world = new gPoint(viewport.ViewCenter);

                        // Example: with factor 2, a local center of (5,3) becomes (10,6) and
                        // ViewSize doubles, so center and size change in proportion around the
                        // local origin.
                        var viewport_world_matrix = new Matrix(viewport.World2ViewMatrix);
                        var view_center_local = viewport_world_matrix.GetInvertion().Transform(view_center_world);

                        //Step 2. Scale with Factor
                        view_center_local *= scaleFactor;

                        //Step 3. Transform back to world
                        var new_view_center = viewport_world_matrix.Transform(view_center_local);
                        viewport.ViewCenter = new_view_center;

                        //get size
                        viewport.ViewSize *= scaleFactor;


                        // re-calculate world matrix w.r.t calculated ViewCenter, ViewAngle and ViewSize
                        viewport.Update();
                    }
                }
            }          
        }
    }
}
