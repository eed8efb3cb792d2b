using System.Windows.Input;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.VM.InputModes;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public abstract partial class SelectionInputTool<T, VM>
    {
        /// <summary>The model point of a drawing point: the drawing is the model scaled by the view model's scale.</summary>
        protected PointD Mouse2Model(PointD location)
        {
            var scale = ViewModel.Scale?.XYScale ?? 1.0;
            return new PointD(location.X / scale, location.Y / scale);
        }

        /// <summary>
        /// While the left button is held away from where it went down, a window selection is shown
        /// (when allowed) in place of the current action; otherwise the action follows the mouse.
        /// </summary>
        protected void OnMouseMove(vdMouseEventArgs e, bool allowWindowSelection)
        {
            if (allowWindowSelection && IsWindowSelecting(e) && !(ActiveAction is WindowSelectAction))
            {
                ActiveAction = new WindowSelectAction(_windowStart.Value, ViewModel.Scale);
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// A drag selects the entities of the window; a click selects the entity under the mouse,
        /// unless an action of the tool is running. True when the release was used for a window
        /// selection.
        /// </summary>
        public override bool OnMouseUp(vdMouseEventArgs e)
        {
            var location = Mouse2Model(e.Location);
            if (WindowSelectionHandled(location)) return true;
            if (e.LeftButton == MouseButtonState.Pressed && ActiveAction == null)
            {
                NormalSelection(location);
            }
            return false;
        }
    }
}
