/*
 * Draws the yellow selection rectangle of a window-select action. The rectangle is created on the
 * first property change and afterwards resized from the window start to the pointer.
 */
using System.ComponentModel;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class WindowSelectActionRenderer : ActionRendererBase<WindowSelectAction>
    {
        private vdRect _rect;

        public WindowSelectActionRenderer(WindowSelectAction action) : base(action)
        {
        }

        protected override void OnActionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_rect == null)
            {
                _rect = Create<vdRect>();
                _rect.PenColor.SystemColor = System.Drawing.Color.Yellow;
                Figures.Add(_rect);
            }

            var p1 = Action.Scale.Model2Drawing(Action.WindowStart);
            _rect.InsertionPoint = GeometryConvert.ToGPoint(p1);
            var p2 = Action.MousePosition;
            _rect.Width = p2.X - p1.X;
            _rect.Height = p2.Y - p1.Y;
            // Width and height may be negative; the outline is dashed when the pointer is left of
            // the start and solid otherwise.
            _rect.LineType = p1.X > p2.X ? Document.LineTypes.DPIDash : Document.LineTypes.Solid;
            _rect.Update();
        }
    }
}
